/*
 * Opens or closes the buy popup by toggling its own GameObject, and shows a whole-number price in
 * its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBuyCharacterManager : MonoBehaviour
{
    public Text PriceText;

	public PopupBuyCharacterManager()
	{

	}

    public void SetPriceText( int price )
    {
        PriceText.text = price.ToString();
    }

    public void Show()
    {
        this.gameObject.SetActive( true );
    }

    public void Close()
    {
        this.gameObject.SetActive( false );
    }
}

/*
 * Fills the shop's best-step, total-step and coin labels from PlayData, and the home button loads
 * the "Play" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public Text ChrCount;
    public Text BestStep;
    public Text TotalStep;
    public Text Coin;

    bool isCallRefresh;

	public ShopManager()
	{

	}

    void Start()
    {
        isCallRefresh = true;
    }

    void Update()
    {
        // The flag is cleared before Refresh runs, so one Start gives one refresh; setting it true
        // again would refresh on the next frame.
        if (isCallRefresh)
        {
            isCallRefresh = false;
            Refresh();
        }
    }

    private void Refresh()
    {
        int bestStep = PlayData.GetBestStep();
        int totalStep = PlayData.GetTotalStep();                
        int gold = PlayData.GetGold();
                
        BestStep.text = bestStep.ToString();
        Coin.text = gold.ToString();
        TotalStep.text = totalStep.ToString();
    }

    public void OnHomeButton()
    {
        SceneManager.LoadScene("Play");
    }    
}

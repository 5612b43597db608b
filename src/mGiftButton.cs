using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hourly gift button: shows the time left (mm:ss) while the gift is not ready and makes the button
/// clickable again once it is.
/// </summary>
public class mGiftButton : MonoBehaviour
{
    public GameObject GiftBox;
    public Text RemainTimeText;

    void Start()
    {
        StartRefresh();
    }

    public void StartRefresh()
    {
        CancelInvoke("Refresh");
        InvokeRepeating("Refresh", 0f, 1f);
    }

    void Refresh()
    {
        bool isReady = PlayData.GetRemainGiftTimeSeconds() <= 0;

        GetComponent<Button>().interactable = isReady;
        RemainTimeText.gameObject.SetActive(!isReady);
        RemainTimeText.text = PlayData.GetRemainGiftTimeString();

        if (isReady)
        {
            CancelInvoke("Refresh");
        }
    }

    public void HideBox()
    {
        GiftBox.SetActive(false);
    }
}

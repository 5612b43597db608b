/*
 * Each time the popup is enabled, copies the bonus coin amount from PlayData into the displayed
 * text and sets the localized title from LanguageManager.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class mBonusResultPopup : MonoBehaviour {

    public int      GettedCoinValue;

    public Text     GettedCoinValueText;

    public Text     TitleText;

    void OnEnable()
    {
        ShowResult();
        TitleText.text = LanguageManager.Instance.GetTextValue("Pop.BonusBoxReward");
    }

    private void ShowResult()
    {
        GettedCoinValue = PlayData.GetGettedBonusCoin();
        GettedCoinValueText.text = GettedCoinValue.ToString();
    }
}

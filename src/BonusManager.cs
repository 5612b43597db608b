/*
 * Shows which of the five bonus letters the player holds by dimming missing ones to 30% alpha. It
 * starts the bonus stage when PlayData reports a bonus, and adds bonus coins to gold when the
 * reward popup closes. Letter state, gold and bonus coins come from PlayData, and the UI manager,
 * bonus stage and total-coin text are driven through SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusManager : MonoBehaviour
{
    //기본
    public GameObject B;
    public GameObject O;
    public GameObject N;
    public GameObject U;
    public GameObject S;

    public GameObject LeftStar;
    public GameObject RightStar;

    public GameObject UIManager;
    public RectTransform PopupRewardBonus;
    public GameObject BonusStage;

    public Text GameOverTotalCoinValueText;

    public void SetStatus()
    {
        var BonusAlphabet = PlayData.GetAlphabet();

        // Every letter is dimmed first, so a letter that is no longer held goes back to dim; only
        // held letters are then raised to full alpha.
        SetImageDisable(B);
        SetImageDisable(O);
        SetImageDisable(N);
        SetImageDisable(U);
        SetImageDisable(S);

        if (BonusAlphabet[(int) Bonus.B] == true) SetImageEnable(B);
        if (BonusAlphabet[(int) Bonus.O] == true) SetImageEnable(O);
        if (BonusAlphabet[(int) Bonus.N] == true) SetImageEnable(N);
        if (BonusAlphabet[(int) Bonus.U] == true) SetImageEnable(U);
        if (BonusAlphabet[(int) Bonus.S] == true) SetImageEnable(S);
    }

    void SetImageDisable(GameObject objHaveImg)
    {
        var img = objHaveImg.GetComponent<Image>();
        var tmp = img.color;
        tmp.a = 0.3f;
        img.color = tmp;
    }

    void SetImageEnable(GameObject objHaveImg)
    {
        var img = objHaveImg.GetComponent<Image>();
        var tmp = img.color;
        tmp.a = 1;
        img.color = tmp;
    }

    public void OnBonusButton()
    {
        if (PlayData.IsHaveBonus())
        {
            PlayData.UseAlphabet();

            UIManager.SendMessage("OnStartBonus");
            BonusStage.gameObject.SetActive(true);
            BonusStage.SendMessage("StartBonusMode");
        }

        // Runs whether or not a bonus started, so the letters show whatever UseAlphabet changed.
        SetStatus();
    }

    public void OnClickBonusPopup()
    {
        PopupRewardBonus.gameObject.SetActive(false);

        var addPlusBonus = PlayData.GetGettedBonusCoin();
        // Gold is updated before the total text is told to animate, so it animates to the new
        // value.
        PlayData.AddGold(addPlusBonus);

        UIManager.SendMessage("OnCloseBonus");
        GameOverTotalCoinValueText.SendMessage("DoChangeValueAnimation", PlayData.GetGold());
    }
}

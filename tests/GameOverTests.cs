// The game-over screen, the hourly gift and the bonus stage; milestones given once.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Covers the game-over screen, the milestone characters it unlocks, the ad on the tenth play, the
/// hourly gift and the bonus chest. Each test writes saved values through PlayerPrefs or PlayData
/// before Load, because the scene reads them when it starts. It then plays and dies through the
/// GameTest helpers, and reads the result from the screen text and the saved data. Dying on the
/// first press ends the run on step 1, which is why ThisTime reads 1 here. Milestone popups queue
/// up, and one CloseNewCharacter click dismisses one popup.
/// </summary>
public class GameOverTests : GameTest
{
    // A best of 150 passes the 100 milestone; one more step passes 5000 in total.
    static void NearMilestones()
    {
        // Must run before Load so the scene starts with attendance already counted.
        PlayedToday();
        PlayerPrefs.SetInt("BestStep", 150);
        PlayerPrefs.SetInt("TotalStep", 5000);
        // Loading after the PlayerPrefs writes lets the scene start from the 150 best and the 5000
        // total.
        Load();
        Click("Play");
        DieAndWaitForGameOver();
    }

    [Fact]
    public void GameOverShowsRecordsLettersAndGivesMilestoneCharactersInTurn()
    {
        // Only the fifth letter slot is filled, so the screen shows four empty dots followed by
        // that letter.
        PlayData.SetAlphabet(4);
        NearMilestones();
        string screen = Screen;
        Assert.Contains("[PanelGameOver] Title: Game Over | ThisTime: 1 | BestRecord: 150", screen);
        Assert.Contains("letters: ····S", screen);
        // The gift button's x position is compared to one decimal place.
        Assert.Equal(120f, Find<mGameOver>().GetGiftButton.transform.localPosition.x, 1);
        // Both milestone characters are owned as soon as the game-over screen appears, before
        // either popup is closed.
        Assert.True(PlayData.IsHaveChr(5));
        Assert.True(PlayData.IsHaveChr(4));
        Assert.Contains("[PopupNewCharacter] Title: New character unlocked! / Climb 100 steps in one run", screen);

        // Closing the first popup brings up the second one from the queue.
        Click("CloseNewCharacter");
        Assert.Contains("[PopupNewCharacter] Title: New character unlocked! / Climb 5000 steps in total", Screen);
    }

    [Fact]
    public void MilestonePopupsAreNotGivenAgainAtTheNextGameOver()
    {
        NearMilestones();
        // Two clicks dismiss the two queued popups from the first game over.
        Click("CloseNewCharacter");
        Click("CloseNewCharacter");
        Click("Home");
        Click("Play");
        DieAndWaitForGameOver();
        // The milestones were granted at the first game over, so this second death queues no
        // popup.
        Assert.False(Shown("PopupNewCharacter"));
        Wait(1f);
        // This run of 1 step did not beat the best of 150, so the best marker's Grave child is the
        // one shown.
        Assert.True(Find<mStage>().FlagBest.transform.Find("Grave").gameObject.activeSelf);
    }

    [Fact]
    public void TheTenthPlayShowsAnAd()
    {
        PlayedToday();
        // Click Play raises the saved count from 9 to 10, and the tenth play is the one that shows
        // the ad.
        PlayerPrefs.SetInt("PlayCount", 9);
        Load();
        Click("Play");
        DieAndWaitForGameOver();
        Assert.Contains("[Ads] an ad was shown", Output.ToString());
    }

    [Fact]
    public void TheGiftAfterAnHourGives200GoldOnceAndRestartsTheTimer()
    {
        PlayedToday();
        // The stamp is two hours old, so the hour has passed and the gift is ready at game over.
        PlayerPrefs.SetString("LastGiftTime", DateTime.Now.AddHours(-2).ToString(CultureInfo.InvariantCulture));
        Load();
        Click("Play");
        DieAndWaitForGameOver();
        Click("GiftButton");
        // The gold starts at 0 in a fresh save folder, so 200 is exactly one gift.
        Assert.Equal(200, PlayData.GetGold());
        Assert.Contains("[PopupGift] Title: Hourly gift", Screen);
        Wait(0.2f);
        Assert.Equal("200", Find<mGameOver>().CoinValueText.GetComponent<Text>().text);
        mGiftButton gift = Find<mGiftButton>();
        // After the claim the button is disabled, and the countdown restarts at a full hour; one
        // second may tick away before the read.
        Assert.False(gift.GetComponent<Button>().interactable);
        Assert.Contains(gift.RemainTimeText.text, new[] { "60:00", "59:59" });

        // Calling the handler directly gets past the disabled button, yet the gold stays at 200,
        // so the gift is paid only once per hour.
        Find<mGameOver>().OnGiftButton(gift.gameObject);
        Assert.Equal(200, PlayData.GetGold());
        Click("CloseGift");
        Assert.False(Shown("PopupGift"));
        Assert.False(gift.GiftBox.activeSelf);
    }

    [Fact]
    public void FiveLettersOpenTheBonusChestWhoseCoinsAreCreditedOnClose()
    {
        PlayedToday();
        // Sets only letters 0 to 3, which is four of the five.
        for (int i = 0; i < 4; i++)
        {
            PlayData.SetAlphabet(i);
        }
        Load();
        Click("Play");
        DieAndWaitForGameOver();
        // With a letter missing, the bonus button leaves the game-over panel in place.
        Click("BonusButton");
        Assert.True(Shown("PanelGameOver"));
        Assert.False(Shown("PanelBonusStage"));

        PlayData.SetAlphabet(4);
        Click("BonusButton");
        // Entering the bonus stage spends all five letters.
        Assert.Equal(new bool[5], PlayData.GetAlphabet());
        Assert.True(Shown("PanelBonusStage"));
        Assert.True(Find<UiManager>().CanvasCamera.gameObject.activeSelf);
        Wait(5f);
        int coins = PlayData.GetGettedBonusCoin();
        // After 5 seconds the chest has paid between 150 and 199 coins, but none of them reach the
        // gold yet.
        Assert.InRange(coins, 150, 199);
        Assert.Contains("[PanelBonusResult] Title: Bonus chest reward | Coins: " + coins, Screen);
        Assert.Equal(0, PlayData.GetGold());

        Click("CloseBonusResult");
        // The coins are credited only when the result panel is closed.
        Assert.Equal(coins, PlayData.GetGold());
        Wait(0.5f);
        Assert.Equal(coins.ToString(), Find<BonusManager>().GameOverTotalCoinValueText.text);
        Assert.True(Shown("PanelGameOver"));
        Assert.False(Shown("PanelBonusStage"));
        Assert.Contains("letters: ·····", Screen);
    }
}

// The Play scene's start, the daily attendance and the popups shown in turn.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Start-up tests set PlayerPrefs or PlayData, load the Play scene, and then read the screen text
/// and PlayData. They check the saved character and language, the stairs, the buttons, the daily
/// attendance count and reward, and the popup queue. Popups are queued through PopupManager's
/// AddPopup message and shown one at a time, each only after the one before it closes.
/// </summary>
public class StartTests : GameTest
{
    [Fact]
    public void StartLoadsTheSavedCharacterAndLanguageAndLaysTheStairs()
    {
        // The Korean UI culture selects the Korean ready text checked below.
        CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
        PlayData.SetCharacterId(3);
        PlayData.SetAlphabet(1);
        Load();
        string screen = Screen;
        Assert.Contains("[PanelReady] Title: 플레이를 눌러 시작하세요", screen);
        Assert.Contains("FacebookLogin", screen);
        // Gold is 200 because no PlayedToday call was made, so the daily reward was paid.
        Assert.Contains("world: state READY, step 1, gold 200, cash 5000", screen);
        Assert.Contains("music on", screen);
        Assert.Equal(3, Find<CharacterData>().id);
        Assert.True(PlayData.IsTriedConnectedGameCenter());
        // Every laid tile needs a TurnPlate child.
        Assert.All(Private<List<GameObject>>(Find<mStage>(), "Tiles"), t => Assert.NotNull(t.transform.Find("TurnPlate")));
        UiManager ui = Find<UiManager>();
        Assert.Equal("Turn", ui.LeftButton.transform.Find("Image").GetComponent<Image>().sprite.name);
        Assert.Equal("Move", ui.RightButton.transform.Find("Image").GetComponent<Image>().sprite.name);
        Click("Play");
        // The saved alphabet setting shows up in the letters line once play starts.
        Assert.Contains("letters: ·O···", Screen);
    }

    [Fact]
    public void FirstStartOfTheDayRewardsOnceAndASecondStartGivesNothing()
    {
        // With no attendance saved, this counts as the first start of the day.
        Load();
        Assert.Contains("[PopupDailyReward] Title: Daily attendance reward", Screen);
        Assert.Equal(200, PlayData.GetGold());
        Assert.Equal(1, PlayData.GetAttendanceCount());

        // A second start on the same day pays nothing and keeps the count at 1.
        Load();
        Assert.False(Shown("PopupDailyReward"));
        Assert.Equal(200, PlayData.GetGold());
        Assert.Equal(1, PlayData.GetAttendanceCount());
    }

    [Fact]
    public void ThirdDayQueuesTheNewCharacterPopupAfterTheDailyOneAndGivesPanda()
    {
        // A count of 2 with yesterday's date, written in the yyyy/dd/MM form, makes this start the
        // third day.
        PlayerPrefs.SetInt("AttendanceCount", 2);
        PlayerPrefs.SetString("LastAttendanceDate", DateTime.Now.AddDays(-1).ToString("yyyy/dd/MM", CultureInfo.InvariantCulture));
        Load();
        Assert.True(Shown("PopupDailyReward"));
        // The new-character popup waits in the queue behind the daily one.
        Assert.False(Shown("PopupNewCharacter"));
        Assert.True(PlayData.IsHaveChr(6));

        Click("CloseDailyReward");
        Assert.False(Shown("PopupDailyReward"));
        Assert.Contains("[PopupNewCharacter] Title: New character unlocked! / Play on 3 days", Screen);

        Load();
        Assert.False(Shown("PopupDailyReward") || Shown("PopupNewCharacter"));
    }

    [Fact]
    public void PopupsClosedByTheirOwnCallShowTheNextInTurn()
    {
        PlayedToday();
        Load();
        GameObject manager = Find<PopupManager>().gameObject;
        GameObject review = Find<mRateMyApp>().PopupRatingReward;
        GameObject facebook = Find<mFacebook>().PanelFacebookReward;
        // Two popups are queued directly. The second must stay hidden until the first closes.
        var first = new cPopup { Panel = review, Manager = manager, Title = "first" };
        manager.SendMessage("AddPopup", first);
        manager.SendMessage("AddPopup", new cPopup { Panel = facebook, Manager = manager, Title = "second" });
        Wait(0.5f);
        Assert.Contains("[PopupReview] Title: first", Screen);
        Assert.False(facebook.activeSelf);

        // Closing through the popup's own ClosePopup call still moves the queue on.
        first.ClosePopup();
        Wait(0.5f);
        Assert.Contains("[PopupFacebookReward] Title: second", Screen);
    }
}

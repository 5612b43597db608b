// A run, its end, pause, auto play and home; and the ways a run ends.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays runs through the GameTest helpers and checks how a run goes and how it ends. A run starts
/// on step 1; each right key press climbs one step and refills the action gauge. A wrong key or an
/// empty gauge sets the state to FINISH and saves the step reached, and the game-over panel only
/// appears seconds later. Pause sets the time scale to 0 and freezes the gauge, and resuming counts
/// down before play goes on. The tests also cover auto play and the Home button.
/// </summary>
public class RunTests : GameTest
{
    /// <summary>
    /// The slider value of the action gauge, which drains over time and refills on a right step.
    /// </summary>
    static float Gauge => Find<mStage>().ActionGauge.value;

    [Fact]
    public void RightKeysClimbTheStairsCollectingCoinsAndTheFirstLetter()
    {
        PlayedToday();
        Load();
        Click("Play");
        Assert.Equal(mStage.GameStates.PLAY, mStage.GameState);
        // Pressing Play counts the play.
        Assert.Equal(1, PlayData.GetPlayCount());
        float drained = Gauge;
        // By now the 1.2 s of loading and the 0.5 s after the click have drained the gauge below
        // 5000.
        Assert.True(drained < 5000f);
        Step();
        Assert.True(Gauge > drained);

        // The first letter (B) lies 180 to 539 steps up; coins lie on every level after the first.
        for (int i = 0; i < 560 && !PlayData.GetAlphabet()[0]; i++)
        {
            Step();
        }
        Assert.Equal(mStage.GameStates.PLAY, mStage.GameState);
        int step = CurrentStep;
        // The loop stops as soon as the letter is picked up, so the run ends between step 180 and
        // the cap of 560 presses.
        Assert.InRange(step, 180, 560);
        string screen = Screen;
        // In a fresh save the best record equals this run's step.
        Assert.Contains("[PanelPlay] Step: " + step + " | Best: " + step + " | Gold: " + PlayData.GetGold(), screen);
        Assert.Contains("letters: B····", screen);
        Assert.True(PlayData.GetGold() > 0);
    }

    [Fact]
    public void ProgressCarriedFromEarlierRunsBringsTheFirstLetterToStepTenAndDyingAddsThisRunsPresses()
    {
        PlayedToday();
        // 1000 saved from earlier runs brings the first letter within reach early.
        PlayData.SetBonusPassedLastGettingPosition(1000);
        Load();
        Click("Play");
        // The cap of 20 stops the loop if the letter never appears.
        while (!PlayData.GetAlphabet()[0] && CurrentStep < 20)
        {
            Step();
        }
        Assert.Equal(10, CurrentStep);

        // Dying saves every key press on top of the carried progress, not this run's step.
        Step(false);
        // From step 1, nine right presses reach step 10, and the wrong one makes ten: 1000 + 10 =
        // 1010.
        Assert.Equal(1010, PlayData.GetBonusPassedLastGettingPosition());
    }

    [Fact]
    public void DirectionKeysFollowTheFacingOfTheTile()
    {
        PlayedToday();
        // The direction key scheme is saved before loading so the scene starts with it.
        PlayData.SetKeyTypeIsDirection(true);
        Load();
        Click("Play");
        for (int i = 0; i < 40; i++)
        {
            // The arrow of the way the player faces moves on; the other one turns.
            bool facesLeft = Private<List<bool>>(Find<mStage>(), "TileDirection")[CurrentStep - 1];
            // For example, facing left with no turn needed presses the left arrow, while facing
            // left with a turn needed presses the right one.
            Assert.Null(Program.Command("click", facesLeft != NextNeedsTurn() ? "LeftButton" : "RightButton"));
            Wait(0.2f);
            Assert.True(mStage.GameState == mStage.GameStates.PLAY, "the run ended at step " + CurrentStep);
        }
        // Forty right presses from step 1 reach step 41.
        Assert.Equal(41, CurrentStep);
    }

    [Fact]
    public void DyingSavesTheRecordDropsTheBestFlagReportsAndShowsGameOverLater()
    {
        PlayedToday();
        // 10 steps are already in the total, so this run's 3 steps give 13.
        PlayData.AddTotalStep(10);
        Load();
        Click("Play");
        Step();
        Step();
        Step(false);
        Assert.Equal(mStage.GameStates.FINISH, mStage.GameState);
        // Two right presses from step 1 reach step 3; the wrong press adds no step.
        Assert.Equal(3, PlayData.GetLastStep());
        Assert.Equal(3, PlayData.GetBestStep());
        Assert.Equal(13, PlayData.GetTotalStep());
        Assert.Contains("score 13 reported to total_distance", Output.ToString());
        Assert.Contains("score 3 reported to best_distance", Output.ToString());

        Wait(1.5f);
        Assert.True(Find<mStage>().FlagBest.transform.Find("BestFlag").gameObject.activeSelf);
        // The best flag shows after 1.5 s, but the game-over panel has not come up yet.
        Assert.False(Shown("PanelGameOver"));
        Wait(3f);
        Assert.Contains("[PanelGameOver] Title: Game Over | ThisTime: 3 | BestRecord: 3", Screen);
    }

    [Theory]
    [InlineData("move where a turn is needed")]
    [InlineData("turn where a move is needed")]
    [InlineData("no key until the gauge is empty")]
    public void ARunEndsOnAWrongKeyOrAnEmptyGauge(string ending)
    {
        PlayedToday();
        Load();
        Click("Play");
        Step();
        bool turn = ending.StartsWith("turn");
        bool gauge = ending.StartsWith("no key");
        // Climbs while the next step matches the ending's key, so it stops where that key is
        // wrong; the gauge case skips the climb.
        while (!gauge && NextNeedsTurn() == turn)
        {
            Step();
        }
        int step = CurrentStep;
        if (gauge)
        {
            Wait(3f);
            // After 3 s without a key the run is still going, and the gauge has emptied by 7 s.
            Assert.Equal(mStage.GameStates.PLAY, mStage.GameState);
            Wait(4f);
        }
        else
        {
            // In the turn scheme the left key turns and the right key moves on.
            Assert.Null(Program.Command("click", turn ? "LeftButton" : "RightButton"));
        }
        Assert.Equal(mStage.GameStates.FINISH, mStage.GameState);
        // The step saved is the one the player stood on when the run ended.
        Assert.Equal(step, PlayData.GetLastStep());
        Wait(5f);
        Assert.Contains("ThisTime: " + step, Screen);
    }

    [Fact]
    public void PauseStopsTimeAndResumeCountsDownBackToPlay()
    {
        PlayedToday();
        Load();
        Click("Play");
        Click("Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(mStage.GameStates.PAUSE, mStage.GameState);
        float gauge = Gauge;
        Wait(1f);
        // With the time scale at 0, a second of waiting leaves the gauge where it was.
        Assert.Equal(gauge, Gauge);

        Click("Resume");
        Wait(1f);
        // One second after Resume, the countdown reads 2.
        Assert.Contains("[PanelPause] Count: 2", Screen);
        Wait(2.5f);
        Assert.Equal(mStage.GameStates.PLAY, mStage.GameState);
        Assert.False(Shown("PanelPause"));

        // Sending the app to the background pauses a run that is in play.
        Assert.Null(Program.Command("background", ""));
        Assert.Equal(mStage.GameStates.PAUSE, mStage.GameState);
        Assert.True(Shown("PanelPause"));
    }

    [Fact]
    public void AutoPlayStepsEveryTenthOfASecondUntilToggledOff()
    {
        PlayedToday();
        Load();
        Click("Play");
        Click("AutoPlay");
        Wait(1f);
        int step = CurrentStep;
        // About ten steps a second, starting from step 1, give 12 to 17 steps after one second.
        Assert.InRange(step, 12, 17);
        Click("AutoPlay");
        step = CurrentStep;
        Wait(1f);
        // Once auto play is off, no step is taken, and the run stays in play.
        Assert.Equal(step, CurrentStep);
        Assert.Equal(mStage.GameStates.PLAY, mStage.GameState);
    }

    [Fact]
    public void HomeReloadsTheSceneOnceAndIgnoresRepeatedTaps()
    {
        PlayedToday();
        Load();
        Click("Play");
        DieAndWaitForGameOver();
        UiManager before = Find<UiManager>();
        Click("Home");
        UiManager after = Find<UiManager>();
        // A new UiManager shows that Home reloaded the scene.
        Assert.NotSame(before, after);
        Assert.True(Shown("PanelReady"));

        // Calling the old instance's handler again leaves the reloaded UiManager in place.
        before.OnHomeButton();
        Wait(0.1f);
        Assert.Same(after, Find<UiManager>());
    }
}

// Runs the game as the host does: each test gets its own save folder, loads a scene with the
// example's builder, clicks its buttons, steps its frames and fails on any error the game logs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        Scenes.Register();
    }

    protected readonly List<string> Errors = new List<string>();

    // What the game and its stand-ins print (ads, store, game services, review) during the test.
    protected readonly StringWriter Output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly CultureInfo culture = CultureInfo.CurrentUICulture;

    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "stair-runner-tests", Guid.NewGuid().ToString("N"));
        Application.logMessageReceived += Collect;
        Console.SetOut(Output);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        UnityEngine.Random.InitState(7);
        Time.timeScale = 1f;
        mFacebook.Friends = null;
        mGameService.MyAchievements = null;
        PlayData.IsThisTimeBest = false;
        PlayData.isPause = true;
        UnityPurchasing.PaidPurchasesForTests = false;
    }

    void Collect(string text, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            Errors.Add(text);
        }
    }

    protected static void Load(string scene = "Play")
    {
        Engine.Load(scene);
        Engine.Run(1.2f);
    }

    protected static void Click(string button)
    {
        Assert.Null(Program.Command("click", button));
        Engine.Run(0.5f);
    }

    protected static void Wait(float seconds) => Engine.Run(seconds);

    protected static string Screen => Program.Screen();

    protected static bool Shown(string panel) => Screen.Contains("[" + panel + "]");

    protected static T Find<T>() where T : Component => Program.Find<T>();

    protected static T Private<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    // Today's attendance already counted, so no daily reward popup gets in the way.
    protected static void PlayedToday() => PlayData.SetLastAttendanceDate();

    // The step the player stands on, as the stage counts it (the step text).
    protected static int CurrentStep => Private<int>(Find<mStage>(), "step");

    // The turn plate on the player's tile says the next step needs a turn.
    protected static bool NextNeedsTurn()
    {
        List<GameObject> tiles = Private<List<GameObject>>(Find<mStage>(), "Tiles");
        return tiles[CurrentStep - 1].transform.Find("TurnPlate").gameObject.activeSelf;
    }

    // Presses the right key (or the wrong one) of the turn/move scheme: the left one turns.
    protected static void Step(bool right = true)
    {
        Assert.Null(Program.Command("click", NextNeedsTurn() == right ? "LeftButton" : "RightButton"));
        Engine.Run(0.2f);
    }

    protected static void DieAndWaitForGameOver()
    {
        Step(false);
        Engine.Run(4.5f);
        Assert.True(Shown("PanelGameOver"));
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Collect;
        Console.SetOut(console);
        CultureInfo.CurrentUICulture = culture;
        SmartLocalization.LanguageManager.Instance.ChangeLanguage("en");
        UnityPurchasing.PaidPurchasesForTests = false;
        Time.timeScale = 1f;
        if (Directory.Exists(Application.persistentDataPath))
        {
            Directory.Delete(Application.persistentDataPath, true);
        }
        Assert.Empty(Errors);
    }
}

// Localization, the Play scene's effects, the grid shop scene and the demo scene.
using System.IO;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using VoxelBusters.NativePlugins.Demo;
using Xunit;

/// <summary>
/// Covers localization, the Play scene's moving effects, the grid shop scene and the demo scene.
/// Each test loads a scene, runs its frames for a set time, and compares state read before and
/// after the wait. The localization tests change the language through LanguageManager and check the
/// screen text and the text keys. The demo tests follow the tweened cubes at fixed times and check
/// what the native-feature demos print to Output.
/// </summary>
public class SceneTests : GameTest
{
    [Fact]
    public void LocalizedTextFollowsALanguageChange()
    {
        Load();
        Assert.Contains("[PanelReady] Title: Tap Play to start", Screen);
        // The Ready title changes with the language and needs no reload.
        LanguageManager.Instance.ChangeLanguage("ja-JP");
        string japanese = LanguageManager.Instance.GetTextValue("UI.Ready");
        Assert.NotEqual("Tap Play to start", japanese);
        Assert.Contains("[PanelReady] Title: " + japanese, Screen);
    }

    [Fact]
    public void EveryKeyTheCodeAsksForHasATextInEachLanguage()
    {
        Load("Shop");
        // The text keys are built from the titles of the shop's six characters.
        var keys = Find<CharacterSelectGrid>().CharacterList.Select(c => "Chr." + c.GetComponent<CharacterData>().title).ToList();
        Assert.Equal(6, keys.Count);
        // Each requirement kind needs both a header key and a footer key.
        keys.AddRange(new[] { "Total", "Best", "Attendance" }.SelectMany(r => new[] { "Chr.Req." + r + "Header", "Chr.Req." + r + "Footer" }));
        keys.AddRange(new[] { "BonusBoxReward", "FacebookReward", "NewChr", "TimeBonusReward", "DailyReward", "ReviewReward" }.Select(p => "Pop." + p));
        keys.AddRange(new[] { "Ready", "GameOver", "Setting", "Shop" }.Select(u => "UI." + u));
        foreach (string language in new[] { "en", "ko-KR", "ja-JP", "zh-CHS" })
        {
            LanguageManager.Instance.ChangeLanguage(language);
            // The message names the language and the key that has no text.
            Assert.All(keys, key => Assert.False(string.IsNullOrEmpty(LanguageManager.Instance.GetTextValue(key)), language + " lacks " + key));
        }
    }

    [Fact]
    public void PlaySceneEffectsMove()
    {
        PlayedToday();
        Load();
        // Snapshots taken at load, to be compared after the wait below.
        Vector3[] sea = Find<WaveGenerator>().GetComponent<MeshFilter>().mesh.vertices;
        mMeshToggle body = Find<mMeshToggle>();
        bool bodyShown = body.DefaultBody.activeSelf;
        Transform coin = Program.Tree().First(t => t.name == "MapObject" && t.GetComponent<mCoin>() != null);
        float coinTurn = coin.localEulerAngles.y;
        FadeScene fade = Find<FadeScene>();
        // At load time the fade is still part of the way through, and its skip flag is set.
        Assert.InRange(Private<float>(fade, "alpha"), 0.01f, 0.99f);
        Assert.True(Private<bool>(fade, "skip"));
        Material terrain = Find<ScrollTerrain>().GetComponent<Renderer>().material;
        Vector2 offset = terrain.mainTextureOffset;

        GameObject popup = Find<mRateMyApp>().PopupRatingReward;
        // Queues the rating popup through PopupManager, which opens it with a scale animation.
        Find<PopupManager>().AddPopup(new cPopup { Panel = popup });
        Wait(1f / 30f);
        Assert.True(popup.activeSelf);
        Assert.NotEqual(1f, popup.transform.localScale.x);
        // One frame at 30 fps in, the popup is part of the way through its scale animation.
        Assert.InRange(popup.transform.localScale.x, 0.7f, 1.1f);
        Wait(0.3f);
        Assert.NotEqual(sea, Find<WaveGenerator>().GetComponent<MeshFilter>().mesh.vertices);
        Assert.NotEqual(bodyShown, body.DefaultBody.activeSelf);
        Assert.NotEqual(coinTurn, coin.localEulerAngles.y);
        // The terrain texture offset has fallen on both axes.
        Assert.True(terrain.mainTextureOffset.x < offset.x && terrain.mainTextureOffset.y < offset.y);
        // By 0.3 s later the scale has settled at exactly one.
        Assert.Equal(Vector3.one, popup.transform.localScale);
    }

    [Fact]
    public void GridShopListsTheCharactersAndItsItemsAndGoesHome()
    {
        // Written before loading so the shop's header reads these values.
        PlayerPrefs.SetInt("BestStep", 12);
        PlayerPrefs.SetInt("TotalStep", 34);
        PlayerPrefs.SetInt("Gold", 56);
        Load("Shop");
        string screen = Screen;
        Assert.Contains("BestStep: 12 | TotalStep: 34 | Coin: 56", screen);
        Assert.Contains("Id: 2", screen);
        Assert.Contains("grid: 6 characters on plates, size (800", screen);
        Assert.Equal(new Vector2(800f, 640f), Find<CharacterSelectGrid>().GetComponent<RectTransform>().sizeDelta);
        // Each character in the grid sits on its own spawned plate.
        Assert.All(Find<CharacterSelectGrid>().transform.Cast<Transform>(), c => Assert.NotNull(c.Find("ShopPlate(Clone)")));

        Click("Item2");
        Assert.Contains("ButtonClicked: Item #2 Clicked", Screen);
        Click("Home");
        // Home loads the Play scene.
        Assert.Equal("Play", Engine.SceneName);
    }

    [Fact]
    public void TweenDemosYoyoTheCubesAndPlayTheSequenceFourTimes()
    {
        // Loads without Load's 1.2 s run, so the times asserted below count from 0.
        Engine.Load("Demo");
        Wait(1f);
        Transform a = GameObject.Find("CubeA").transform;
        Transform b = GameObject.Find("CubeB").transform;
        Transform sequence = GameObject.Find("CubeSequence").transform;
        Assert.Equal(new Vector3(-2f, 2f, 0f), a.position);
        Assert.Equal(new Vector3(-2f, 2f, 0f), b.position);
        // After 1 s the sequence cube has risen to y 2 and turned to 135 degrees.
        Assert.Equal(2f, sequence.position.y, 2);
        Assert.Equal(135f, sequence.eulerAngles.y, 1);
        Wait(1f);
        // At 2 s cube A is back at the origin, so it has gone out and returned.
        Assert.Equal(Vector3.zero, a.position);
        Assert.Equal(0.2f, sequence.localScale.y, 2);
        Assert.Equal(4f, sequence.position.x, 2);
        Wait(3f);
        Assert.Equal(2f, sequence.position.y, 2);
        Wait(4f);
        // At 9 s the sequence has ended back at the origin with its scale restored.
        Assert.Equal(Vector3.zero, sequence.position);
        Assert.Equal(Vector3.one, sequence.localScale);
    }

    [Fact]
    public void NativeDemosSayTheirFeatureIsDisabledAndUtilitySavesAScreenshot()
    {
        // Load runs 1.2 s, which gives the demos time to print their messages.
        Load("Demo");
        foreach (string demo in new[] { "AddressBookDemo", "BillingDemo", "CloudServicesDemo", "TwitterDemo", "WebViewDemo" })
        {
            Assert.Contains("[Demo] " + demo + ": this feature is disabled", Output.ToString());
        }
        string shot = Utility.GetScreenshotPath();
        Assert.Equal(Path.Combine(Application.persistentDataPath, "Screenshot.png"), shot);
        // The screenshot file is written under the test's own save folder.
        Assert.True(File.Exists(shot));
    }
}

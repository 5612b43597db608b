// The settings panel and the character shop carousel.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Covers the settings panel and the character shop carousel by clicking through them and reading
/// saved values, button colours, sprites and screen text. Settings save each choice at once: the
/// key scheme, music off as 1 and sound effects off as 1. The shop centres one character at a time;
/// each drag of -300 moves one character along, and the centred character's material reads Hidden
/// until it is owned. Buying with gold goes through a confirmation popup, while buying with cash
/// takes effect on a single click. Exiting the shop reloads the scene.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Reads the name of the sprite on the key's Image child, which is how the arrow icons are told
    /// apart from the others.
    /// </summary>
    static string KeySprite(Button key) => key.transform.Find("Image").GetComponent<Image>().sprite.name;

    [Fact]
    public void SettingsSwitchTheKeySchemeMusicAndSounds()
    {
        PlayedToday();
        Load();
        Click("Setting");
        string screen = Screen;
        Assert.Contains("[PanelSetting] Title: Settings", screen);
        Assert.Contains("KeyTypeToDirection, BGMButton, SfxButton, CloseSetting", screen);
        UiManager ui = Find<UiManager>();
        // Music starts on, and the button shows white while it is on.
        Assert.Equal(Color.white, ui.BGMButton.colors.normalColor);
        AudioSource clickSound = ui.GetComponent<AudioSource>();
        // The click that opened Settings has started the click sound.
        Assert.True(clickSound.isPlaying);

        Click("KeyTypeToDirection");
        Assert.True(PlayData.GetKeyTypeIsDirection());
        Assert.Equal("Left", KeySprite(ui.LeftButton));
        Assert.Equal("Right", KeySprite(ui.RightButton));
        // Once switched, the key-scheme button offers the way back to the turn scheme.
        Assert.Contains("KeyTypeToTurn", Screen);

        Click("BGMButton");
        Assert.Contains("music off", Screen);
        // Music off is stored as 1 rather than 0, because 0 means unset.
        Assert.Equal(1, PlayerPrefs.GetInt("BgmOn"));
        Assert.Equal(Color.gray, ui.BGMButton.colors.normalColor);

        Click("SfxButton");
        Assert.Equal(1, PlayerPrefs.GetInt("SfxOn"));
        Assert.Equal(Color.gray, ui.SfxButton.colors.normalColor);
        // The flag is reset by hand so the next assertion can show that, with sound effects off,
        // closing the panel plays no click.
        clickSound.isPlaying = false;
        Click("CloseSetting");
        Assert.False(clickSound.isPlaying);
        Assert.False(Shown("PanelSetting"));
    }

    [Fact]
    public void ShopCarouselBuysTheCentredCharacterWithGoldAndSelectsIt()
    {
        PlayedToday();
        PlayData.AddGold(1000);
        Load();
        Click("Shop");
        string screen = Screen;
        // A fresh save owns 1 of 6 characters and has 5000 cash, while the 1000 gold was added
        // before loading.
        Assert.Contains("[PanelShop] Title: Characters | BestStep: 0 | TotalStep: 0 | Gold: 1000 | Cash: 5000 | Owned: 1/6 | Name: Chick", screen);
        Assert.Contains("centre Chick (material Normal", screen);
        Assert.Contains("Select", screen);

        // Shown again, the carousel keeps its characters and spawns none twice.
        ScrollRectSnap snap = Find<ScrollRectSnap>();
        // Toggling the object off and on runs its enable logic again, and the panel must still
        // hold 6 children afterwards.
        snap.gameObject.SetActive(false);
        snap.gameObject.SetActive(true);
        Assert.Equal(6, snap.panel.Cast<Transform>().Count());

        // Moves the carousel one character along, from Chick to Penguin.
        Assert.Null(Program.Command("drag", "-300"));
        Wait(0.5f);
        screen = Screen;
        Assert.Contains("centre Penguin (material Hidden", screen);
        Assert.Contains("Name: Penguin | GoldPrice: 300", screen);
        Click("BuyWithGold");
        Assert.Contains("[PopupBuyCharacter] Price: 300", Screen);
        Click("ConfirmBuy");
        // The price is taken out only after ConfirmBuy: 1000 - 300 = 700.
        Assert.Equal(700, PlayData.GetGold());
        Assert.True(PlayData.IsHaveChr(2));
        screen = Screen;
        // The gold-buy button is gone once the centred character is owned.
        Assert.DoesNotContain("BuyWithGold", screen);

        // Select saves the character id, returns to the Ready panel and spawns character 2.
        Click("Select");
        Assert.Equal(2, PlayData.GetCharacterId());
        Assert.True(Shown("PanelReady"));
        Assert.Equal(2, Find<CharacterData>().id);
        // This is the screen read before Select, and it already counts 2 of 6 owned.
        Assert.Contains("Gold: 700 | Cash: 5000 | Owned: 2/6", screen);
    }

    [Fact]
    public void ShopBuysWithCashAndRefusesWhatTheCashOrGoldCannotPayThenExitReloads()
    {
        PlayedToday();
        // The key "money" holds the cash shown in the shop.
        PlayerPrefs.SetInt("money", 1000);
        Load();
        Click("Shop");
        Assert.Null(Program.Command("drag", "-300"));
        Wait(0.5f);
        Assert.Contains("CashPrice: 1000", Screen);
        Click("BuyWithCash");
        // The Penguin's cash price takes all of it: 1000 - 1000 = 0.
        Assert.Equal(0, PlayerPrefs.GetInt("money"));
        Assert.Equal(7, PlayerPrefs.GetInt("Character_2(Clone)"));
        Assert.Contains("Cash: 0 | Owned: 2/6", Screen);

        // Centred again, the character bought with cash is still owned.
        Assert.Null(Program.Command("drag", "-300"));
        Wait(0.5f);
        Assert.Null(Program.Command("drag", "300"));
        Wait(0.5f);
        Assert.Contains("buttons: Select, ExitShop", Screen);
        // After moving away and back, the Penguin shows the owned material and offers only Select
        // and ExitShop.
        Assert.Contains("centre Penguin (material Normal", Screen);

        Assert.Null(Program.Command("drag", "-300"));
        Wait(0.5f);
        // The next character costs more than 0 cash, so this click changes nothing and the cash
        // shows red.
        Click("BuyWithCash");
        Assert.Equal(0, PlayerPrefs.GetInt("money"));
        Assert.Contains("Cash: 0 (red)", Screen);
        Click("BuyWithGold");
        // The gold is also 0, so confirming the gold buy leaves character 3 unowned.
        Click("ConfirmBuy");
        Assert.False(PlayData.IsHaveChr(3));
        // Kept for the assertion at the end, while the Robot is centred.
        string robot = Screen;

        Assert.Null(Program.Command("drag", "-300"));
        Wait(0.5f);
        // The Cat is unlocked by a condition, not a price.
        Assert.Contains("Name: Cat | Condition: Climb 5000 steps in total", Screen);
        UiManager shop = Find<UiManager>();
        Click("ExitShop");
        // A new UiManager instance shows that exiting reloaded the scene.
        Assert.NotSame(shop, Find<UiManager>());
        Assert.True(Shown("PanelReady"));
        // Cash spent down to 0 is not seeded again at the reload.
        Assert.Equal(0, PlayerPrefs.GetInt("money"));
        Assert.Contains("centre Robot (material Hidden", robot);
    }
}

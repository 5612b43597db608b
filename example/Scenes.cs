// The scenes "Play", "Shop" and "Demo" built in code, as the engine's scene files would hold them: only
// the objects, components and field values that the scripts read, with blank placeholder art, and the
// buttons wired to the handlers the scenes call.
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VoxelBusters.NativePlugins.Demo;

public static class Scenes
{
    /// <summary>
    /// Each name is tied to the builder that creates that scene's objects when Engine loads it.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Play", BuildPlay);
        Engine.AddScene("Shop", BuildShop);
        Engine.AddScene("Demo", BuildDemo);
    }

    /// <summary>
    /// When rect is set, a RectTransform is added before parenting, so UI objects get one;
    /// SetParent with false keeps the local position, rotation and scale instead of world values,
    /// and activity is set last, after the object is in place.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true, bool rect = false)
    {
        var g = new GameObject(name);
        if (rect)
        {
            g.AddComponent<RectTransform>();
        }
        if (parent != null)
        {
            g.transform.SetParent(parent, false);
        }
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Each component made this way sits on its own new object, named by name, with a RectTransform
    /// and a parent.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Make(name, parent, active, true).AddComponent<T>();

    /// <summary>
    /// Returns the RectTransform that Make added, so panels can be sized and positioned like any UI
    /// rect.
    /// </summary>
    static RectTransform Panel(string name, Transform parent, bool active) => Make(name, parent, active, true).GetComponent<RectTransform>();

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// The LocalizedText component on the same object holds the key; the label itself starts empty.
    /// </summary>
    static Text Localized(string name, Transform parent, string key)
    {
        Text t = Label(name, parent);
        t.gameObject.AddComponent<LocalizedText>().localizedKey = key;
        return t;
    }

    // A button; every click also plays the click sound, as the scene's buttons do.
    static Button Button(string name, Transform parent, params UnityAction[] onClick)
    {
        // Handlers are added in the order given and the click sound last, so the sound follows the
        // scene's handlers; listeners added later to the returned button run after the sound.
        Button b = Add<Button>(name, parent);
        foreach (UnityAction call in onClick)
        {
            b.onClick.AddListener(call);
        }
        if (clickSound != null)
        {
            b.onClick.AddListener(clickSound.OnButtonSound);
        }
        return b;
    }

    /// <summary>
    /// Set only while BuildPlay wires its canvas and cleared at its end, so buttons built in Shop
    /// and Demo get no sound listener.
    /// </summary>
    static UiManager clickSound;

    // The five letter images B, O, N, U, S, set into the fields of those names.
    static T Letters<T>(T owner) where T : Component
    {
        // Each letter's image object is also named by the letter, which is how Screen picks these
        // out as a letters row.
        foreach (char letter in "BONUS")
        {
            // Reflection needs a public field named after each letter on T; if one is missing,
            // GetField returns null and SetValue throws.
            typeof(T).GetField(letter.ToString()).SetValue(owner, Add<Image>(letter.ToString(), owner.transform).gameObject);
        }
        return owner;
    }

    // A popup: its panel with a title, scaling in and out, and reporting its close to the popup manager.
    static RectTransform Popup(string name, Transform parent, GameObject popupManager)
    {
        // Popups start inactive, so Screen lists them only once something shows them.
        RectTransform p = Panel(name, parent, false);
        // global::Panel names the component type, not this class's Panel method.
        p.gameObject.AddComponent<global::Panel>().TitleText = Label("Title", p);
        p.gameObject.AddComponent<UI_animModalScale>().PopupManager = popupManager;
        return p;
    }

    static GameObject Plate(string name)
    {
        // Each call makes a new plate with a child named "default", the same shape the tiles have.
        GameObject plate = Engine.Asset(Make(name));
        Make("default", plate.transform);
        return plate;
    }

    // The characters the game ships: id, title, gold price, cash price and unlock conditions.
    static GameObject[] Characters()
    {
        // Characters runs once per scene build, so Play and Shop each get their own characters;
        // within one call, all six share the same two plates.
        GameObject movePlate = Plate("MovePlate");
        GameObject turnPlate = Plate("TurnPlate");
        // In each row, Gold becomes reqPrice, Cash becomes price, Total becomes reqTotalStep, Best
        // becomes reqBestStep and Days becomes reqAttendance; Chick costs and needs nothing.
        var specs = new[]
        {
            new { Title = "Chick", Gold = 0, Cash = 0f, Total = 0, Best = 0, Days = 0 },
            new { Title = "Penguin", Gold = 300, Cash = 2f, Total = 0, Best = 0, Days = 0 },
            new { Title = "Robot", Gold = 1000, Cash = 4f, Total = 0, Best = 0, Days = 0 },
            new { Title = "Cat", Gold = 2000, Cash = 3f, Total = 5000, Best = 0, Days = 0 },
            new { Title = "Fox", Gold = 1500, Cash = 3f, Total = 0, Best = 100, Days = 0 },
            new { Title = "Panda", Gold = 2500, Cash = 5f, Total = 0, Best = 0, Days = 3 },
        };
        var list = new List<GameObject>();
        for (int i = 0; i < specs.Length; i++)
        {
            // Ids and asset paths count from 1, so the second row, Penguin, is id 2 under
            // Prefab/Character/Character_2.
            string path = "Prefab/Character/Character_" + (i + 1);
            GameObject chr = Engine.Asset(Make("Character_" + (i + 1)), path);
            GameObject body = Make("Body", chr.transform);
            body.AddComponent<MeshRenderer>();
            // The hitbox is a box 10 wide, 20 high and 10 deep, centred on its object under Body.
            Make("Hitbox", body.transform).AddComponent<Collider>().bounds = new Bounds(Vector3.zero, new Vector3(10f, 20f, 10f));
            // The run body starts hidden; mMeshToggle is handed both bodies to switch between.
            GameObject bodyRun = Make("Body_Run", chr.transform, false);
            bodyRun.AddComponent<MeshRenderer>();
            CharacterData data = chr.AddComponent<CharacterData>();
            data.id = i + 1;
            data.title = specs[i].Title;
            data.reqPrice = specs[i].Gold;
            data.price = specs[i].Cash;
            data.reqTotalStep = specs[i].Total;
            data.reqBestStep = specs[i].Best;
            data.reqAttendance = specs[i].Days;
            data.BasicPlatePrefab = movePlate;
            data.TurnPlatePrefab = turnPlate;
            mMeshToggle toggle = chr.AddComponent<mMeshToggle>();
            toggle.DefaultBody = body;
            toggle.ToggleBody = bodyRun;
            list.Add(chr);
        }
        return list.ToArray();
    }

    // Level layouts: the way into each tile, L along -x or R along +z, one column (32) apart.
    static readonly string[] Layouts =
    {
        "LLLRRRLLRRRRLLLRRL",
        "RRLLLRRRLLRRRRLLLR",
        "LLRRRRLLLRRLLLLRRR",
        "RRRLLRRRRLLLRRLLLR",
    };

    static GameObject Level(string name, string layout, int index)
    {
        // Levels start inactive and are placed 1000 apart along z by index, so level 2 begins at z
        // 2000.
        GameObject level = Make(name, null, false);
        level.transform.position = new Vector3(0f, 0f, 1000f * index);
        var tiles = new GameObject[layout.Length];
        Vector3 at = Vector3.zero;
        for (int i = 0; i < layout.Length; i++)
        {
            // The first letter moves nothing: tile 0 stands at the level's origin, and each later
            // letter is the step into that tile.
            if (i > 0)
            {
                at += layout[i] == 'L' ? new Vector3(-32f, 0f, 0f) : new Vector3(0f, 0f, 32f);
            }
            tiles[i] = Make("Tile_" + i, level.transform);
            tiles[i].transform.localPosition = at;
            // ColumnNumber counts the L steps taken so far: for "LLLR…", tiles 0 to 3 are columns
            // 0, 1, 2, 3, and tile 4, an R step, stays in column 3; each layout here has 18
            // letters, so 18 tiles.
            tiles[i].AddComponent<mTile>().ColumnNumber = (int)(-at.x / 32f);
            Make("default", tiles[i].transform);
        }
        // The tiles are stored in walking order, the same order as the layout letters.
        level.AddComponent<mLevel>().Tiles = tiles;
        return level;
    }

    static void BuildPlay()
    {
        Make("Localization").AddComponent<mLocalization>();
        Make("AddCoins").AddComponent<AddCoins>();
        Make("Fade").AddComponent<FadeScene>().fadeOutTexture = new Texture2D(1, 1);
        GameObject bgm = Make("BGM");
        bgm.AddComponent<AudioSource>().clip = new AudioClip { name = "Theme" };
        bgm.AddComponent<mBGM>();

        // The main camera and the canvas camera both carry the MainCamera tag; the canvas camera
        // starts inactive.
        GameObject mainCamera = Make("MainCamera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mPlayCamera playCamera = mainCamera.AddComponent<mPlayCamera>();
        GameObject canvasCamera = Make("CanvasCamera", null, false);
        canvasCamera.tag = "MainCamera";
        canvasCamera.AddComponent<Camera>();
        // The shop camera starts inactive; the shop lights are plain objects handed to the UI
        // manager below.
        GameObject shopCamera = Make("ShopCamera", null, false);
        shopCamera.AddComponent<Camera>();
        GameObject shopLight1 = Make("ShopLight1");
        GameObject shopLight2 = Make("ShopLight2");

        GameObject[] characters = Characters();
        GameObject coin = Engine.Asset(Make("Coin"), "Prefab/Global/Coin");
        // The coin's hit particle is a child of the coin asset.
        coin.AddComponent<mCoin>().HitParticle = Make("HitParticle", coin.transform).AddComponent<ParticleSystem>();

        // This box becomes facebook.FriendPrefab further down, with its flag and break particle as
        // children.
        GameObject friendBox = Engine.Asset(Make("FriendBox"));
        friendBox.AddComponent<AudioSource>();
        aniFriendBox hop = friendBox.AddComponent<aniFriendBox>();
        Make("Thumb", friendBox.transform).AddComponent<SpriteRenderer>();
        hop.FlagFriend = Make("Flag", friendBox.transform);
        hop.BreakParticle = Make("BreakParticle", friendBox.transform).AddComponent<ParticleSystem>();

        GameObject popupManager = Make("PopupManager");
        popupManager.AddComponent<PopupManager>();

        // The player and the stage with its levels. The player's Start lays the levels (and gives the
        // daily reward) before the stage's Start draws the gold.
        GameObject playerObject = Make("Player");
        playerObject.AddComponent<AudioSource>().clip = new AudioClip { name = "Jump" };
        mPlayer player = playerObject.AddComponent<mPlayer>();
                player.PlayCamera = mainCamera;
        player.moveSpeed = 0.15f;
        player.DieSound = new AudioClip { name = "Die" };
        GameObject stageObject = Make("Stage");
        stageObject.AddComponent<AudioSource>().clip = new AudioClip { name = "Coin" };
        mStage stage = stageObject.AddComponent<mStage>();
        // Four sea levels, Level_Sea_0 to Level_Sea_3, are built, one per layout, and all of them
        // go under the single SEA source entry.
        var levels = Layouts.Select((layout, i) => Level("Level_Sea_" + i, layout, i)).ToArray();
        stage.LevelPrefabs.Add(new mStage.cLevelSources { BackgroundType = mStage.BgType.SEA, Levels = levels });
        stage.LevelDesign.Add(new mStage.cLevelDesign { BackgroundType = mStage.BgType.SEA, Count = 5 });
        // The best flag holds inactive Grave and BestFlag children and an active landing effect.
        GameObject flag = Make("FlagBest", stageObject.transform);
        Make("Grave", flag.transform, false);
        Make("BestFlag", flag.transform, false);
        Make("LandingEfx", flag.transform).AddComponent<ParticleSystem>();
        stage.FlagBest = flag;
        // Five inactive letter pickups under the stage, in the order B, O, N, U, S, each with an
        // mCoin.
        stage.BonusObject = "BONUS".Select(c =>
        {
            GameObject letter = Make("Bonus_" + c, stageObject.transform, false);
            letter.AddComponent<mCoin>();
            return letter;
        }).ToArray();
        stage.PopupManager = popupManager;

        // The player and stage refer to each other's objects, so both are assigned only once both
        // exist.
        player.Stage = stageObject;
        stage.Player = playerObject;

        GameObject uiObject = Make("UiManager");
        uiObject.AddComponent<AudioSource>().clip = new AudioClip { name = "Click" };
        UiManager ui = uiObject.AddComponent<UiManager>();
        // From here on, every Button helper call also adds ui.OnButtonSound.
        clickSound = ui;
        ui.MainCamera = mainCamera.GetComponent<Camera>();
        ui.CanvasCamera = canvasCamera.GetComponent<Camera>();
        ui.PlayCamera = mainCamera;
        ui.ShopCamera = shopCamera;
        ui.ShopLight1 = shopLight1;
        ui.ShopLight2 = shopLight2;
        ui.BGMManger = bgm;
        ui.Stage = stageObject;
        // Reflection fills SpriteLeft, SpriteRight, SpriteMove and SpriteTurn, each sprite named
        // so that Describe can show it in brackets, e.g. [Turn].
        foreach (string name in new[] { "Left", "Right", "Move", "Turn" })
        {
            typeof(UiManager).GetField("Sprite" + name).SetValue(ui, new Sprite { name = name });
        }

        GameObject gameService = Make("GameService");
        gameService.AddComponent<mGameService>();
        ui.GameCenterManager = gameService;
        GameObject facebookObject = Make("Facebook");
        GameObject friendList = Make("FriendObjectList");

        // The canvas and its panels.
        Canvas canvas = Make("Canvas", null, true, true).AddComponent<Canvas>();
        Transform c = canvas.transform;
        ui.CanvasPlay = canvas;
        // Slot 0 goes to the ready panel, slot 1 to the play panel and slot 2 to game over; slot 2
        // of bestTexts is also the stage's BestRecordText.
        Text[] goldTexts = new Text[3];
        Text[] bestTexts = new Text[3];

        RectTransform ready = ui.PanelReady = Panel("PanelReady", c, true);
        Localized("Title", ready, "UI.Ready");
        bestTexts[0] = Label("Best", ready);
        goldTexts[0] = Label("Gold", ready);
        // PanelIAP is made before the Store button because that button's handler refers to it; it
        // still sits after PanelReady among the canvas children.
        RectTransform panelIAP = Panel("PanelIAP", c, false);
        // Clicking Play runs ui.OnPlayButton, then stage.OnPlayButton, then the sound.
        Button("Play", ready, ui.OnPlayButton, stage.OnPlayButton);
        Button("Setting", ready, ui.OnSettingButton);
        Button("Shop", ready, ui.OnShopButton);
        Button("GameCenter", ready, ui.OnGameCenterButton);
        Button("Store", ready, () => ui.OnIAPButton(panelIAP));
        mFacebook facebook = facebookObject.AddComponent<mFacebook>();
        facebook.FacebookLoginButton = Button("FacebookLogin", ready, facebook.OnPressFacebookButton);
        Button logout = Button("FacebookLogout", ready);
        // The lambda reads logout when clicked, after it is assigned, and passes the button's own
        // object.
        logout.onClick.AddListener(() => facebook.OnPressFacebookLogoutButton(logout.gameObject));

        RectTransform play = ui.PanelPlay = Panel("PanelPlay", c, false);
        // The step text starts at "1"; World finds the current tile by comparing tile steps with
        // this text.
        stage.StepText = Label("Step", play, "1");
        stage.StepText.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        bestTexts[1] = Label("Best", play);
        goldTexts[1] = Label("Gold", play);
        stage.CurGoldTexts = new[] { Label("RunGold", play) };
        stage.ActionGauge = Add<Slider>("ActionGauge", play);
        // The key drawn on the left shows Turn (or the left arrow); the stage's OnRightButton is the
        // handler with that meaning (it turns, or on a left-facing tile moves on), and the other way round.
        ui.LeftButton = Button("LeftButton", play, stage.OnRightButton);
        // Describe looks for the key's sprite on these children named "Image".
        Add<Image>("Image", ui.LeftButton.transform);
        ui.RightButton = Button("RightButton", play, stage.OnLeftButton);
        Add<Image>("Image", ui.RightButton.transform);
        Button("Pause", play, () => ui.SetPause(true));
        Button("AutoPlay", play, ui.PauseToggle);
        // The in-play letters live on the play panel, and the stage keeps their object.
        mBonusInPlay bonusInPlay = Letters(Add<mBonusInPlay>("BonusInPlay", play));
        stage.BonusInPlayObj = bonusInPlay.gameObject;

        RectTransform setting = ui.PanelSetting = Panel("PanelSetting", c, false);
        Localized("Title", setting, "UI.Setting");
        ui.KeyTypeToDirectionButton = Button("KeyTypeToDirection", setting, ui.OnSetKeyTypeToDirection);
        ui.KeyTypeToTurnButton = Button("KeyTypeToTurn", setting, ui.OnSetKeyTypeToTurn);
        ui.BGMButton = Button("BGMButton", setting);
        // The listener is added after creation because the handler needs the button itself, so for
        // BGM and Sfx the sound runs before the handler.
        ui.BGMButton.onClick.AddListener(() => ui.OnBgmButton(ui.BGMButton));
        ui.SfxButton = Button("SfxButton", setting);
        ui.SfxButton.onClick.AddListener(() => ui.OnSfxButton(ui.SfxButton));
        Button("CloseSetting", setting, ui.OnCloseSettingButton);

        // The leaderboard buttons call the game service component added to GameService above.
        mGameService service = gameService.GetComponent<mGameService>();
        RectTransform gameCenter = ui.PanelGameCenter = Panel("PanelGameCenter", c, false);
        Button("TotalLeaderboard", gameCenter, service.OnTotalRecordLeaderboardButton);
        Button("BestLeaderboard", gameCenter, service.OnBestRecordLeaderboardButton);
        Button("Achievements", gameCenter, service.OnAchevementButton);
        Button("CloseGameCenter", gameCenter, ui.OnCloseGameCenterButton);

        // The store.
        IAPManager iap = Make("IAPManager").AddComponent<IAPManager>();
        iap.CoinValue = Label("Coins", panelIAP, "0");
        iap.CoinValue.gameObject.AddComponent<TextAnimation>();
        // The lambda parameter i is fresh for each product, so Product1 buys index 0 and Product4
        // buys index 3; each product's texts are its children.
        iap.BtProduct = Enumerable.Range(0, 4).Select(i =>
        {
            Button b = Button("Product" + (i + 1), panelIAP, () => iap.OnBuyButton(i));
            mIAP_ProductButton info = b.gameObject.AddComponent<mIAP_ProductButton>();
            info.TitleText = Label("Title", b.transform);
            info.PriceText = Label("Price", b.transform);
            info.CurrencyText = Label("Currency", b.transform);
            return b;
        }).ToArray();
        Button("CloseStore", panelIAP, () => ui.OnCloesIAPButton(panelIAP));

        // The shop carousel.
        RectTransform shop = ui.PanelShop = Panel("PanelShop", c, false);
        // The controller's root starts inactive, so Find sees it but drag and the carousel line
        // wait until it is turned on.
        GameObject shopObject = Make("ShopController", null, false);
        ScrollRectSnap snap = shopObject.AddComponent<ScrollRectSnap>();
        ui.ShopController = snap.transform;
        stage.ShopController = snap.transform;
        Localized("Title", shop, "UI.Shop");
        // Carousel is the rect that drag moves; Center is the point World measures the centre
        // character against.
        snap.panel = Panel("Carousel", shop, true);
        snap.center = Panel("Center", shop, true);
        snap.prefab = characters;
        snap.UiManager = uiObject;
        snap.BestStepText = Label("BestStep", shop);
        snap.TotalStepText = Label("TotalStep", shop);
        snap.CoinText = Label("Gold", shop);
        snap.txtGeneralCash = Label("Cash", shop);
        snap.txtStore = Label("Owned", shop);
        snap.txtName = Label("Name", shop);
        snap.txtCondition = Label("Condition", shop);
        snap.btnFree = Button("Select", shop, snap.CharacterSelected).gameObject;
        // PriceButtons holds the gold and cash buttons, and each price label is a child of its
        // button.
        snap.btnPrice = Make("PriceButtons", shop, true, true);
        snap.txtPrice = Label("GoldPrice", Button("BuyWithGold", snap.btnPrice.transform, snap.OnWillBuyCharacter).transform);
        Button cash = Button("BuyWithCash", snap.btnPrice.transform, snap.buyCharacterWithCash);
        snap.txtPriceCash = Label("CashPrice", cash.transform);
        snap.txtPriceSold = Label("PaidPrice", cash.transform);
        Button("ExitShop", shop, ui.OnExitShopButton);
        snap.NormalMaterial = new Material { name = "Normal" };
        snap.HiddenMaterial = new Material { name = "Hidden" };
        // The buy popup is a child of the canvas, not of the shop panel, so Screen lists it as a
        // panel of its own.
        RectTransform buyPopup = snap.PopupBuyCharacter = Panel("PopupBuyCharacter", c, false);
        PopupBuyCharacterManager buy = buyPopup.gameObject.AddComponent<PopupBuyCharacterManager>();
        buy.PriceText = Label("Price", buyPopup);
        Button("ConfirmBuy", buyPopup, snap.OnProcessBuyCharacter);
        Button("CancelBuy", buyPopup, buy.Close);

        // Popups.
        RectTransform daily = Popup("PopupDailyReward", c, popupManager);
        Button("CloseDailyReward", daily, () => ui.HidePopupWithAni(daily));
        RectTransform newChr = Popup("PopupNewCharacter", c, popupManager);
        RectTransform gift = Popup("PopupGift", c, popupManager);
        RectTransform fbReward = Popup("PopupFacebookReward", c, popupManager);
        Button("CloseFacebookReward", fbReward, () => ui.HidePopupWithAni(fbReward));
        RectTransform review = Popup("PopupReview", c, popupManager);
        Button("CloseReview", review, () => ui.HidePopupWithAni(review));
        stage.DailyRewardPopup = daily;
        stage.NewAttendanceCharacterPopup = newChr;

        // Game over.
        RectTransform over = ui.PanelGameOver = Panel("PanelGameOver", c, false);
        mGameOver gameOver = over.gameObject.AddComponent<mGameOver>();
        Localized("Title", over, "UI.GameOver");
        gameOver.PopupManager = popupManager;
        gameOver.PopupRewardGift = gift;
        gameOver.PopupNewChr = newChr;
        gameOver.ShopController = snap.transform;
        Button("CloseNewCharacter", newChr, gameOver.OnClickPopupNewChr);
        Button("CloseGift", gift, gameOver.OnClickPopupRewardGift);
        // The score texts sit under ScoreInfo, including the stage's Record text and the third
        // Best text.
        gameOver.ScoreInfo = Make("ScoreInfo", over, true, true);
        gameOver.ThisTimeRecordText = Label("ThisTime", gameOver.ScoreInfo.transform);
        gameOver.BestRecordText = Label("BestRecord", gameOver.ScoreInfo.transform);
        stage.RecordText = Label("Record", gameOver.ScoreInfo.transform);
        bestTexts[2] = Label("Best", gameOver.ScoreInfo.transform);
        gameOver.BestTag = Make("NewBest", over, true, true);
        // The game over total coins text is shared with the UI manager, the gold array and
        // BonusManager.
        Text coinText = Label("TotalCoins", over, "0");
        coinText.gameObject.AddComponent<TextAnimation>();
        gameOver.CoinValueText = coinText.gameObject;
        ui.GameOverTotalCoinValueText = coinText;
        goldTexts[2] = coinText;
        gameOver.GetFreeCoinButton = Button("FreeCoins", over, () => ui.OnIAPButton(panelIAP)).gameObject;
        Button giftButton = Button("GiftButton", over);
        giftButton.onClick.AddListener(() => gameOver.OnGiftButton(giftButton.gameObject));
        mGiftButton giftTimer = giftButton.gameObject.AddComponent<mGiftButton>();
        giftTimer.GiftBox = Make("GiftBox", giftButton.transform, true, true);
        giftTimer.RemainTimeText = Label("RemainTime", giftButton.transform);
        gameOver.GetGiftButton = giftButton.gameObject;
        gameOver.GetBonusButton = Button("BonusButton", over).gameObject;
        gameOver.GetFreeCoinButtonChild = Make("FreeCoinsIcon", over, true, true);
        gameOver.GetGiftButtonChild = Make("GiftIcon", over, true, true);
        gameOver.GetBonusButtonChild = Make("BonusIcon", over, true, true);
        int row = 0;
        // Six objects: the three buttons, then their three icons; row % 3 puts each trio at y
        // -200, -300 and -400, and the delay uses row after its increment, so the gift icon,
        // fifth, sits at -300 with a delay of 0.25.
        foreach (GameObject slide in new[] { gameOver.GetFreeCoinButton, gameOver.GetGiftButton, gameOver.GetBonusButton, gameOver.GetFreeCoinButtonChild, gameOver.GetGiftButtonChild, gameOver.GetBonusButtonChild })
        {
            slide.transform.localPosition = new Vector3(120f, -200f - 100f * (row++ % 3), 0f);
            UI_animSlideFromLeft slideIn = slide.AddComponent<UI_animSlideFromLeft>();
            slideIn.DestX = 120f;
            slideIn.ShowDelay = 0.05f * row;
        }
        Button("Home", over, ui.OnHomeButton);
        Button("ShopFromGameOver", over, ui.OnShopButton);
        Button("SettingFromGameOver", over, ui.OnSettingButton);
        Button("GameCenterFromGameOver", over, ui.OnGameCenterButton);

        // The bonus stage.
        RectTransform bonusPanel = ui.PanelBonusStage = Panel("PanelBonusStage", c, false);
        // The bonus stage is inactive inside its own inactive panel, with the chest's closed and
        // open forms as children of BonusBox.
        GameObject bonusStageObject = Make("BonusStage", bonusPanel, false, true);
        bonusStageObject.AddComponent<AudioSource>();
        mBonusStage bonusStage = bonusStageObject.AddComponent<mBonusStage>();
        bonusStage.UiManagerObject = uiObject;
        bonusStage.ParticleTargetCamera = canvasCamera.GetComponent<Camera>();
        bonusStage.CoinParticle = Make("CoinParticle", bonusStageObject.transform, false).AddComponent<ParticleSystem>();
        bonusStage.OpenParticle = Make("OpenParticle", bonusStageObject.transform, false).AddComponent<ParticleSystem>();
        bonusStage.Player = playerObject;
        bonusStage.PlayerContainer = Make("PlayerContainer", bonusStageObject.transform);
        bonusStage.BonusBox = Make("BonusBox", bonusStageObject.transform);
        bonusStage.BonusBoxDefault = Make("ChestClosed", bonusStage.BonusBox.transform);
        bonusStage.BonusBoxOpen = Make("ChestOpen", bonusStage.BonusBox.transform, false);
        bonusStage.CoinObject = Make("CoinObject", bonusStageObject.transform);
        bonusStage.CoinValueText = Label("BonusCoins", bonusStageObject.transform);
        RectTransform result = ui.PanelBonusResult = Panel("PanelBonusResult", c, false);
        mBonusResultPopup resultPopup = result.gameObject.AddComponent<mBonusResultPopup>();
        resultPopup.TitleText = Label("Title", result);
        resultPopup.GettedCoinValueText = Label("Coins", result);
        bonusStage.BonusPopup = result.gameObject;
        // BonusManager sits under the game over panel, and its letter images are the one-letter
        // objects that Screen shows as that panel's letters row.
        BonusManager bonus = Letters(Add<BonusManager>("BonusItem", over));
        bonus.LeftStar = Make("LeftStar", bonus.transform);
        bonus.RightStar = Make("RightStar", bonus.transform);
        bonus.UIManager = uiObject;
        bonus.PopupRewardBonus = result;
        bonus.BonusStage = bonusStageObject;
        bonus.GameOverTotalCoinValueText = coinText;
        // The bonus button got the sound when it was created, so here the sound plays before
        // OnBonusButton.
        gameOver.GetBonusButton.GetComponent<Button>().onClick.AddListener(bonus.OnBonusButton);
        Button("CloseBonusResult", result, bonus.OnClickBonusPopup);

        // Pause.
        RectTransform pause = ui.PanelPause = Panel("PanelPause", c, false);
        mPauseScreen pauseScreen = pause.gameObject.AddComponent<mPauseScreen>();
        pauseScreen.Stage = stageObject;
        pauseScreen.UIManager = uiObject;
        pauseScreen.CountText = Label("Count", pause, "3");
        pauseScreen.ResumeButton = Button("Resume", pause, pauseScreen.OnResume).gameObject;

        // The arrays are handed over only now, when all three slots are filled.
        stage.BestRecordTexts = bestTexts;
        stage.TotalGoldTexts = goldTexts;
        stage.BestRecordText = bestTexts[2];
        // Log has no parent, so it is a root without a Canvas and never appears on Screen;
        // facebook writes to the same text.
        stage.LogText = Label("Log", null, "");
        playCamera.FollowingTarget = playerObject;

        facebook.Stage = stageObject;
        facebook.PopupManager = popupManager;
        facebook.PanelFacebookReward = fbReward.gameObject;
        facebook.FriendPrefab = friendBox;
        facebook.FriendObjectList = friendList;
        facebook.LogText = stage.LogText;

        mRateMyApp rate = Make("RateMyApp").AddComponent<mRateMyApp>();
        rate.PopupManager = popupManager;
        rate.PopupRatingReward = review.gameObject;

        GameObject sea = Make("Sea");
        // The sea mesh gets three vertices: the origin and points 32 along x and along z.
        sea.AddComponent<WaveGenerator>().GetComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(32f, 0f, 0f), new Vector3(0f, 0f, 32f) };
        GameObject terrain = Make("Terrain");
        terrain.AddComponent<MeshRenderer>();
        terrain.AddComponent<ScrollTerrain>();

        // Splash is made last, so it is the last child of the canvas and listed last; it is active
        // from the start.
        RectTransform splash = Panel("Splash", c, true);
        mSplash splashScreen = splash.gameObject.AddComponent<mSplash>();
        splashScreen.Targets = new[] { mainCamera, gameService, facebookObject };
        // Clearing the sound keeps buttons built in later scenes free of this scene's UI manager.
        clickSound = null;
    }

    static void BuildShop()
    {
        // The shop scene builds its own characters and plate, separate from the Play scene's.
        GameObject[] characters = Characters();
        GameObject plate = Engine.Asset(Make("ShopPlate"));
        Make("ShopCamera").AddComponent<Camera>();
        Transform c = Make("Canvas", null, true, true).AddComponent<Canvas>().transform;
        RectTransform panel = Panel("PanelShop", c, true);
        ShopManager manager = panel.gameObject.AddComponent<ShopManager>();
        manager.ChrCount = Label("ChrCount", panel);
        manager.BestStep = Label("BestStep", panel);
        manager.TotalStep = Label("TotalStep", panel);
        manager.Coin = Label("Coin", panel);
        Button("Home", panel, manager.OnHomeButton);
        CharacterSelectGrid grid = Add<CharacterSelectGrid>("Grid", panel);
        // The grid's layout component sits on the grid's own object.
        grid.Grid = grid.gameObject.AddComponent<GridLayoutGroup>();
        grid.PlateForShop = plate;
        grid.CharacterList = characters;
        Label("ButtonClicked", panel);
        for (int i = 1; i <= 3; i++)
        {
            Item item = Add<Item>("Item" + i, panel);
            item.Id = i;
            Label("Id", item.transform);
            // The Button goes on the item's own object and not through the helper, so clicking
            // Item2 calls that item's OnClick with no sound.
            Button b = item.gameObject.AddComponent<Button>();
            b.onClick.AddListener(item.OnClick);
        }
        RectTransform titled = Panel("Panel", c, true);
        // A second canvas panel carries only a titled Panel component.
        titled.gameObject.AddComponent<global::Panel>().TitleText = Label("Title", titled);
    }

    static void BuildDemo()
    {
        Basics basics = Make("Basics").AddComponent<Basics>();
        // The cube names begin with "Cube", which is what World lists.
        basics.cubeA = Make("CubeA").transform;
        basics.cubeB = Make("CubeB").transform;
        Sequences sequences = Make("Sequences").AddComponent<Sequences>();
        sequences.target = Make("CubeSequence").transform;
        // Each demo component sits on an object named after its type; Utility's presence is what
        // turns on the screenshot line.
        foreach (Type demo in new[] { typeof(AddressBookDemo), typeof(BillingDemo), typeof(CloudServicesDemo), typeof(TwitterDemo), typeof(WebViewDemo), typeof(Utility) })
        {
            Make(demo.Name).AddComponent(demo);
        }
    }
}

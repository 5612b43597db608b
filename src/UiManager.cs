/*
 * Switches which UI panels, cameras and shop lights are active as the game moves through ready,
 * play, bonus stage, game over and shop. It also keeps the settings and sound buttons in step with
 * the preferences read and written through PlayData. Screen changes are made by turning
 * GameObjects on and off. Leaving the shop or going home reloads the current scene instead of
 * undoing those changes one by one. Static helpers give DOTween pop and pulse effects that any
 * script can call.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UiManager : MonoBehaviour 
{
    /// <summary>
    /// MainCamera and CanvasCamera are switched as a pair. The main one is on for ready, play and
    /// game over, and the canvas one for the bonus stage and the shop.
    /// </summary>
    public Camera MainCamera;
    public Camera CanvasCamera;
    /// <summary>
    /// Only OnShopButton sets this to true. It goes back to false only when the scene reload
    /// recreates this object.
    /// </summary>
    public bool IsOnShop = false;

    public Canvas CanvasPlay;

    public RectTransform PanelReady;
    public RectTransform PanelGameOver;
    public RectTransform PanelPlay;
    public RectTransform PanelSetting;
    public RectTransform PanelGameCenter;
    public RectTransform PanelPause;

    public RectTransform PanelBonusStage;
    public RectTransform PanelBonusResult;

    public RectTransform PanelShop; 
    public GameObject ShopLight1;
    public GameObject ShopLight2;

    /// <summary>
    /// OnBgmButton sends it "StopBGM" and "PlayBGM".
    /// </summary>
    public GameObject BGMManger;

    /// <summary>
    /// Turned on when the shop opens and sent "BeginRotate". By default SendMessage logs an error
    /// if nothing on the object has a method of that name.
    /// </summary>
    public Transform ShopController;

    public Text GameOverTotalCoinValueText;

    public GameObject Stage;
    public GameObject PlayCamera;
    public GameObject ShopCamera;
    public GameObject GameCenterManager;

    /// <summary>
    /// The sprite lives on each button's child named "Image". It switches between the direction set
    /// (SpriteLeft/SpriteRight) and the turn set (SpriteTurn/SpriteMove).
    /// </summary>
    public Button LeftButton;
    public Button RightButton;
    public Sprite SpriteLeft;
    public Sprite SpriteRight;
    public Sprite SpriteMove;
    public Sprite SpriteTurn;


    // 설정 - 조작방식 토글
    [Space(10)]
    [Header("설정 - 조작방식 토글")]
    public Button KeyTypeToDirectionButton;
    public Button KeyTypeToTurnButton;
    public Button BGMButton;
    public Button SfxButton;

    /// <summary>
    /// Stops repeated taps on home from requesting the reload more than once. The reload recreates
    /// this object, which resets the flag to false.
    /// </summary>
    private bool isAlreadyGoingHome = false;

    /// <summary>
    /// Taken from this same GameObject in Start. OnButtonSound plays it.
    /// </summary>
    AudioSource AudioPlayer;

	/// <summary>
	/// Shows the ready panel under the main camera and hides the shop lights. It picks the control
	/// sprites from the stored key type, so the buttons already match the setting before the first
	/// tap.
	/// </summary>
	void Start () 
    {
        AudioPlayer = GetComponent<AudioSource>();

        MainCamera.gameObject.SetActive(true);
        CanvasCamera.gameObject.SetActive(false);

        PanelReady.gameObject.SetActive(true);
        PanelPlay.gameObject.SetActive(false);
        PanelGameOver.gameObject.SetActive(false);

        ShopLight1.SetActive(false);
        ShopLight2.SetActive(false);

        if (PlayData.GetKeyTypeIsDirection() == true)
        {
            // FindChild looks up a child by name, so renaming the "Image" child in the scene
            // leaves nothing to restyle.
            LeftButton.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = SpriteLeft;
            LeftButton.transform.FindChild("Image").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 108f);

            RightButton.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = SpriteRight;
            RightButton.transform.FindChild("Image").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 108f);
        }
        else
        {
            LeftButton.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = SpriteTurn;
            LeftButton.transform.FindChild("Image").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(116f, 140f);

            RightButton.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = SpriteMove;
            RightButton.transform.FindChild("Image").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(116f, 101f);
        }
    }
	
    
    // READY --> PLAY
    public void OnPlayButton()
    {
        PanelReady.gameObject.SetActive(false);
        PanelPlay.gameObject.SetActive(true);
        PanelGameOver.gameObject.SetActive(false);
    }

    // PLAY --> BONUS STAGE
    public void OnStartBonus()
    {
        PanelReady.gameObject.SetActive(false);
        PanelPlay.gameObject.SetActive(false);
        PanelGameOver.gameObject.SetActive(false);
        PanelBonusStage.gameObject.SetActive(true);
        MainCamera.gameObject.SetActive(false);
        CanvasCamera.gameObject.SetActive(true);
        PanelBonusStage.gameObject.SetActive(true);
        PanelShop.gameObject.SetActive(false);
    }

    // BONUS STAGE --> GAME OVER (BONUS STAGE 종료)
    public void OnCloseBonus()
    {
        // A bonus stage always ends on the game over panel, not the ready one, with the main
        // camera back on.
        PanelReady.gameObject.SetActive(false);
        PanelPlay.gameObject.SetActive(false);
        PanelGameOver.gameObject.SetActive(true);

        MainCamera.gameObject.SetActive(true);
        CanvasCamera.gameObject.SetActive(false);

        PanelBonusStage.gameObject.SetActive(false);
    }


    // GameOver --> Shop
    public void OnShopButton()
    {
        MainCamera.gameObject.SetActive(false);
        CanvasCamera.gameObject.SetActive(true);
        PanelBonusStage.gameObject.SetActive(false);
        PanelShop.gameObject.SetActive(true);
        PanelReady.gameObject.SetActive(false);
        PanelPlay.gameObject.SetActive(false);
        PanelGameOver.gameObject.SetActive(false);
        ShopLight1.SetActive(true);
        ShopLight2.SetActive(true);
        IsOnShop = true;
        ShopController.gameObject.SetActive(true);
        ShopController.SendMessage("BeginRotate");
    }

    public void OnExitShopButton()
    {
        // Reloading the active scene rebuilds every scene object, so panels, cameras and instance
        // fields return to their scene state and Start runs again. Static values such as
        // PlayData.isPause and Time.timeScale are not reset by a scene load.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void OnHomeButton()
    {
        if (isAlreadyGoingHome == true)
        {
            return;
        }
        isAlreadyGoingHome = true;
        Application.LoadLevel(Application.loadedLevel);
    }

    public void OnSettingButton()
    {
        // Only the button that switches to the other mode is shown. In direction mode, for
        // example, the turn button is visible.
        if (PlayData.GetKeyTypeIsDirection() == true)
        {
            KeyTypeToDirectionButton.gameObject.SetActive(false);
            KeyTypeToTurnButton.gameObject.SetActive(true);
        }
        else
        {
            KeyTypeToDirectionButton.gameObject.SetActive(true);
            KeyTypeToTurnButton.gameObject.SetActive(false);
        }

        PanelSetting.gameObject.SetActive(true);

        SetButtonVisual(BGMButton, PlayData.GetIsBGMOn());
        SetButtonVisual(SfxButton, PlayData.GetIsSfxOn());
    }

    public void OnCloseSettingButton()
    {
        PanelSetting.gameObject.SetActive(false);
    }

    public void OnGameCenterButton()
    {
        PanelGameCenter.gameObject.SetActive(true);

        // The flag is cleared before "Connect" is sent. Reopening the panel therefore sends
        // nothing until the flag is set to true again.
        if (PlayData.IsTriedConnectedGameCenter() == true)
        {
            PlayData.SetIsTriedGameCenter(false);
            GameCenterManager.SendMessage("Connect");
        }
    }

    public void OnCloseGameCenterButton()
    {
        PanelGameCenter.gameObject.SetActive(false);
    }

    /// <summary>
    /// The panel comes in as the button's event argument, so this one handler serves any IAP panel,
    /// as does OnCloesIAPButton.
    /// </summary>
    public void OnIAPButton(RectTransform PanelIAP)
    {
        PanelIAP.gameObject.SetActive(true);
    }

    public void OnCloesIAPButton(RectTransform PanelIAP)
    {
        PanelIAP.gameObject.SetActive(false);
    }

    public void OnPlayerDie()
    {
        PanelReady.gameObject.SetActive(false);
        PanelPlay.gameObject.SetActive(false);
        PanelGameOver.gameObject.SetActive(true);
        PanelGameOver.gameObject.SetActive(true);
    }

    /// <summary>
    /// Saves direction mode and swaps which toggle is visible. It gives both buttons the same
    /// sprites and sizes as the direction branch of Start.
    /// </summary>
    public void OnSetKeyTypeToDirection()
    {
        KeyTypeToDirectionButton.gameObject.SetActive(false);
        KeyTypeToTurnButton.gameObject.SetActive(true);
        PlayData.SetKeyTypeIsDirection(true);

        LeftButton.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = SpriteLeft;
        LeftButton.transform.FindChild("Image").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 108f);

        RightButton.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = SpriteRight;
        RightButton.transform.FindChild("Image").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 108f);

    }

    /// <summary>
    /// Saves turn mode and shows the turn and move sprites. It is the reverse of
    /// OnSetKeyTypeToDirection.
    /// </summary>
    public void OnSetKeyTypeToTurn()
    {
        KeyTypeToTurnButton.gameObject.SetActive(false);
        KeyTypeToDirectionButton.gameObject.SetActive(true);
        PlayData.SetKeyTypeIsDirection(false);

        LeftButton.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = SpriteTurn;
        LeftButton.transform.FindChild("Image").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(116, 136f);

        RightButton.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = SpriteMove;
        RightButton.transform.FindChild("Image").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(112, 96f);
    }

    // Ui ON Animation
    public static void ShowPopupAni(GameObject target)
    {
        // The scale is set before activation, so the panel never shows a frame at full size. It
        // grows from 0.7 to 1.1 in 0.1 s, then settles at 1 in another 0.1 s, about 0.2 s in all.
        target.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        target.SetActive(true);
        target.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.1f).OnComplete(() =>
        {
            target.transform.DOScale(new Vector3(1, 1, 1), 0.1f);

            // 게임 오버인 경우 Status 설정
            if (target.name == "PanelGameOver")
            {
                // This runs only for a target named "PanelGameOver". It needs an active object
                // named "BonusItem" in the scene, because GameObject.Find skips inactive objects.
                GameObject item = GameObject.Find("BonusItem").gameObject;
                item.SendMessage("SetStatus");
            }
        });
    }

    /// <summary>
    /// A pulse to 1.3 and back to 1, 0.05 s each way, so 0.1 s in all.
    /// </summary>
    public static void IncreasCountEfx(GameObject target)
    {
        target.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.05f).OnComplete(() =>
        {
            target.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f);

        });
    }

    /// <summary>
    /// The size-parameter form. DefaultSize 1 and MaxSize 1.3 give the same pulse as the
    /// one-argument form, and the target always ends at DefaultSize.
    /// </summary>
    public static void IncreasCountEfx(GameObject target, float DefaultSize, float MaxSize)
    {
        target.transform.DOScale(new Vector3(MaxSize, MaxSize, MaxSize), 0.05f).OnComplete(() =>
        {
            target.transform.DOScale(new Vector3(DefaultSize, DefaultSize, DefaultSize), 0.05f);

        });
    }

    /// <summary>
    /// A gentler pulse that peaks at 1.1 instead of 1.3.
    /// </summary>
    public static void IncreasCountEfxSmall(GameObject target)
    {
        target.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.05f).OnComplete(() =>
        {
            target.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f);

        });
    }

    /// <summary>
    /// Flips PlayData.isPause and tells Stage "SetAutoMove". It does not touch PanelPause,
    /// Time.timeScale or GameState.
    /// </summary>
    public void PauseToggle()
    {
        Stage.SendMessage("SetAutoMove");

        PlayData.isPause = !PlayData.isPause;
    }

    /// <summary>
    /// The true path shows PanelPause, sets timeScale to 0 and marks the state PAUSE. The false
    /// path only sets GameState back to PLAY through SetGameModePlay and changes neither the panel
    /// nor timeScale.
    /// </summary>
    public void SetPause(bool _isPause)
    {
        if (_isPause)
        {
            PanelPause.gameObject.SetActive(true);
            // A timeScale of 0 freezes deltaTime-driven movement and DOTween tweens that run on
            // scaled time.
            Time.timeScale = 0;

            mStage.GameState = mStage.GameStates.PAUSE;
        }
        else
        {
            SetGameModePlay();
		}
    }

    void OnApplicationPause(bool p)
    {
		// Unity passes true when the app goes to the background. A pause during play therefore
		// sets PAUSE, and on resume p is false but the state is no longer PLAY. So nothing runs,
		// and the game stays paused until the player resumes it.
		if(mStage.GameState == mStage.GameStates.PLAY)
		{
        	SetPause(p);
		}
    }
    void SetGameModePlay()
    {
        mStage.GameState = mStage.GameStates.PLAY;
    }

    /// <summary>
    /// Flips the stored sound-effect flag, which OnButtonSound reads, and greys the button out when
    /// sound effects are off.
    /// </summary>
    public void OnSfxButton(Button target)
    {
        if (PlayData.GetIsSfxOn() == true)
        {
            PlayData.SetIsSfxOn(false);
            SetButtonVisual(target, false);
        }
        else
        {
            PlayData.SetIsSfxOn(true);
            SetButtonVisual(target, true);
        }
    }

    public void OnBgmButton(Button target)
    {
        // On the off path the music is stopped before the flag is cleared. On the on path the flag
        // is set before "PlayBGM" is sent, and the button is restyled last.
        if (PlayData.GetIsBGMOn() == true)
        {
            print("TRUE");
            BGMManger.SendMessage("StopBGM");
            PlayData.SetIsBGMOn(false);
            SetButtonVisual(target, false);

        }
        else
        {
            print("FALSE");
            PlayData.SetIsBGMOn(true);
            BGMManger.SendMessage("PlayBGM");
            SetButtonVisual(target, true);
        }
    }

    void SetButtonVisual(Button target, bool isEnable)
    {
        // ColorBlock is a struct, so the code has to copy it, edit the copy and assign it back for
        // the button to change.
        ColorBlock _colors = target.colors;
        if (isEnable == true)
        {
            _colors.normalColor = Color.white;
            _colors.highlightedColor = Color.white;
        }
        else
        {
            _colors.normalColor = Color.gray;
            _colors.highlightedColor = Color.gray;
        }

        target.colors = _colors;
    }

    public void HidePopupWithAni(RectTransform target)
    {
        // Hides the target at once, with no tween.
        target.gameObject.SetActive(false);
    }


    public void OnTouchDown(GameObject target)
    {
        // Press feedback: shrinks to 0.7 and returns to 1, 0.1 s each way.
        target.transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.1f).OnComplete(() =>
        {
            target.transform.DOScale(new Vector3(1, 1, 1), 0.1f);


        });
    }

    public void OnButtonSound()
    {
        // A click sound plays only while sound effects are enabled.
        if (PlayData.GetIsSfxOn() == true)
        {
            AudioPlayer.Play();
        }
    }
}

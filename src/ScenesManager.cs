/*
 * Runs the UI for both the title and the game scene. Start loads the active scene's "_UI" scene
 * additively and waits a frame. It then finds objects by tag or name, localizes their labels,
 * wires button listeners and restores settings from PlayerPrefs, skipping any block whose objects
 * are absent from the current scene. Many references are static, so code outside the class can
 * drive the play, result, combo and pause UI once Start has filled them. Update handles the Escape
 * key, the shop's rewarded-ad countdown and taps through the image tutorial. Purchases run from
 * ShowShop's labels and listeners to ShowConfirm, then BuyItem and EquipItem, which change Global
 * values and call gpgsActivation.SaveData.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// The GameObject holding this component must also hold the AudioSource used for button clicks, and
/// the main camera must hold the AudioSource used for background music. Start reads both directly
/// with GetComponent.
/// </summary>
public class ScenesManager : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////
    // Start

    // Title Button
    private GameObject slider;
    private GameObject startButton;
    private GameObject fadeImage;
    private GameObject leaderboardButton;
    private GameObject achieveButton;
    private GameObject shopButton;
    private GameObject settingButton;
    private GameObject tutorialButton;
    private GameObject restartButton;
    /// <summary>
    /// Unlike the other buttons this one is public static, so code outside the class can reach the
    /// result screen's Title button after Start finds it by tag.
    /// </summary>
    public static GameObject titleButton;
    private GameObject pauseContinueButton;
    private GameObject pauseRestartButton;
    private GameObject pauseTitleButton;

    // UI Canvas
    public static GameObject playCanvas;
    /// <summary>
    /// Start shows the play canvas and hides the result and pause canvases. StartPause and EndPause
    /// swap play and pause, and ContinueGame swaps result back to play.
    /// </summary>
    public static GameObject resultCanvas;
    public static GameObject pauseCanvas;

    // Result Text
    public static Text resultMeter;
    public static Text resultCombo;
    /// <summary>
    /// Start leaves this text fully transparent and empty. The colour is built from 0–255 integers,
    /// but its alpha is 0 either way.
    /// </summary>
    public static Text message;
    public static Text meter;
    public static Text resultCoin;
    public static Text resultDiamond;

    // Combo
    public static GameObject[] comboObject;
    /// <summary>
    /// Start finds the fever and ready-go panels and hides them. They are static, so they stay
    /// reachable from outside this class.
    /// </summary>
    public static GameObject feverObject;
    public static GameObject readygoObject;

    // GPGS
    public static GPGSActivation gpgsActivation;

    // Combo Area
    public static SpriteRenderer[] comboAreaSprites;

    // UI Panels
    private GameObject[] uiPanels;

    // Shop Character
    private GameObject[] characterObjects;
    private string[] characterNames;
    /// <summary>
    /// Takes only 0 or 1. The arrow methods move between exactly those two pages, and ShowShop
    /// resets it to 0.
    /// </summary>
    private int characterPage;
    /// <summary>
    /// Index 0 is the left arrow and index 1 the right. The arrow methods index this array with the
    /// page number, which works because there are exactly two pages.
    /// </summary>
    private Button[] characterArrowButtons;
    private Text[] characterPriceTexts;

    // Shop Skill
    private GameObject[] skillObjects;
    private string[] skillNames;
    /// <summary>
    /// Same two-page scheme as the character section; the skill arrows work exactly like the
    /// character ones.
    /// </summary>
    private int skillPage;
    private Button[] skillArrowButtons;
    private Text[] skillPriceTexts;

    // Shop Diamond
    private GameObject[] diamondObjects;
    private string[] diamondNames;
    /// <summary>
    /// Same two-page scheme again, used for the diamond section of the shop.
    /// </summary>
    private int diamondPage;
    private Button[] diamondArrowButtons;

    // Shop Exit
    private Button shopExitButton;

    // Bubble
    private GameObject bubbleObject;

    // Coin & Diamond
    public static Text shopCoinText;
    public static Text shopDiamondText;
    public static Text gameCoinText;
    public static Text gameDiamondText;

    // Tutorial
    public static GameObject tutorialObject;
    private Text[] tutorialTexts;

    // ETC
    private Text[] shopCharacterTexts;
    private Text[] shopSkillTexts;
    private Text shopCharacterTitle;
    private Text shopSkillTitle;
    private Text shopDiamondTitle;
    /// <summary>
    /// Buttons come in the hierarchy order of Pnl_CharacterLayoutGroup: slot 0 booger, 1 apple, 2
    /// watermelon, and 3 the slot shown alone on page 1. EquipItem indexes it with
    /// Global.CHARACTER_EQUIPPED, so that order must match the equipped index.
    /// </summary>
    public static Button[] shopCharacterButtons;
    private Button[] shopSkillButtons;
    /// <summary>
    /// Slot 0 is the rewarded-ad reward, slots 1–4 start in-app purchases and slot 5 exchanges
    /// diamonds for coins. Slots 0–2 form page 0 and slots 3–5 form page 1.
    /// </summary>
    public static Button[] shopDiamondButtons;

    private int[] currentCharacterPrices;
    /// <summary>
    /// Indexed like shopSkillButtons and written by ShowShop and BuyItem. ShowConfirm's closures
    /// read the entry when the confirm button is clicked, so the amount charged is the last price
    /// computed.
    /// </summary>
    private int[] currentSkillPrices;

    /// <summary>
    /// Arrow marker that ShowShop and EquipItem move above the slot of the equipped character.
    /// </summary>
    private GameObject shopCharacterEquippedObject;

    /// <summary>
    /// LockTouch sets this for one second after an Escape press. Escape is polled with
    /// Input.GetKey, which stays true while the key is held, so without the lock every frame of a
    /// press would act again.
    /// </summary>
    private bool isLockTouch;
    /// <summary>
    /// True from the start of BuyItem until WaitBuyAgain clears it 0.3 s later. Purchase clicks
    /// that arrive inside that window are dropped.
    /// </summary>
    private bool isBuying;

    // Load Google Data
    public static GameObject loadGoogleObject;

    // Pause
    private Button pauseButton;

    //////////////////////////////////////////////////////////////////

    public static Text scoreText;
    public static GameObject continueButton;
    public static GameObject adButton;

    private GameObject settingBGMObject;
    private GameObject settingEffectObject;
    private GameObject settingGuideObject;
    private GameObject settingObjectObject;
    private GameObject settingJumpLineObject;
    private Image settingJumpLineBackImage;
    private Image settingJumpLineHandleImage;
    private Button settingExitButton;

    private Text pauseTitleText;
    private Text resultScoreTitleText;

    public static GameObject[] comboAreaBackObject;
    public static GameObject stageClearObject;
    public static GameObject needContinueObject;

    /// <summary>
    /// The toggle settings are kept as 0 or 1 and mirrored by ChangeSetting to the PlayerPrefs keys
    /// BGM, Effect, Guide and Object. Readers go through Convert.ToBoolean, so any nonzero value
    /// counts as on.
    /// </summary>
    private int bgmOnOff;
    /// <summary>
    /// Static, so code outside the class can check whether sound effects are on. Every click sound
    /// in this class is also gated on it.
    /// </summary>
    public static int effectOnOff;
    private int guideOnOff;
    public static int objectOnOff;
    /// <summary>
    /// Alpha from 0 to 1, applied to the six combo-area sprites and the jump-line slider images. It
    /// defaults to 0.55 when nothing is saved.
    /// </summary>
    private float jumpLineValue;
    /// <summary>
    /// Loaded from the FirstPlaying key with a default of 0; nothing in this class writes it.
    /// </summary>
    public static int isFirstPlaying;

    public static AudioSource bgmSource;

    /// <summary>
    /// One entry per child of the image tutorial panel, each child being one page. Start collects
    /// them all and hides them.
    /// </summary>
    private GameObject[] imageTutorialObjects;
    /// <summary>
    /// 1-based number of the tutorial page on screen; 0 while the tutorial is closed.
    /// ShowImageTutorial sets it to 1 and SetImageTutorial advances or resets it.
    /// </summary>
    private int imageTutorialPage;

    // AdMob
    public static AdMobManager adMobManager;
    private UnityAdsHelper unityAdsHelper;
    private InAppPurchaser inAppPurchaser;

    // Sfx
    public static AudioSource buttonSfxSource;

    // Unity Ad
    public static bool isCoinAdViewing;

    // TimeSpan
    public static string diamondAdTime;
    /// <summary>
    /// Moment the shop's rewarded-ad slot becomes available again. remainingTime is finishTime
    /// minus nowTime, and the slot offers the ad once that reaches zero or less.
    /// </summary>
    public static DateTime finishTime;
    public static DateTime nowTime;
    public static TimeSpan remainingTime;

    // Confirm
    private GameObject confirmObject;

    /// <summary>
    /// Static guard set by SceneTitle, SceneInGame and ContinueGame, so a second click does nothing
    /// while one is under way. StartPause clears it, and so does the end of Start.
    /// </summary>
    public static bool isUITouching;

    /// <summary>
    /// As a coroutine, Start can wait for the additive UI scene before looking anything up. Unity
    /// runs a Start that returns IEnumerator as a coroutine automatically.
    /// </summary>
    private IEnumerator Start()
    {
        // A non-async LoadScene takes effect on the next frame. Waiting here lets the Find calls
        // below see objects that live in the "_UI" scene.
        yield return LoadUI();

        // Set Camera
        float defaultRatio = 1280.0f / 720.0f;
        float targetRatio = (float)Screen.height / Screen.width;
        if (defaultRatio < targetRatio)
        {
            Camera.main.transform.localScale = new Vector3(defaultRatio / targetRatio, 1.0f, 1.0f);
        }
        else
        {
            Camera.main.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        // Title Button
        startButton = GameObject.FindGameObjectWithTag("Start");
        fadeImage = GameObject.FindGameObjectWithTag("Fade");
        leaderboardButton = GameObject.FindGameObjectWithTag("Leaderboard");
        achieveButton = GameObject.FindGameObjectWithTag("Achievement");
        shopButton = GameObject.FindGameObjectWithTag("Shop");
        settingButton = GameObject.FindGameObjectWithTag("Setting");
        tutorialButton = GameObject.FindGameObjectWithTag("Tutorial");

        continueButton = GameObject.FindGameObjectWithTag("Continue");
        restartButton = GameObject.FindGameObjectWithTag("Restart");
        titleButton = GameObject.FindGameObjectWithTag("Title");
        adButton = GameObject.FindGameObjectWithTag("AD");

        pauseContinueButton = GameObject.FindGameObjectWithTag("PauseContinue");
        pauseRestartButton = GameObject.FindGameObjectWithTag("PauseRestart");
        pauseTitleButton = GameObject.FindGameObjectWithTag("PauseTitle");

        // UI Canvas
        playCanvas = GameObject.FindGameObjectWithTag("PlayCanvas");
        resultCanvas = GameObject.FindGameObjectWithTag("ResultCanvas");
        pauseCanvas = GameObject.FindGameObjectWithTag("PauseCanvas");

        // GPGS
        gpgsActivation = GameObject.Find("GPGSActivation").GetComponent<GPGSActivation>();

        // UnityAds
        unityAdsHelper = GameObject.Find("UnityAdsHelper").GetComponent<UnityAdsHelper>();

        // PlayerPrefs
        bgmSource = Camera.main.GetComponent<AudioSource>();
        buttonSfxSource = GetComponent<AudioSource>();

        // When a key is missing, the toggles default to on (1), the jump line to 0.55 and
        // FirstPlaying to 0.
        bgmOnOff = PlayerPrefs.GetInt("BGM", 1);
        effectOnOff = PlayerPrefs.GetInt("Effect", 1);
        guideOnOff = PlayerPrefs.GetInt("Guide", 1);
        objectOnOff = PlayerPrefs.GetInt("Object", 1);
        jumpLineValue = PlayerPrefs.GetFloat("JumpLine", 0.55f);
        isFirstPlaying = PlayerPrefs.GetInt("FirstPlaying", 0);
        // With no stored ad time, the default is "now". finishTime then equals nowTime,
        // remainingTime is at most zero and the shop ad is offered immediately.
        diamondAdTime = PlayerPrefs.GetString("DiamondAdTime", DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss"));
        PlayerPrefs.Save();

        // nowTime is taken here once. ShowShop's first ad check uses this value until Update
        // refreshes it while the shop is open.
        finishTime = DateTime.Parse(diamondAdTime);
        nowTime = DateTime.UtcNow;

        // Convert.ToBoolean(1) is true, so bgmOnOff 1 leaves the music unmuted and 0 mutes it.
        bgmSource.mute = !Convert.ToBoolean(bgmOnOff);

        // InAppPurchaser is optional here. Only the closures on diamond slots 1–4 use it, and they
        // read the field when clicked.
        if (GameObject.Find("InAppPurchaser"))
        {
            inAppPurchaser = GameObject.Find("InAppPurchaser").GetComponent<InAppPurchaser>();
        }

        // Message
        if (GameObject.Find("Txt_Message"))
        {
            message = GameObject.Find("Txt_Message").GetComponent<Text>();
            message.color = new Color(255, 255, 255, 0);
            message.text = string.Empty;
        }

        // Meter
        if (GameObject.Find("Txt_Meter"))
        {
            meter = GameObject.Find("Txt_Meter").GetComponent<Text>();
            meter.text = "0";
        }

        // Start
        if (startButton)
        {
            // Start, Restart and the pause menu's Restart all lead to SceneInGame. The Title
            // buttons lead to SceneTitle.
            startButton.GetComponent<Button>().onClick.AddListener(SceneInGame);
            startButton.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("home_start");
        }

        // Shop
        if (shopButton)
        {
            shopButton.GetComponent<Button>().onClick.AddListener(ShowShop);
        }

        // Leaderboard
        if (leaderboardButton)
        {
            leaderboardButton.GetComponent<Button>().onClick.AddListener(gpgsActivation.ShowLeaderboard);
        }

        // Achievement
        if (achieveButton)
        {
            achieveButton.GetComponent<Button>().onClick.AddListener(gpgsActivation.ShowAchievement);
        }

        // Setting
        if (settingButton)
        {
            settingButton.GetComponent<Button>().onClick.AddListener(ShowSetting);
        }

        // Tutorial
        if (tutorialButton)
        {
            tutorialButton.GetComponent<Button>().onClick.AddListener(ShowImageTutorial);
            tutorialButton.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("home_tutorial");
        }

        // Score
        if (GameObject.Find("Txt_ScoreTitle"))
        {
            resultScoreTitleText = GameObject.Find("Txt_ScoreTitle").GetComponent<Text>();
            resultScoreTitleText.text = Localization.Instance.GetLocalString("result_score");
        }

        // Continue
        if (continueButton)
        {
            // Only the label is set, on the button's second child. No click listener is added to
            // this button in Start.
            continueButton.transform.GetChild(1).GetComponent<Text>().text = Localization.Instance.GetLocalString("result_continue");
        }

        // Restart
        if (restartButton)
        {
            restartButton.GetComponent<Button>().onClick.AddListener(SceneInGame);
            restartButton.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("result_restart");
        }

        // Title
        if (titleButton)
        {
            titleButton.GetComponent<Button>().onClick.AddListener(SceneTitle);
            titleButton.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("result_title");
        }

        //AdButton
        if (adButton)
        {
            // The ad button is always switched on here and asks unityAdsHelper for a rewarded ad
            // under the placement name "CoinX2".
            adButton.SetActive(true);
            adButton.GetComponent<Button>().onClick.AddListener(delegate () {
                unityAdsHelper.ShowRewardedAd("CoinX2");
            });
            adButton.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("result_ad");
        }

        // Pause
        if (GameObject.Find("Txt_Pause"))
        {
            pauseTitleText = GameObject.Find("Txt_Pause").GetComponent<Text>();
            pauseTitleText.text = Localization.Instance.GetLocalString("pause_name");
        }

        // Pause Continue
        if (pauseContinueButton)
        {
            pauseContinueButton.GetComponent<Button>().onClick.AddListener(EndPause);
            pauseContinueButton.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("pause_continue");
        }

        // Pause Restart
        if (pauseRestartButton)
        {
            pauseRestartButton.GetComponent<Button>().onClick.AddListener(SceneInGame);
            pauseRestartButton.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("pause_restart");
        }

        // Pause Title
        if (pauseTitleButton)
        {
            pauseTitleButton.GetComponent<Button>().onClick.AddListener(SceneTitle);
            pauseTitleButton.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("pause_title");
        }

        // Six slots: 0–2 hold the left side's Good, Great and Excellent sprites, and 3–5 the right
        // side's. Each takes jumpLineValue as its alpha, so the setting controls how visible the
        // zones are.
        comboAreaSprites = new SpriteRenderer[6];

        // Combo Area Left
        if (GameObject.Find("ComboArea_Left"))
        {
            comboAreaSprites[0] = GameObject.Find("Good_Left").GetComponent<SpriteRenderer>();
            comboAreaSprites[1] = GameObject.Find("Great_Left").GetComponent<SpriteRenderer>();
            comboAreaSprites[2] = GameObject.Find("Excellent_Left").GetComponent<SpriteRenderer>();

            comboAreaSprites[0].color = new Color(1, 1, 1, jumpLineValue);
            comboAreaSprites[1].color = new Color(1, 1, 1, jumpLineValue);
            comboAreaSprites[2].color = new Color(1, 1, 1, jumpLineValue);
        }

        // Combo Area Right
        if (GameObject.Find("ComboArea_Right"))
        {
            comboAreaSprites[3] = GameObject.Find("Good_Right").GetComponent<SpriteRenderer>();
            comboAreaSprites[4] = GameObject.Find("Great_Right").GetComponent<SpriteRenderer>();
            comboAreaSprites[5] = GameObject.Find("Excellent_Right").GetComponent<SpriteRenderer>();

            comboAreaSprites[3].color = new Color(1, 1, 1, jumpLineValue);
            comboAreaSprites[4].color = new Color(1, 1, 1, jumpLineValue);
            comboAreaSprites[5].color = new Color(1, 1, 1, jumpLineValue);
        }

        // Score
        if (GameObject.Find("Txt_Score"))
        {
            scoreText = GameObject.Find("Txt_Score").GetComponent<Text>();
        }

        // Result Max Meter
        if (GameObject.Find("Txt_MaxMeter"))
        {
            resultMeter = GameObject.Find("Txt_MaxMeter").GetComponent<Text>();
        }

        // Result Max Combo
        if (GameObject.Find("Txt_MaxCombo"))
        {
            resultCombo = GameObject.Find("Txt_MaxCombo").GetComponent<Text>();
        }

        // Result Get Coin
        if (GameObject.Find("Txt_ResultGetCoin"))
        {
            resultCoin = GameObject.Find("Txt_ResultGetCoin").GetComponent<Text>();
        }

        // Result Get Diamond
        if (GameObject.Find("Txt_ResultGetDiamond"))
        {
            resultDiamond = GameObject.Find("Txt_ResultGetDiamond").GetComponent<Text>();
        }

        if (GameObject.Find("Img_NeedContinue"))
        {
            needContinueObject = GameObject.Find("Img_NeedContinue");
        }

        // Start sets the visibility: the play canvas is shown, the result and pause canvases are
        // hidden, and the fade image stays off until a scene change.
        if (playCanvas)
        {
            playCanvas.SetActive(true);
        }

        if (resultCanvas)
        {
            resultCanvas.SetActive(false);
        }

        if (pauseCanvas)
        {
            pauseCanvas.SetActive(false);
        }

        if (fadeImage)
        {
            fadeImage.SetActive(false);
        }

        // Four slots: image, name, value and level. All start hidden, and the value text is reset
        // to "0". ContinueGame hides all four again.
        comboObject = new GameObject[4];

        // Combo etc.
        if (GameObject.Find("Txt_ComboName"))
        {
            comboObject[0] = GameObject.Find("Img_Combo");
            comboObject[1] = GameObject.Find("Txt_ComboName");
            comboObject[2] = GameObject.Find("Txt_ComboValue");
            comboObject[3] = GameObject.Find("Txt_ComboLevel");

            comboObject[0].SetActive(false);
            comboObject[1].SetActive(false);
            comboObject[2].SetActive(false);
            comboObject[2].GetComponent<Text>().text = "0";
            comboObject[3].SetActive(false);
        }

        // Fever
        if (GameObject.Find("Pnl_Fever"))
        {
            feverObject = GameObject.Find("Pnl_Fever");
            feverObject.SetActive(false);
        }

        // ReadyGo
        if (GameObject.Find("Pnl_ReadyGo"))
        {
            readygoObject = GameObject.Find("Pnl_ReadyGo");
            readygoObject.SetActive(false);
        }

        characterPage = 0;
        // Character Title
        if (GameObject.Find("Txt_Character"))
        {
            shopCharacterTitle = GameObject.Find("Txt_Character").GetComponent<Text>();
            shopCharacterTitle.text = Localization.Instance.GetLocalString("shop_character");
        }

        // Equipped Object
        if (GameObject.Find("Img_EquipArrow"))
        {
            shopCharacterEquippedObject = GameObject.Find("Img_EquipArrow");
            shopCharacterEquippedObject.SetActive(true);
        }

        // Landing character page
        if (GameObject.Find("Pnl_CharacterLayoutGroup"))
        {
            // Buttons come from GetComponentsInChildren in hierarchy order. The price array and
            // the name-text array are sized to the button count, but four name texts are found by
            // fixed names and only the first three get localized names here.
            shopCharacterButtons = GameObject.Find("Pnl_CharacterLayoutGroup").GetComponentsInChildren<Button>();

            currentCharacterPrices = new int[shopCharacterButtons.Length];

            shopCharacterTexts = new Text[shopCharacterButtons.Length];
            shopCharacterTexts[0] = GameObject.Find("Txt_OneName").GetComponent<Text>();
            shopCharacterTexts[1] = GameObject.Find("Txt_TwoName").GetComponent<Text>();
            shopCharacterTexts[2] = GameObject.Find("Txt_ThreeName").GetComponent<Text>();
            shopCharacterTexts[3] = GameObject.Find("Txt_FourName").GetComponent<Text>();

            shopCharacterTexts[0].text = Localization.Instance.GetLocalString("character_booger");
            shopCharacterTexts[1].text = Localization.Instance.GetLocalString("character_apple");
            shopCharacterTexts[2].text = Localization.Instance.GetLocalString("character_watermelon");
        }

        // Character Arrow Button
        if (GameObject.Find("Btn_CharacterLeftArrow") && GameObject.Find("Btn_CharacterRightArrow"))
        {
            characterArrowButtons =
                new Button[] { GameObject.Find("Btn_CharacterLeftArrow").GetComponent<Button>(),
                               GameObject.Find("Btn_CharacterRightArrow").GetComponent<Button>() };

            // Listeners are attached, yet both character arrows are hidden here and hidden again
            // by ShowShop, so the character section stays on page 0 in the code shown.
            characterArrowButtons[0].onClick.AddListener(CharacterLeftArrow);
            characterArrowButtons[1].onClick.AddListener(CharacterRightArrow);

            characterArrowButtons[0].gameObject.SetActive(false);
            characterArrowButtons[1].gameObject.SetActive(false);
        }

        skillPage = 0;
        // Skill Title
        if (GameObject.Find("Txt_Skill"))
        {
            shopSkillTitle = GameObject.Find("Txt_Skill").GetComponent<Text>();
            shopSkillTitle.text = Localization.Instance.GetLocalString("shop_skill");
        }

        // Landing Skill page
        if (GameObject.Find("Pnl_SkillLayoutGroup"))
        {
            // BuyItem's switch matches each button's GameObject name with a leading "Btn_"
            // removed. These buttons must therefore be named ComboZone, GravityResistance,
            // MagneticResistance, FeverTime and FirstFever, with or without the prefix.
            shopSkillButtons = GameObject.Find("Pnl_SkillLayoutGroup").GetComponentsInChildren<Button>();

            currentSkillPrices = new int[shopSkillButtons.Length];

            shopSkillTexts = new Text[shopSkillButtons.Length];
            shopSkillTexts[0] = GameObject.Find("Txt_ComboZoneName").GetComponent<Text>();
            shopSkillTexts[1] = GameObject.Find("Txt_GravityResistanceName").GetComponent<Text>();
            shopSkillTexts[2] = GameObject.Find("Txt_MagneticResistanceName").GetComponent<Text>();
            shopSkillTexts[3] = GameObject.Find("Txt_FeverTimeName").GetComponent<Text>();
            shopSkillTexts[4] = GameObject.Find("Txt_FirstFeverName").GetComponent<Text>();

            // These labels show Lv.0 until ShowShop fills in the real levels from Global.
            shopSkillTexts[0].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_combozone"), 0);
            shopSkillTexts[1].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_gravity"), 0);
            shopSkillTexts[2].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_magnetic"), 0);
            shopSkillTexts[3].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_fevertime"), 0);
            shopSkillTexts[4].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_firstfever"), 0);
        }

        // Skill Arrow Button
        if (GameObject.Find("Btn_SkillLeftArrow") && GameObject.Find("Btn_SkillRightArrow"))
        {
            skillArrowButtons =
                new Button[] { GameObject.Find("Btn_SkillLeftArrow").GetComponent<Button>(),
                               GameObject.Find("Btn_SkillRightArrow").GetComponent<Button>() };

            skillArrowButtons[0].onClick.AddListener(SkillLeftArrow);
            skillArrowButtons[1].onClick.AddListener(SkillRightArrow);

            // The skill section opens on page 0, so the left arrow is hidden while the right arrow
            // stays visible.
            skillArrowButtons[0].gameObject.SetActive(false);
        }

        diamondPage = 0;
        // Diamond Title
        if (GameObject.Find("Txt_Diamond"))
        {
            shopDiamondTitle = GameObject.Find("Txt_Diamond").GetComponent<Text>();
            shopDiamondTitle.text = Localization.Instance.GetLocalString("shop_diamond");
        }

        // Landing Diamond page
        if (GameObject.Find("Pnl_DiamondLayoutGroup"))
        {
            shopDiamondButtons = GameObject.Find("Pnl_DiamondLayoutGroup").GetComponentsInChildren<Button>();

            // Slots 1–4 each start the in-app purchase for one product ID. The closures read
            // inAppPurchaser when clicked, so the InAppPurchaser object has to exist by then.
            shopDiamondButtons[1].onClick.AddListener(delegate ()
            {
                inAppPurchaser.BuyProductID("diamond_500");
            });

            shopDiamondButtons[2].onClick.AddListener(delegate ()
            {
                inAppPurchaser.BuyProductID("diamond_1200");
            });

            shopDiamondButtons[3].onClick.AddListener(delegate ()
            {
                inAppPurchaser.BuyProductID("diamond_7500");
            });

            shopDiamondButtons[4].onClick.AddListener(delegate ()
            {
                inAppPurchaser.BuyProductID("diamond_19000");
            });

            shopDiamondButtons[1].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("diamond_500");
            shopDiamondButtons[2].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("diamond_1200");
            shopDiamondButtons[3].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("diamond_7500");
            shopDiamondButtons[4].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("diamond_19000");
            // The exchange slot's label is not on the button itself but on the first child of the
            // button's parent.
            shopDiamondButtons[5].gameObject.transform.parent.GetChild(0).GetComponent<Text>().text = Localization.Instance.GetLocalString("diamond_tocoin");
        }

        // Diamond Arrow Button
        if (GameObject.Find("Btn_DiamondLeftArrow") && GameObject.Find("Btn_DiamondRightArrow"))
        {
            diamondArrowButtons =
                new Button[] { GameObject.Find("Btn_DiamondLeftArrow").GetComponent<Button>(),
                               GameObject.Find("Btn_DiamondRightArrow").GetComponent<Button>() };

            diamondArrowButtons[0].onClick.AddListener(DiamondLeftArrow);
            diamondArrowButtons[1].onClick.AddListener(DiamondRightArrow);

            diamondArrowButtons[0].gameObject.SetActive(false);
        }

        // Shop exit
        if (GameObject.Find("Btn_Exit"))
        {
            shopExitButton = GameObject.Find("Btn_Exit").GetComponent<Button>();
            // The shop's exit button and the settings' exit button both lead back to ShowTitle.
            shopExitButton.onClick.AddListener(ShowTitle);
        }

        // Shop Coin & Diamond
        if (GameObject.Find("Txt_ViewCoin"))
        {
            shopCoinText = GameObject.Find("Txt_ViewCoin").GetComponent<Text>();
        }

        if (GameObject.Find("Txt_ViewDiamond"))
        {
            shopDiamondText = GameObject.Find("Txt_ViewDiamond").GetComponent<Text>();
        }

        // In-Game Coin & Diamond
        if (GameObject.Find("Txt_GameCoin"))
        {
            gameCoinText = GameObject.Find("Txt_GameCoin").GetComponent<Text>();
            gameCoinText.text = "0";
        }

        if (GameObject.Find("Txt_GameDiamond"))
        {
            gameDiamondText = GameObject.Find("Txt_GameDiamond").GetComponent<Text>();
            gameDiamondText.text = "0";
        }

        // Setting BGM
        if (GameObject.Find("Txt_BGM"))
        {
            settingBGMObject = GameObject.Find("Txt_BGM");
            settingBGMObject.GetComponent<Text>().text = Localization.Instance.GetLocalString("setting_bgm");
            // Each settings row is a Text label whose child Button toggles the setting through
            // ChangeSetting. SetBGM and its siblings show the button's first or second child as
            // the off or on image.
            settingBGMObject.GetComponentInChildren<Button>().onClick.AddListener(delegate ()
            {
                ChangeSetting("BGM");
            });
        }

        // Setting Effect
        if (GameObject.Find("Txt_Effect"))
        {
            settingEffectObject = GameObject.Find("Txt_Effect");
            settingEffectObject.GetComponent<Text>().text = Localization.Instance.GetLocalString("setting_effect");
            settingEffectObject.GetComponentInChildren<Button>().onClick.AddListener(delegate ()
            {
                ChangeSetting("Effect");
            });
        }

        // Setting Guide
        if (GameObject.Find("Txt_Guide"))
        {
            settingGuideObject = GameObject.Find("Txt_Guide");
            settingGuideObject.GetComponent<Text>().text = Localization.Instance.GetLocalString("setting_guide");
            settingGuideObject.GetComponentInChildren<Button>().onClick.AddListener(delegate ()
            {
                ChangeSetting("Guide");
            });
        }

        // Setting Object
        if (GameObject.Find("Txt_Object"))
        {
            settingObjectObject = GameObject.Find("Txt_Object");
            settingObjectObject.GetComponent<Text>().text = Localization.Instance.GetLocalString("setting_object");
            settingObjectObject.GetComponentInChildren<Button>().onClick.AddListener(delegate ()
            {
                ChangeSetting("Object");
            });
        }

        // Setting JumpLine
        if (GameObject.Find("Txt_JumpLine"))
        {
            settingJumpLineObject = GameObject.Find("Txt_JumpLine");
            settingJumpLineObject.GetComponent<Text>().text = Localization.Instance.GetLocalString("setting_jumpline");
            // The slider's value is set before the listener is added, so this first assignment
            // doesn't reach ChangeSetting. After that, every value change saves the value to
            // PlayerPrefs.
            settingJumpLineObject.GetComponentInChildren<Slider>().value = jumpLineValue;
            settingJumpLineObject.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate (float a)
            {
                ChangeSetting("JumpLine");
            });

            settingJumpLineBackImage = GameObject.Find("Background_JumpLine").GetComponent<Image>();
            settingJumpLineHandleImage = GameObject.Find("Handle_JumpLine").GetComponent<Image>();

            // The slider's background and handle take jumpLineValue as their alpha, so the control
            // previews the transparency it sets.
            settingJumpLineBackImage.color = new Color(1, 1, 1, jumpLineValue);
            settingJumpLineHandleImage.color = new Color(1, 1, 1, jumpLineValue);
        }

        // Setting Exit
        if (GameObject.Find("Btn_SettingExit"))
        {
            settingExitButton = GameObject.Find("Btn_SettingExit").GetComponent<Button>();
            settingExitButton.onClick.AddListener(ShowTitle);
        }

        // Confirm
        if (GameObject.Find("Img_ConfirmBuy"))
        {
            // Confirm
            confirmObject = GameObject.Find("Img_ConfirmBuy");
            // The confirm dialog has its label on child 0 and its OK button on child 1.
            // ShowConfirm rebinds child 1 for each purchase.
            confirmObject.transform.GetChild(0).GetComponent<Text>().text = Localization.Instance.GetLocalString("shop_confirm");
            confirmObject.SetActive(false);
        }

        // UI Panels
        if (GameObject.Find("Pnl_Title") && GameObject.Find("Pnl_Shop") && GameObject.Find("Pnl_Setting") && GameObject.Find("Pnl_ImageTutorial"))
        {
            // Order matters: 0 title, 1 shop, 2 settings, 3 image tutorial. ShowTitle, ShowShop,
            // ShowSetting, ShowImageTutorial and Update index these positions. The array is only
            // built when all four panels exist, so it stays null in the game scene.
            uiPanels =
                new GameObject[] { GameObject.Find("Pnl_Title"), GameObject.Find("Pnl_Shop"), GameObject.Find("Pnl_Setting") , GameObject.Find("Pnl_ImageTutorial") };

            // Image Tutorial
            imageTutorialPage = 0;

            // Each child of the tutorial panel is one page. The panel needs at least ten, because
            // SetImageTutorial steps through indices 0–9.
            imageTutorialObjects = new GameObject[uiPanels[3].transform.childCount];
            for (int i = 0; i < imageTutorialObjects.Length; ++i)
            {
                imageTutorialObjects[i] = uiPanels[3].transform.GetChild(i).gameObject;
                imageTutorialObjects[i].SetActive(false);
            }

            // Object Setting
            uiPanels[1].SetActive(false);
            uiPanels[2].SetActive(false);
            uiPanels[3].SetActive(false);
        }

        // Bubble
        if (GameObject.Find("Particle_Bubbles"))
        {
            bubbleObject = GameObject.Find("Particle_Bubbles");
        }

        // Tutorial
        if (GameObject.Find("Pnl_Tutorial"))
        {
            tutorialObject = GameObject.Find("Pnl_Tutorial");

            // Three texts are expected, in hierarchy order. The panel is shown only when the guide
            // setting is on.
            tutorialTexts = tutorialObject.GetComponentsInChildren<Text>();

            tutorialTexts[0].text = Localization.Instance.GetLocalString("death_zone");
            tutorialTexts[1].text = Localization.Instance.GetLocalString("jump_zone");
            tutorialTexts[2].text = Localization.Instance.GetLocalString("tab_to_start");

            tutorialObject.SetActive(Convert.ToBoolean(guideOnOff));
        }

        // Load Google Data
        if (GameObject.Find("Img_LoadGoogle"))
        {
            loadGoogleObject = GameObject.Find("Img_LoadGoogle");

            // While CharController.isPlayOnce is false the loading overlay is shown. Otherwise it
            // is hidden, and the banner check below depends on that.
            if (CharController.isPlayOnce == false)
            {
                loadGoogleObject.SetActive(true);
                loadGoogleObject.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("googledata_loading");
                Analytics.SetUserGender(Gender.Unknown);
                Analytics.SetUserBirthYear(2018);
            }
            else
            {
                loadGoogleObject.SetActive(false);
            }
        }

        // Pause
        if (GameObject.Find("Btn_Pause"))
        {
            pauseButton = GameObject.Find("Btn_Pause").GetComponent<Button>();
            pauseButton.onClick.AddListener(StartPause);
        }

        // Two slots for the left and right back objects. They are filled only when both exist and
        // stay null otherwise.
        comboAreaBackObject = new GameObject[2];

        // Combo Area Back Object
        if (GameObject.Find("Back_Left") && GameObject.Find("Back_Right"))
        {
            comboAreaBackObject[0] = GameObject.Find("Back_Left");
            comboAreaBackObject[1] = GameObject.Find("Back_Right");
        }

        // Stage Clear
        if (GameObject.Find("Pnl_StageClear"))
        {
            stageClearObject = GameObject.Find("Pnl_StageClear");
            stageClearObject.SetActive(false);
        }

        // AdMob
        if (GameObject.Find("AdMobManager"))
        {
            adMobManager = GameObject.Find("AdMobManager").GetComponent<AdMobManager>();
            
            // The banner shows only on the title and only while the loading overlay is hidden. On
            // the title this needs Img_LoadGoogle to have been found.
            if(SceneManager.GetSceneByName("Title").isLoaded && !loadGoogleObject.activeSelf)
            {
                adMobManager.ShowBannerAd();
            }
        }

        // Statics survive scene loads. SceneTitle and SceneInGame leave isUITouching true when
        // they start a load, so it is cleared here; otherwise every guarded button in the new
        // scene would stay blocked.
        isLockTouch = false;
        isBuying = false;
        isCoinAdViewing = false;

        isUITouching = false;
    }

    private void Update()
    {
        // On the title, Start sets uiPanels only once the UI scene has loaded, a frame or two later.
        if (SceneManager.GetSceneByName("Title").isLoaded && uiPanels == null)
        {
            return;
        }

        // On the title, Escape quits from the title panel and returns to the title from the shop
        // or the settings. The tutorial panel is not handled here, and LockTouch then blocks
        // further Escape presses for one second.
        if (SceneManager.GetSceneByName("Title").isLoaded && Input.GetKey(KeyCode.Escape) && !isLockTouch)
        {
            if (uiPanels[0].activeSelf == true)
            {
                Application.Quit();
            }

            if (uiPanels[1].activeSelf == true)
            {
                ShowTitle();
            }

            if (uiPanels[2].activeSelf == true)
            {
                ShowTitle();
            }

            StartCoroutine(LockTouch());
        }

        // Check Time Shop UI
        if (SceneManager.GetSceneByName("Title").isLoaded && uiPanels[1].activeSelf)
        {
            // While the shop is open, the countdown is recomputed every frame. Removing all
            // listeners first and adding one only when the ad is ready keeps the slot at either
            // zero or one listener.
            nowTime = DateTime.UtcNow;
            remainingTime = new TimeSpan(finishTime.Ticks - nowTime.Ticks);

            shopDiamondButtons[0].onClick.RemoveAllListeners();

            if (remainingTime.Ticks <= 0)
            {
                shopDiamondButtons[0].GetComponentInChildren<Text>(true).text = Localization.Instance.GetLocalString("diamond_ad");
                shopDiamondButtons[0].onClick.AddListener(delegate ()
                {
                    unityAdsHelper.ShowRewardedAd("Shop");
                });
            }
            else
            {
                // D2 pads each part to two digits: 90 seconds left gives 1 minute and 30 seconds,
                // shown as "01:30".
                shopDiamondButtons[0].GetComponentInChildren<Text>(true).text = string.Format("{0:D2}:{1:D2}", remainingTime.Minutes, remainingTime.Seconds);
            }
        }

        // In the game, Escape pauses only while the play canvas is showing and the pause canvas is
        // not. LockTouch then stops the same held key from acting again for a second.
        if (SceneManager.GetSceneByName("Game").isLoaded && Input.GetKey(KeyCode.Escape) && !isLockTouch && playCanvas.activeSelf && !pauseCanvas.activeSelf)
        {
            StartPause();
            StartCoroutine(LockTouch());
        }

        // An additive load doesn't change the active scene, so with "Title_UI" loaded the active
        // scene is still named "Title". The tutorial input below therefore runs only on the title.
        if (SceneManager.GetActiveScene().name != "Title")
        {
            return;
        }

        // Image Tutorial
        if (uiPanels[3].activeSelf)
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                // On Android the first touch that begins this frame advances one page; the break
                // keeps a multi-finger tap to a single step. Other platforms use the left mouse
                // button.
                for (int t = 0; t < Input.touchCount; ++t)
                {
                    if (Input.GetTouch(t).phase == TouchPhase.Began)
                    {
                        SetImageTutorial();
                        break;
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    SetImageTutorial();
                }
            }
        }
    }

    /// <summary>
    /// Hides the current page and shows the next, with imageTutorialPage holding the 1-based number
    /// of the page on screen. For example, with page 1 (index 0) showing, a tap hides index 0,
    /// shows index 1 and makes the page 2. A tap on page 10 hides all pages, resets to 0 and
    /// returns to the title.
    /// </summary>
    private void SetImageTutorial()
    {
        if (imageTutorialPage >= 10)
        {
            imageTutorialPage = 0;
            for (int i = 0; i < imageTutorialObjects.Length; ++i)
            {
                imageTutorialObjects[i].SetActive(false);
            }
            ShowTitle();

            return;
        }

        imageTutorialObjects[imageTutorialPage - 1].SetActive(false);
        imageTutorialObjects[imageTutorialPage].SetActive(true);

        if (imageTutorialPage < 10)
        {
            imageTutorialPage++;
        }

        SetImageTutorialText();
    }

    /// <summary>
    /// Keys are built from the page number and the 1-based position of each text, so the third text
    /// on page 2 reads "tutorial_02_03". Literal backslash-n sequences in the localized string
    /// become real line breaks.
    /// </summary>
    private void SetImageTutorialText()
    {
        Text[] pageTexts = imageTutorialObjects[imageTutorialPage - 1].GetComponentsInChildren<Text>();

        for (int t = 0; t < pageTexts.Length; ++t)
        {
            pageTexts[t].text = Localization.Instance.GetLocalString(string.Format("tutorial_{0:D2}_{1:D2}", imageTutorialPage, t + 1)).Replace("\\n", Environment.NewLine);
        }
    }

    /// <summary>
    /// ChangeSetting flips bgmOnOff before calling this. Off shows the button's first child, dims
    /// it and the button to half alpha, and hides the second child. On shows the second child at
    /// full alpha.
    /// </summary>
    private void SetBGM()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        bgmSource.mute = !Convert.ToBoolean(bgmOnOff);

        if (bgmOnOff == 0)
        {
            settingBGMObject.GetComponentInChildren<Button>().transform.GetChild(0).gameObject.SetActive(true);
            settingBGMObject.GetComponentInChildren<Button>().transform.GetChild(1).gameObject.SetActive(false);
            settingBGMObject.GetComponentInChildren<Button>().transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            settingBGMObject.GetComponentInChildren<Button>().GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            settingBGMObject.GetComponentInChildren<Button>().transform.GetChild(0).gameObject.SetActive(false);
            settingBGMObject.GetComponentInChildren<Button>().transform.GetChild(1).gameObject.SetActive(true);
            settingBGMObject.GetComponentInChildren<Button>().transform.GetChild(1).GetComponent<Image>().color = new Color(1, 1, 1, 1);
            settingBGMObject.GetComponentInChildren<Button>().GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// ChangeSetting flips effectOnOff before this runs, so switching effects off is silent and
    /// switching them on plays the click. The child images follow the same off and on scheme as
    /// SetBGM.
    /// </summary>
    private void SetEffect()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        if (effectOnOff == 0)
        {
            settingEffectObject.GetComponentInChildren<Button>().transform.GetChild(0).gameObject.SetActive(true);
            settingEffectObject.GetComponentInChildren<Button>().transform.GetChild(1).gameObject.SetActive(false);
            settingEffectObject.GetComponentInChildren<Button>().transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            settingEffectObject.GetComponentInChildren<Button>().GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            settingEffectObject.GetComponentInChildren<Button>().transform.GetChild(0).gameObject.SetActive(false);
            settingEffectObject.GetComponentInChildren<Button>().transform.GetChild(1).gameObject.SetActive(true);
            settingEffectObject.GetComponentInChildren<Button>().transform.GetChild(1).GetComponent<Image>().color = new Color(1, 1, 1, 1);
            settingEffectObject.GetComponentInChildren<Button>().GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Only the saved flag and the toggle's look change here. The guide panel's visibility is read
    /// from the setting when Start runs.
    /// </summary>
    private void SetGuide()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        if (guideOnOff == 0)
        {
            settingGuideObject.GetComponentInChildren<Button>().transform.GetChild(0).gameObject.SetActive(true);
            settingGuideObject.GetComponentInChildren<Button>().transform.GetChild(1).gameObject.SetActive(false);
            settingGuideObject.GetComponentInChildren<Button>().transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            settingGuideObject.GetComponentInChildren<Button>().GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            settingGuideObject.GetComponentInChildren<Button>().transform.GetChild(0).gameObject.SetActive(false);
            settingGuideObject.GetComponentInChildren<Button>().transform.GetChild(1).gameObject.SetActive(true);
            settingGuideObject.GetComponentInChildren<Button>().transform.GetChild(1).GetComponent<Image>().color = new Color(1, 1, 1, 1);
            settingGuideObject.GetComponentInChildren<Button>().GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Same off and on layout as the other toggles, driven by objectOnOff. objectOnOff is static,
    /// so it can be read outside this class.
    /// </summary>
    private void SetObject()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        if (objectOnOff == 0)
        {
            settingObjectObject.GetComponentInChildren<Button>().transform.GetChild(0).gameObject.SetActive(true);
            settingObjectObject.GetComponentInChildren<Button>().transform.GetChild(1).gameObject.SetActive(false);
            settingObjectObject.GetComponentInChildren<Button>().transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            settingObjectObject.GetComponentInChildren<Button>().GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            settingObjectObject.GetComponentInChildren<Button>().transform.GetChild(0).gameObject.SetActive(false);
            settingObjectObject.GetComponentInChildren<Button>().transform.GetChild(1).gameObject.SetActive(true);
            settingObjectObject.GetComponentInChildren<Button>().transform.GetChild(1).GetComponent<Image>().color = new Color(1, 1, 1, 1);
            settingObjectObject.GetComponentInChildren<Button>().GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Reads the slider rather than the field, so ChangeSetting can save the value the player just
    /// chose. Only the slider images are restyled; the combo-area sprites take the value the next
    /// time Start runs.
    /// </summary>
    private void SetJumpLine()
    {
        jumpLineValue = settingJumpLineObject.GetComponentInChildren<Slider>().value;

        settingJumpLineBackImage.color = new Color(1, 1, 1, jumpLineValue);
        settingJumpLineHandleImage.color = new Color(1, 1, 1, jumpLineValue);
    }

    /// <summary>
    /// The four toggles flip between 0 and 1, store the new value and restyle their button.
    /// JumpLine copies the slider value and then stores it. PlayerPrefs.Save runs after every case,
    /// including an unknown name that changes nothing.
    /// </summary>
    public void ChangeSetting(string value)
    {
        switch (value)
        {
            case "BGM":
                if (bgmOnOff == 0)
                {
                    bgmOnOff = 1;
                }
                else
                {
                    bgmOnOff = 0;
                }

                PlayerPrefs.SetInt("BGM", bgmOnOff);
                SetBGM();
                break;

            case "Effect":
                if (effectOnOff == 0)
                {
                    effectOnOff = 1;
                }
                else
                {
                    effectOnOff = 0;
                }

                PlayerPrefs.SetInt("Effect", effectOnOff);
                SetEffect();
                break;

            case "Guide":
                if (guideOnOff == 0)
                {
                    guideOnOff = 1;
                }
                else
                {
                    guideOnOff = 0;
                }

                PlayerPrefs.SetInt("Guide", guideOnOff);
                SetGuide();
                break;

            case "Object":
                if (objectOnOff == 0)
                {
                    objectOnOff = 1;
                }
                else
                {
                    objectOnOff = 0;
                }

                PlayerPrefs.SetInt("Object", objectOnOff);
                SetObject();
                break;

            case "JumpLine":
                SetJumpLine();
                PlayerPrefs.SetFloat("JumpLine", jumpLineValue);
                break;

            default:
                break;
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// isUITouching blocks a second continue until something clears it. The banner is hidden, play
    /// replaces the result screen and the combo display is hidden. A price of 0 skips both the
    /// diamond charge and the save.
    /// </summary>
    public void ContinueGame(int price)
    {
        if (isUITouching)
        {
            return;
        }

        isUITouching = true;

        adMobManager.HideBannerAd();

        playCanvas.SetActive(true);
        resultCanvas.SetActive(false);

        CharController.isContinue = true;

        comboObject[0].SetActive(false);
        comboObject[1].SetActive(false);
        comboObject[2].SetActive(false);
        comboObject[3].SetActive(false);

        if (price != 0)
        {
            Global.DIAMOND -= price;
            gpgsActivation.SaveData();
        }
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time. After StartPause sets Time.timeScale to 0, the lock
    /// therefore lasts until play resumes.
    /// </summary>
    IEnumerator LockTouch()
    {
        isLockTouch = true;

        yield return new WaitForSeconds(1.0f);

        isLockTouch = false;
    }

    /// <summary>
    /// Clears isBuying 0.3 s after a purchase, so only clicks inside that window are ignored.
    /// </summary>
    IEnumerator WaitBuyAgain()
    {
        yield return new WaitForSeconds(0.3f);

        isBuying = false;
    }

    // Load UI
    IEnumerator LoadUI()
    {
        Debug.Log("ScenesManager LoadUI");
        SceneManager.LoadScene(SceneManager.GetActiveScene().name + "_UI", LoadSceneMode.Additive);

        yield return null;
    }

    /// <summary>
    /// Time.timeScale is reset before the fade because Load advances its alpha with Time.deltaTime.
    /// Started from the pause screen at timeScale 0, the fade would never reach full black and the
    /// scene would never load.
    /// </summary>
    void SceneTitle()
    {
        if (isUITouching)
        {
            return;
        }

        isUITouching = true;

        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }
        adMobManager.HideBannerAd();

        Time.timeScale = 1.0f;
        StartCoroutine(Load(Global.SCENE_SEQUENCE[0]));
    }

    /// <summary>
    /// Load and FadeOut both animate the same fade image upward at the same rate. Load loads the
    /// scene once its alpha passes 1.
    /// </summary>
    void SceneInGame()
    {
        if (isUITouching)
        {
            return;
        }

        isUITouching = true;

        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }
        adMobManager.HideBannerAd();

        Time.timeScale = 1.0f;
        StartCoroutine(Load(Global.SCENE_SEQUENCE[1]));
        StartCoroutine(FadeOut());
    }

    /// <summary>
    /// Restores normal time, clears LocalManager.isPause and shows play instead of pause. It
    /// doesn't check isUITouching.
    /// </summary>
    void EndPause()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        Time.timeScale = 1.0f;
        LocalManager.isPause = false;
        playCanvas.SetActive(true);
        pauseCanvas.SetActive(false);
    }

    /// <summary>
    /// Time is frozen last, after the pause canvas is up. Button callbacks still run at timeScale
    /// 0, so the pause menu's buttons work.
    /// </summary>
    void StartPause()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        LocalManager.isPause = true;
        // A continue holds isUITouching until its jump starts; pausing before that must leave
        // Restart and Title on the pause screen working.
        isUITouching = false;
        playCanvas.SetActive(false);
        pauseCanvas.SetActive(true);
        Time.timeScale = 0.0f;
    }

    /// <summary>
    /// Alpha rises by 2 per second of scaled time, so the fade takes about half a second at any
    /// frame rate; at 60 fps that is roughly 30 frames. A single-mode LoadScene then replaces every
    /// loaded scene, including the additive UI scene.
    /// </summary>
    IEnumerator Load(string scene)
    {
        fadeImage.SetActive(true);
        fadeImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        float alpha = 0.0f;

        while (alpha <= 1.0f)
        {
            alpha += 2.0f * Time.deltaTime;
            fadeImage.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
            yield return null;
        }

        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// The reverse of Load's fade: it runs from opaque to clear at the same rate, then switches the
    /// image off.
    /// </summary>
    IEnumerator FadeIn()
    {
        fadeImage.SetActive(true);
        fadeImage.GetComponent<Image>().color = new Color(0, 0, 0, 1);
        float alpha = 1.0f;

        while (alpha >= 0.0f)
        {
            alpha -= 2.0f * Time.deltaTime;
            fadeImage.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
            yield return true;
        }

        fadeImage.SetActive(false);
    }

    /// <summary>
    /// Fades to black at Load's rate but loads nothing and leaves the image on. SceneInGame runs it
    /// next to Load.
    /// </summary>
    IEnumerator FadeOut()
    {
        fadeImage.SetActive(true);
        fadeImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        float alpha = 0.0f;

        while (alpha <= 1.0f)
        {

            alpha += 2.0f * Time.deltaTime;
            fadeImage.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
            yield return true;
        }
    }

    /// <summary>
    /// Shows only the title panel and turns the bubble particles back on. It needs uiPanels and
    /// bubbleObject, so it can only run in the title scene.
    /// </summary>
    void ShowTitle()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        uiPanels[0].SetActive(true);
        uiPanels[1].SetActive(false);
        uiPanels[2].SetActive(false);
        uiPanels[3].SetActive(false);

        bubbleObject.SetActive(true);
    }

    /// <summary>
    /// Each open reapplies all five settings to their controls. SetBGM through SetObject each call
    /// Play on the same click source again, which restarts the sound rather than layering it.
    /// </summary>
    void ShowSetting()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        uiPanels[0].SetActive(false);
        uiPanels[1].SetActive(false);
        uiPanels[2].SetActive(true);
        uiPanels[3].SetActive(false);

        bubbleObject.SetActive(false);

        SetBGM();
        SetEffect();
        SetGuide();
        SetObject();
        SetJumpLine();
    }

    /// <summary>
    /// Removing every listener first leaves the OK button bound to exactly one purchase. Characters
    /// cost fixed diamond amounts of 200 and 1000, and the exchange spends 10 diamonds. Skill
    /// entries read currentSkillPrices when clicked. An unknown type shows the dialog with no OK
    /// action.
    /// </summary>
    public void ShowConfirm(string type)
    {
        confirmObject.SetActive(true);

        confirmObject.transform.GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();

        switch (type)
        {
            case "character_apple":
                confirmObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate () {
                    BuyItem("apple", 200);
                    confirmObject.SetActive(false);
                });
                break;

            case "character_watermelon":
                confirmObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate () {
                    BuyItem("watermelon", 1000);
                    confirmObject.SetActive(false);
                });
                break;

            case "skill_combozone":
                confirmObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate () {
                    BuyItem(shopSkillButtons[0].name, currentSkillPrices[0]);
                    confirmObject.SetActive(false);
                });
                break;

            case "skill_gravity":
                confirmObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate () {
                    BuyItem(shopSkillButtons[1].name, currentSkillPrices[1]);
                    confirmObject.SetActive(false);
                });
                break;

            case "skill_magnetic":
                confirmObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate () {
                    BuyItem(shopSkillButtons[2].name, currentSkillPrices[2]);
                    confirmObject.SetActive(false);
                });
                break;

            case "skill_fevertime":
                confirmObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate () {
                    BuyItem(shopSkillButtons[3].name, currentSkillPrices[3]);
                    confirmObject.SetActive(false);
                });
                break;

            case "skill_firstfever":
                confirmObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate () {
                    BuyItem(shopSkillButtons[4].name, currentSkillPrices[4]);
                    confirmObject.SetActive(false);
                });
                break;

            case "diamond_tocoin":
                confirmObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate () {
                    BuyItem("Btn_DiamondToCoin", 10);
                    confirmObject.SetActive(false);
                });
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Shows the tutorial panel and its first page. imageTutorialPage becomes 1, so the first text
    /// key looks like "tutorial_01_01".
    /// </summary>
    public void ShowImageTutorial()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        uiPanels[0].SetActive(false);
        uiPanels[1].SetActive(false);
        uiPanels[2].SetActive(false);
        uiPanels[3].SetActive(true);

        bubbleObject.SetActive(false);

        imageTutorialPage = 1;

        imageTutorialObjects[0].SetActive(true);

        SetImageTutorialText();
    }

    /// <summary>
    /// Rebuilds all three shop sections from Global each time the shop opens: balances, character
    /// slots, skill prices and the diamond page. Each section is reset to page 0, and buttons the
    /// player can't afford are coloured red and lose their listeners.
    /// </summary>
    void ShowShop()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        uiPanels[0].SetActive(false);
        uiPanels[1].SetActive(true);
        uiPanels[2].SetActive(false);
        uiPanels[3].SetActive(false);

        bubbleObject.SetActive(false);

        // The format groups thousands, so 12345 shows as "12,345". The separator follows the
        // current culture.
        shopCoinText.text = string.Format("{0:#,###0}", Global.COIN);
        shopDiamondText.text = string.Format("{0:#,###0}", Global.DIAMOND);

        // Set Character Page 1
        characterPage = 0;

        for (int i = 0; i < shopCharacterButtons.Length; ++i)
        {
            shopCharacterButtons[i].transform.parent.gameObject.SetActive(true);
        }

        characterArrowButtons[0].gameObject.SetActive(false);
        characterArrowButtons[1].gameObject.SetActive(false);

        // Character Skins
        shopCharacterTexts[0].text = Localization.Instance.GetLocalString("character_booger");
        shopCharacterTexts[1].text = Localization.Instance.GetLocalString("character_apple");
        shopCharacterTexts[2].text = Localization.Instance.GetLocalString("character_watermelon");

        // The arrow's x position picks the slot: -190 for booger, -2 for apple and 186 for
        // watermelon. An unknown name leaves the arrow where it was.
        switch (Global.CHARACTER_NAME)
        {
            case "booger":
                shopCharacterEquippedObject.transform.localPosition = new Vector2(-190, 100);
                break;
            case "apple":
                shopCharacterEquippedObject.transform.localPosition = new Vector2(-2, 100);
                break;
            case "watermelon":
                shopCharacterEquippedObject.transform.localPosition = new Vector2(186, 100);
                break;
            default:
                break;
        }

        // An owned slot hides its price icon on child 0 and centres its text. The equipped
        // character shows "selected" and loses its listeners; other owned characters get a
        // listener that equips them.
        if (Convert.ToBoolean(Global.CHARACTER_BOOGER_BUYING))
        {
            shopCharacterButtons[0].transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(false);
            shopCharacterButtons[0].GetComponentInChildren<Text>().rectTransform.offsetMin = Vector2.zero;
            shopCharacterButtons[0].GetComponentInChildren<Text>().alignment = TextAnchor.MiddleCenter;

            if (Global.CHARACTER_NAME == "booger")
            {
                shopCharacterButtons[0].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_selected");
                shopCharacterButtons[0].onClick.RemoveAllListeners();
            }
            else
            {
                shopCharacterButtons[0].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_swap");
                shopCharacterButtons[0].onClick.AddListener(delegate () {
                    EquipItem("booger");
                });
            }
        }

        if (Convert.ToBoolean(Global.CHARACTER_APPLE_BUYING))
        {
            shopCharacterButtons[1].transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(false);
            shopCharacterButtons[1].GetComponentInChildren<Text>().rectTransform.offsetMin = Vector2.zero;
            shopCharacterButtons[1].GetComponentInChildren<Text>().alignment = TextAnchor.MiddleCenter;

            if (Global.CHARACTER_NAME == "apple")
            {
                shopCharacterButtons[1].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_selected");
                shopCharacterButtons[1].onClick.RemoveAllListeners();
            }
            else
            {
                shopCharacterButtons[1].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_swap");
                shopCharacterButtons[1].onClick.AddListener(delegate () {
                    EquipItem("apple");
                });
            }
        }
        else
        {
            shopCharacterButtons[1].transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(true);
            // Apple costs 200 diamonds, and CoinFormat(200) prints "200". Watermelon's
            // CoinFormat(1000) prints "1k".
            shopCharacterButtons[1].GetComponentInChildren<Text>().text = CoinFormat(200);

            if (Global.DIAMOND >= 200)
            {
                shopCharacterButtons[1].onClick.AddListener(delegate () {
                    ShowConfirm("character_apple");
                });
            }
        }

        if (Convert.ToBoolean(Global.CHARACTER_WATERMELON_BUYING))
        {
            shopCharacterButtons[2].transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(false);
            shopCharacterButtons[2].GetComponentInChildren<Text>().rectTransform.offsetMin = Vector2.zero;
            shopCharacterButtons[2].GetComponentInChildren<Text>().alignment = TextAnchor.MiddleCenter;

            if (Global.CHARACTER_NAME == "watermelon")
            {
                shopCharacterButtons[2].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_selected");
                shopCharacterButtons[2].onClick.RemoveAllListeners();
            }
            else
            {
                shopCharacterButtons[2].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_swap");
                shopCharacterButtons[2].onClick.AddListener(delegate () {
                    EquipItem("watermelon");
                });
            }
        }
        else
        {
            shopCharacterButtons[2].transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(true);
            shopCharacterButtons[2].GetComponentInChildren<Text>().text = CoinFormat(1000);

            if (Global.DIAMOND >= 1000)
            {
                shopCharacterButtons[2].onClick.AddListener(delegate () {
                    ShowConfirm("character_watermelon");
                });
            }
        }

        // Slot 3 belongs to character page 1, so it is hidden while page 0 is showing.
        shopCharacterButtons[3].transform.parent.gameObject.SetActive(false);

        // For unowned characters, affordability sets the price colour. Without enough diamonds the
        // slot turns red and has no listener, so clicking it does nothing.
        if (!Convert.ToBoolean(Global.CHARACTER_APPLE_BUYING))
        {
            if (Global.DIAMOND >= 200)
            {
                shopCharacterButtons[1].GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                shopCharacterButtons[1].GetComponentInChildren<Text>().color = Color.red;
                shopCharacterButtons[1].onClick.RemoveAllListeners();
            }
        }

        if (!Convert.ToBoolean(Global.CHARACTER_WATERMELON_BUYING))
        {
            if (Global.DIAMOND >= 1000)
            {
                shopCharacterButtons[2].GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                shopCharacterButtons[2].GetComponentInChildren<Text>().color = Color.red;
                shopCharacterButtons[2].onClick.RemoveAllListeners();
            }
        }

        // Set Skill Page 1
        skillPage = 0;

        for (int i = 0; i < shopSkillButtons.Length; ++i)
        {
            shopSkillButtons[i].transform.parent.gameObject.SetActive(true);
        }

        skillArrowButtons[0].gameObject.SetActive(false);
        skillArrowButtons[1].gameObject.SetActive(true);

        // Skill ComboZone
        shopSkillTexts[0].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_combozone"), Global.COMBOZONE_LEVEL);
        // Skills cap at level 30, where the label reads MAX and no listener is added. The price
        // array entry then keeps whatever it held before.
        if (Global.COMBOZONE_LEVEL >= 30)
        {
            shopSkillButtons[0].GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            // The price is the base price, plus 1.7 raised to level+1 and truncated, plus 100 per
            // level. It is then floored to a round step that grows with its size. Example with a
            // base of 1000 at level 20: 1000 + 69091 + 2000 = 72091, floored to hundreds gives
            // 72000, which CoinFormat shows as "72k".
            currentSkillPrices[0] = Global.COMMON_COMBOZONE_PRICE + (int)Mathf.Pow(1.7f, Global.COMBOZONE_LEVEL + 1) + (100 * Global.COMBOZONE_LEVEL);

            if (currentSkillPrices[0] >= 100000000)
            {
                currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 1000000) * 1000000);
            }
            else if (currentSkillPrices[0] >= 1000000)
            {
                currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 10000) * 10000);
            }
            else if (currentSkillPrices[0] >= 100000)
            {
                currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 1000) * 1000);
            }
            else if (currentSkillPrices[0] >= 100000)
            {
                currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 1000) * 1000);
            }
            else if (currentSkillPrices[0] >= 1000)
            {
                currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 100) * 100);
            }

            shopSkillButtons[0].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[0]);

            if (Global.COIN >= currentSkillPrices[0])
            {
                shopSkillButtons[0].onClick.AddListener(delegate () {
                    ShowConfirm("skill_combozone");
                });
            }
        }

        // Skill Gravity
        shopSkillTexts[1].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_gravity"), Global.GRAVITYRESISTANCE_LEVEL);
        if (Global.GRAVITYRESISTANCE_LEVEL >= 30)
        {
            shopSkillButtons[1].GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            // Same scheme with a growth factor of 1.5. At level 10 the power term is 1.5^11 ≈ 86,
            // so the price is the base + 86 + 1000 before rounding.
            currentSkillPrices[1] = Global.COMMON_GRAVITYRESISTANCE_PRICE + (int)Mathf.Pow(1.5f, Global.GRAVITYRESISTANCE_LEVEL + 1) + (100 * Global.GRAVITYRESISTANCE_LEVEL);

            if (currentSkillPrices[1] >= 100000000)
            {
                currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 1000000) * 1000000);
            }
            else if (currentSkillPrices[1] >= 1000000)
            {
                currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 10000) * 10000);
            }
            else if (currentSkillPrices[1] >= 100000)
            {
                currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 1000) * 1000);
            }
            else if (currentSkillPrices[1] >= 100000)
            {
                currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 1000) * 1000);
            }
            else if (currentSkillPrices[1] >= 1000)
            {
                currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 100) * 100);
            }

            shopSkillButtons[1].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[1]);

            if (Global.COIN >= currentSkillPrices[1])
            {
                shopSkillButtons[1].onClick.AddListener(delegate () {
                    ShowConfirm("skill_gravity");
                });
            }
        }

        // Skill Magnetic
        shopSkillTexts[2].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_magnetic"), Global.MAGNETICRESISTANCE_LEVEL);
        if (Global.MAGNETICRESISTANCE_LEVEL >= 30)
        {
            shopSkillButtons[2].GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            // Same scheme with a growth factor of 1.6. At level 10 the power term is 1.6^11 ≈ 175,
            // so the price is the base + 175 + 1000 before rounding.
            currentSkillPrices[2] = Global.COMMON_MAGNETICRESISTANCE_PRICE + (int)Mathf.Pow(1.6f, Global.MAGNETICRESISTANCE_LEVEL + 1) + (100 * Global.MAGNETICRESISTANCE_LEVEL);

            if (currentSkillPrices[2] >= 100000000)
            {
                currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 1000000) * 1000000);
            }
            else if (currentSkillPrices[2] >= 1000000)
            {
                currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 10000) * 10000);
            }
            else if (currentSkillPrices[2] >= 100000)
            {
                currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 1000) * 1000);
            }
            else if (currentSkillPrices[2] >= 100000)
            {
                currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 1000) * 1000);
            }
            else if (currentSkillPrices[2] >= 1000)
            {
                currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 100) * 100);
            }

            shopSkillButtons[2].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[2]);

            if (Global.COIN >= currentSkillPrices[2])
            {
                shopSkillButtons[2].onClick.AddListener(delegate () {
                    ShowConfirm("skill_magnetic");
                });
            }
        }

        // Skill FeverTime
        shopSkillTexts[3].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_fevertime"), Global.FEVERTIME_LEVEL);
        if (Global.FEVERTIME_LEVEL >= 30)
        {
            shopSkillButtons[3].GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            // Fever time grows linearly: the base plus 100 for each level after the current one.
            // At level 4 that is the base + 500, with no rounding step.
            currentSkillPrices[3] = Global.COMMON_FEVERTIME_PRICE + (100 * (Global.FEVERTIME_LEVEL + 1));

            shopSkillButtons[3].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[3]);

            if (Global.COIN >= currentSkillPrices[3])
            {
                shopSkillButtons[3].onClick.AddListener(delegate () {
                    ShowConfirm("skill_fevertime");
                });
            }
        }

        // Skill FirstFever
        shopSkillTexts[4].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_firstfever"), Global.FIRSTFEVER_LEVEL);
        if (Global.FIRSTFEVER_LEVEL >= 30)
        {
            shopSkillButtons[4].GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            // Same linear rule as fever time: at level 0 the first upgrade costs the base + 100.
            currentSkillPrices[4] = Global.COMMON_FIRSTFEVER_PRICE + (100 * (Global.FIRSTFEVER_LEVEL + 1));

            shopSkillButtons[4].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[4]);

            if (Global.COIN >= currentSkillPrices[4])
            {
                shopSkillButtons[4].onClick.AddListener(delegate () {
                    ShowConfirm("skill_firstfever");
                });
            }
        }

        // Runs after all five prices are set. An unaffordable skill turns red and loses the
        // listener added above, so only affordable skills open the confirm dialog.
        for (int i = 0; i < shopSkillButtons.Length; ++i)
        {
            if (Global.COIN >= currentSkillPrices[i])
            {
                shopSkillButtons[i].GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                shopSkillButtons[i].GetComponentInChildren<Text>().color = Color.red;
                shopSkillButtons[i].onClick.RemoveAllListeners();
            }
        }

        // Skill slots 3 and 4 make up page 1, so they are hidden while page 0 is showing.
        shopSkillButtons[3].transform.parent.gameObject.SetActive(false);
        shopSkillButtons[4].transform.parent.gameObject.SetActive(false);

        // Set Diamond Page 1
        diamondPage = 0;

        for (int i = 0; i < shopDiamondButtons.Length; ++i)
        {
            shopDiamondButtons[i].transform.parent.gameObject.SetActive(true);
        }

        diamondArrowButtons[0].gameObject.SetActive(false);
        diamondArrowButtons[1].gameObject.SetActive(true);

        // Uses nowTime as last stored, from Start or from the latest Update while the shop was
        // open. Update recomputes it on the next frame anyway.
        remainingTime = new TimeSpan(finishTime.Ticks - nowTime.Ticks);

        if (remainingTime.Ticks <= 0)
        {
            shopDiamondButtons[0].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("diamond_ad");
            shopDiamondButtons[0].onClick.AddListener(delegate ()
            {
                unityAdsHelper.ShowRewardedAd("Shop");
            });
        }
        else
        {
            // While the countdown is running, the ad slot has no listener; Update keeps its label
            // showing the time left.
            shopDiamondButtons[0].onClick.RemoveAllListeners();
        }

        // The exchange needs at least 10 diamonds; with fewer it turns red and does nothing when
        // clicked.
        if (Global.DIAMOND >= 10)
        {
            shopDiamondButtons[5].GetComponentInChildren<Text>().color = Color.white;
            shopDiamondButtons[5].onClick.AddListener(delegate () {
                ShowConfirm("diamond_tocoin");
            });
        }
        else
        {
            shopDiamondButtons[5].GetComponentInChildren<Text>().color = Color.red;
            shopDiamondButtons[5].onClick.RemoveAllListeners();
        }

        // Page 0 of the diamond section shows slots 0–2, so slots 3–5 are hidden until the right
        // arrow is pressed.
        shopDiamondButtons[3].transform.parent.gameObject.SetActive(false);
        shopDiamondButtons[4].transform.parent.gameObject.SetActive(false);
        shopDiamondButtons[5].transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only on page 1. It shows slots 0–2 again, reveals arrow[1] (right), moves to page 0 and
    /// hides arrow[0] (left), so the arrow pointing off the edge is never visible.
    /// </summary>
    void CharacterLeftArrow()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        if (characterPage == 1)
        {
            shopCharacterButtons[0].transform.parent.gameObject.SetActive(true);
            shopCharacterButtons[1].transform.parent.gameObject.SetActive(true);
            shopCharacterButtons[2].transform.parent.gameObject.SetActive(true);
            shopCharacterButtons[3].transform.parent.gameObject.SetActive(false);

            characterArrowButtons[characterPage].gameObject.SetActive(true);
            characterPage = 0;
            characterArrowButtons[characterPage].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only on page 0. It shows arrow[0] (left) before switching to page 1, then hides
    /// arrow[1] (right). Indexing the arrows by page works because page numbers and arrow indices
    /// are both 0 and 1.
    /// </summary>
    void CharacterRightArrow()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        if (characterPage == 0)
        {
            shopCharacterButtons[0].transform.parent.gameObject.SetActive(false);
            shopCharacterButtons[1].transform.parent.gameObject.SetActive(false);
            shopCharacterButtons[2].transform.parent.gameObject.SetActive(false);
            shopCharacterButtons[3].transform.parent.gameObject.SetActive(true);

            characterArrowButtons[characterPage].gameObject.SetActive(true);
            characterPage = 1;
            characterArrowButtons[characterPage].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the skill section to page 0: slots 0–2 visible and 3–4 hidden, with only the right
    /// arrow showing.
    /// </summary>
    void SkillLeftArrow()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        if (skillPage == 1)
        {
            shopSkillButtons[0].transform.parent.gameObject.SetActive(true);
            shopSkillButtons[1].transform.parent.gameObject.SetActive(true);
            shopSkillButtons[2].transform.parent.gameObject.SetActive(true);
            shopSkillButtons[3].transform.parent.gameObject.SetActive(false);
            shopSkillButtons[4].transform.parent.gameObject.SetActive(false);

            skillArrowButtons[skillPage].gameObject.SetActive(true);
            skillPage = 0;
            skillArrowButtons[skillPage].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the skill section to page 1: slots 3–4 visible and 0–2 hidden, with only the left
    /// arrow showing.
    /// </summary>
    void SkillRightArrow()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        if (skillPage == 0)
        {
            shopSkillButtons[0].transform.parent.gameObject.SetActive(false);
            shopSkillButtons[1].transform.parent.gameObject.SetActive(false);
            shopSkillButtons[2].transform.parent.gameObject.SetActive(false);
            shopSkillButtons[3].transform.parent.gameObject.SetActive(true);
            shopSkillButtons[4].transform.parent.gameObject.SetActive(true);

            skillArrowButtons[skillPage].gameObject.SetActive(true);
            skillPage = 1;
            skillArrowButtons[skillPage].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the diamond section to page 0, showing the ad slot and the first two product slots.
    /// </summary>
    void DiamondLeftArrow()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        if (diamondPage == 1)
        {
            shopDiamondButtons[0].transform.parent.gameObject.SetActive(true);
            shopDiamondButtons[1].transform.parent.gameObject.SetActive(true);
            shopDiamondButtons[2].transform.parent.gameObject.SetActive(true);
            shopDiamondButtons[3].transform.parent.gameObject.SetActive(false);
            shopDiamondButtons[4].transform.parent.gameObject.SetActive(false);
            shopDiamondButtons[5].transform.parent.gameObject.SetActive(false);

            diamondArrowButtons[diamondPage].gameObject.SetActive(true);
            diamondPage = 0;
            diamondArrowButtons[diamondPage].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the diamond section to page 1, showing the last two product slots and the exchange
    /// slot.
    /// </summary>
    void DiamondRightArrow()
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        if (diamondPage == 0)
        {
            shopDiamondButtons[0].transform.parent.gameObject.SetActive(false);
            shopDiamondButtons[1].transform.parent.gameObject.SetActive(false);
            shopDiamondButtons[2].transform.parent.gameObject.SetActive(false);
            shopDiamondButtons[3].transform.parent.gameObject.SetActive(true);
            shopDiamondButtons[4].transform.parent.gameObject.SetActive(true);
            shopDiamondButtons[5].transform.parent.gameObject.SetActive(true);

            diamondArrowButtons[diamondPage].gameObject.SetActive(true);
            diamondPage = 1;
            diamondArrowButtons[diamondPage].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shortens large prices by magnitude. 150000000 gives "150M", 2345678 gives "2.35M", 250400
    /// gives "250k", 4560 gives "4.56k", and anything under 1000, such as 950, prints grouped in
    /// full. The M and k are literal suffixes in these format strings.
    /// </summary>
    private string CoinFormat(int value)
    {
        if (value >= 100000000)
        {
            return (value / 1000000D).ToString("0.#M");
        }
        else if(value >= 1000000)
        {
            return (value / 1000000D).ToString("0.##M");
        }
        else if(value >= 100000)
        {
            return (value / 1000D).ToString("0k");
        }
        else if(value >= 100000)
        {
            return (value / 1000D).ToString("0.#k");
        }
        else if(value >= 1000)
        {
            return (value / 1000D).ToString("0.##k");
        }

        return value.ToString("#,0");
    }

    /// <summary>
    /// Turns the currently equipped slot, indexed by the old Global.CHARACTER_EQUIPPED, into a
    /// "swap" button that re-equips the previous name, then marks the new slot "selected". Example:
    /// with apple (1) equipped, equipping watermelon gives slot 1 a listener for EquipItem("apple")
    /// and moves the arrow to x 186. The equipped index becomes 2. An unknown name changes nothing
    /// in Global.
    /// </summary>
    private void EquipItem(string name)
    {
        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        string previousCharacterName = Global.CHARACTER_NAME;

        shopCharacterButtons[Global.CHARACTER_EQUIPPED].transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(false);
        shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().rectTransform.offsetMin = Vector2.zero;
        shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().alignment = TextAnchor.MiddleCenter;
        shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_swap");
        shopCharacterButtons[Global.CHARACTER_EQUIPPED].onClick.RemoveAllListeners();
        shopCharacterButtons[Global.CHARACTER_EQUIPPED].onClick.AddListener(delegate () {
            EquipItem(previousCharacterName);
        });

        switch (name)
        {
            case "booger":
                shopCharacterEquippedObject.transform.localPosition = new Vector2(-190, 100);

                Global.CHARACTER_NAME = "booger";
                Global.CHARACTER_EQUIPPED = 0;

                shopCharacterButtons[Global.CHARACTER_EQUIPPED].transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(false);
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().rectTransform.offsetMin = Vector2.zero;
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().alignment = TextAnchor.MiddleCenter;
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_selected");
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].onClick.RemoveAllListeners();
                break;

            case "apple":
                shopCharacterEquippedObject.transform.localPosition = new Vector2(-2, 100);

                Global.CHARACTER_NAME = "apple";
                Global.CHARACTER_EQUIPPED = 1;

                shopCharacterButtons[Global.CHARACTER_EQUIPPED].transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(false);
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().rectTransform.offsetMin = Vector2.zero;
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().alignment = TextAnchor.MiddleCenter;
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_selected");
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].onClick.RemoveAllListeners();
                break;

            case "watermelon":
                shopCharacterEquippedObject.transform.localPosition = new Vector2(186, 100);

                Global.CHARACTER_NAME = "watermelon";
                Global.CHARACTER_EQUIPPED = 2;

                shopCharacterButtons[Global.CHARACTER_EQUIPPED].transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(false);
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().rectTransform.offsetMin = Vector2.zero;
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().alignment = TextAnchor.MiddleCenter;
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("character_selected");
                shopCharacterButtons[Global.CHARACTER_EQUIPPED].onClick.RemoveAllListeners();
                break;

            default:
                break;
        }

        // The new equipment is saved right away through gpgsActivation.SaveData, including when a
        // purchase calls this method.
        gpgsActivation.SaveData();
    }

    /// <summary>
    /// The name arrives either as a fixed item name or as a button's GameObject name; removing
    /// "Btn_" maps, for example, "Btn_DiamondToCoin" to the DiamondToCoin case. Every path,
    /// including an unknown name, rechecks affordability across the shop, saves, and keeps isBuying
    /// set for 0.3 s.
    /// </summary>
    private void BuyItem(string skillName, int price)
    {
        if (isBuying)
        {
            return;
        }

        if (Convert.ToBoolean(effectOnOff))
        {
            buttonSfxSource.Play();
        }

        isBuying = true;

        skillName = skillName.Replace("Btn_", string.Empty);

        switch (skillName)
        {
            case "apple":
                // Buy Character To Apple
                Global.DIAMOND -= price;
                shopDiamondText.text = string.Format("{0:#,###0}", Global.DIAMOND);

                // Marking the character as bought before EquipItem lets the affordability check
                // below skip this slot, so EquipItem's "selected" state isn't overwritten with a
                // price colour.
                Global.CHARACTER_APPLE_BUYING = 1;

                Global.CHARACTER_TOTAL_COUNT++;
                // The character count goes up before it is reported, so the achievement call
                // receives the new total.
                gpgsActivation.UnlockAchievement("character", Global.CHARACTER_TOTAL_COUNT);

                EquipItem("apple");
                break;
            case "watermelon":
                // Buy Character To Watermelon
                Global.DIAMOND -= price;
                shopDiamondText.text = string.Format("{0:#,###0}", Global.DIAMOND);

                Global.CHARACTER_WATERMELON_BUYING = 1;

                Global.CHARACTER_TOTAL_COUNT++;
                gpgsActivation.UnlockAchievement("character", Global.CHARACTER_TOTAL_COUNT);

                EquipItem("watermelon");
                break;

            case "ComboZone":
                // Buy ComboZone
                Global.COIN -= price;
                shopCoinText.text = string.Format("{0:#,###0}", Global.COIN);

                Global.COMBOZONE_LEVEL++;
                shopSkillTexts[0].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_combozone"), Global.COMBOZONE_LEVEL);
                // Listeners are cleared and the level is raised first. The next price is then
                // computed exactly as in ShowShop, and the confirm listener comes back only if
                // that price is affordable.
                shopSkillButtons[0].onClick.RemoveAllListeners();

                if (Global.COMBOZONE_LEVEL >= 30)
                {
                    shopSkillButtons[0].GetComponentInChildren<Text>().text = "MAX";
                }
                else
                {
                    currentSkillPrices[0] = Global.COMMON_COMBOZONE_PRICE + (int)Mathf.Pow(1.7f, Global.COMBOZONE_LEVEL + 1) + (100 * Global.COMBOZONE_LEVEL);
                    if (currentSkillPrices[0] >= 100000000)
                    {
                        currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 1000000) * 1000000);
                    }
                    else if (currentSkillPrices[0] >= 1000000)
                    {
                        currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 10000) * 10000);
                    }
                    else if (currentSkillPrices[0] >= 100000)
                    {
                        currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 1000) * 1000);
                    }
                    else if (currentSkillPrices[0] >= 100000)
                    {
                        currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 1000) * 1000);
                    }
                    else if (currentSkillPrices[0] >= 1000)
                    {
                        currentSkillPrices[0] = (int)(Mathf.Floor((float)currentSkillPrices[0] / 100) * 100);
                    }

                    shopSkillButtons[0].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[0]);

                    if (Global.COIN >= currentSkillPrices[0])
                    {
                        shopSkillButtons[0].onClick.AddListener(delegate () {
                            ShowConfirm("skill_combozone");
                        });
                    }
                }
                break;

            case "GravityResistance":
                // Buy GravityResistance
                Global.COIN -= price;
                shopCoinText.text = string.Format("{0:#,###0}", Global.COIN);

                Global.GRAVITYRESISTANCE_LEVEL++;
                shopSkillTexts[1].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_gravity"), Global.GRAVITYRESISTANCE_LEVEL);
                shopSkillButtons[1].onClick.RemoveAllListeners();

                if (Global.GRAVITYRESISTANCE_LEVEL >= 30)
                {
                    shopSkillButtons[1].GetComponentInChildren<Text>().text = "MAX";
                }
                else
                {
                    currentSkillPrices[1] = Global.COMMON_GRAVITYRESISTANCE_PRICE + (int)Mathf.Pow(1.5f, Global.GRAVITYRESISTANCE_LEVEL + 1) + (100 * Global.GRAVITYRESISTANCE_LEVEL);
                    if (currentSkillPrices[1] >= 100000000)
                    {
                        currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 1000000) * 1000000);
                    }
                    else if (currentSkillPrices[1] >= 1000000)
                    {
                        currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 10000) * 10000);
                    }
                    else if (currentSkillPrices[1] >= 100000)
                    {
                        currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 1000) * 1000);
                    }
                    else if (currentSkillPrices[1] >= 100000)
                    {
                        currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 1000) * 1000);
                    }
                    else if (currentSkillPrices[1] >= 1000)
                    {
                        currentSkillPrices[1] = (int)(Mathf.Floor((float)currentSkillPrices[1] / 100) * 100);
                    }

                    shopSkillButtons[1].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[1]);

                    if (Global.COIN >= currentSkillPrices[1])
                    {
                        shopSkillButtons[1].onClick.AddListener(delegate () {
                            ShowConfirm("skill_gravity");
                        });
                    }
                }
                break;

            case "MagneticResistance":
                // Buy MagneticResistance
                Global.COIN -= price;
                shopCoinText.text = string.Format("{0:#,###0}", Global.COIN);

                Global.MAGNETICRESISTANCE_LEVEL++;
                shopSkillTexts[2].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_magnetic"), Global.MAGNETICRESISTANCE_LEVEL);
                shopSkillButtons[2].onClick.RemoveAllListeners();

                if (Global.MAGNETICRESISTANCE_LEVEL >= 30)
                {
                    shopSkillButtons[2].GetComponentInChildren<Text>().text = "MAX";
                }
                else
                {
                    currentSkillPrices[2] = Global.COMMON_MAGNETICRESISTANCE_PRICE + (int)Mathf.Pow(1.6f, Global.MAGNETICRESISTANCE_LEVEL + 1) + (100 * Global.MAGNETICRESISTANCE_LEVEL);
                    if (currentSkillPrices[2] >= 100000000)
                    {
                        currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 1000000) * 1000000);
                    }
                    else if (currentSkillPrices[2] >= 1000000)
                    {
                        currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 10000) * 10000);
                    }
                    else if (currentSkillPrices[2] >= 100000)
                    {
                        currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 1000) * 1000);
                    }
                    else if (currentSkillPrices[2] >= 100000)
                    {
                        currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 1000) * 1000);
                    }
                    else if (currentSkillPrices[2] >= 1000)
                    {
                        currentSkillPrices[2] = (int)(Mathf.Floor((float)currentSkillPrices[2] / 100) * 100);
                    }

                    shopSkillButtons[2].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[2]);

                    if (Global.COIN >= currentSkillPrices[2])
                    {
                        shopSkillButtons[2].onClick.AddListener(delegate () {
                            ShowConfirm("skill_magnetic");
                        });
                    }
                }
                break;

            case "FeverTime":
                // Buy FeverTime
                Global.COIN -= price;
                shopCoinText.text = string.Format("{0:#,###0}", Global.COIN);

                Global.FEVERTIME_LEVEL++;
                shopSkillTexts[3].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_fevertime"), Global.FEVERTIME_LEVEL);
                shopSkillButtons[3].onClick.RemoveAllListeners();

                if (Global.FEVERTIME_LEVEL >= 30)
                {
                    shopSkillButtons[3].GetComponentInChildren<Text>().text = "MAX";
                }
                else
                {
                    currentSkillPrices[3] = Global.COMMON_FEVERTIME_PRICE + (100 * (Global.FEVERTIME_LEVEL + 1));

                    shopSkillButtons[3].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[3]);

                    if (Global.COIN >= currentSkillPrices[3])
                    {
                        shopSkillButtons[3].onClick.AddListener(delegate () {
                            ShowConfirm("skill_fevertime");
                        });
                    }
                }
                break;

            case "FirstFever":
                // Buy FirstFever
                Global.COIN -= price;
                shopCoinText.text = string.Format("{0:#,###0}", Global.COIN);

                Global.FIRSTFEVER_LEVEL++;
                shopSkillTexts[4].text = string.Format("{0} Lv.{1}", Localization.Instance.GetLocalString("skill_firstfever"), Global.FIRSTFEVER_LEVEL);
                shopSkillButtons[4].onClick.RemoveAllListeners();

                if (Global.FIRSTFEVER_LEVEL >= 30)
                {
                    shopSkillButtons[4].GetComponentInChildren<Text>().text = "MAX";
                }
                else
                {
                    currentSkillPrices[4] = Global.COMMON_FIRSTFEVER_PRICE + (100 * (Global.FIRSTFEVER_LEVEL + 1));

                    shopSkillButtons[4].GetComponentInChildren<Text>().text = CoinFormat(currentSkillPrices[4]);

                    if (Global.COIN >= currentSkillPrices[4])
                    {
                        shopSkillButtons[4].onClick.AddListener(delegate () {
                            ShowConfirm("skill_firstfever");
                        });
                    }
                }
                break;

            case "DiamondToCoin":
                // Buy Diamon to Coin
                Global.DIAMOND -= price;
                // Each diamond buys 100 coins, so the 10-diamond exchange adds 1000 coins. The
                // listener is rebuilt only while at least 10 diamonds remain.
                Global.COIN += price * 100;

                shopCoinText.text = string.Format("{0:#,###0}", Global.COIN);
                shopDiamondText.text = string.Format("{0:#,###0}", Global.DIAMOND);

                shopDiamondButtons[5].onClick.RemoveAllListeners();
                if (Global.DIAMOND >= 10)
                {
                    shopDiamondButtons[5].onClick.AddListener(delegate () {
                        ShowConfirm("diamond_tocoin");
                    });
                }
                break;

            default:
                break;
        }


        // A purchase can change either balance, so every unowned character's price colour and
        // listener is rechecked against the new diamond total.
        if (!Convert.ToBoolean(Global.CHARACTER_APPLE_BUYING))
        {
            if (Global.DIAMOND >= 200)
            {
                shopCharacterButtons[1].GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                shopCharacterButtons[1].GetComponentInChildren<Text>().color = Color.red;
                shopCharacterButtons[1].onClick.RemoveAllListeners();
            }
        }

        if (!Convert.ToBoolean(Global.CHARACTER_WATERMELON_BUYING))
        {
            if (Global.DIAMOND >= 1000)
            {
                shopCharacterButtons[2].GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                shopCharacterButtons[2].GetComponentInChildren<Text>().color = Color.red;
                shopCharacterButtons[2].onClick.RemoveAllListeners();
            }
        }

        // Passing true lets GetComponentInChildren find texts on inactive objects. Skill slots 3–4
        // or exchange slot 5 may sit on a hidden page, and their colours still have to be updated.
        for (int i = 0; i < shopSkillButtons.Length; ++i)
        {
            if (Global.COIN >= currentSkillPrices[i])
            {
                shopSkillButtons[i].GetComponentInChildren<Text>(true).color = Color.white;
            }
            else
            {
                shopSkillButtons[i].GetComponentInChildren<Text>(true).color = Color.red;
                shopSkillButtons[i].onClick.RemoveAllListeners();
            }
        }

        if (Global.DIAMOND >= 10)
        {
            shopDiamondButtons[5].GetComponentInChildren<Text>(true).color = Color.white;
        }
        else
        {
            shopDiamondButtons[5].GetComponentInChildren<Text>(true).color = Color.red;
            shopDiamondButtons[5].onClick.RemoveAllListeners();
        }

        // Saving runs once after every purchase path, on top of the save EquipItem makes for
        // characters.
        gpgsActivation.SaveData();

        StartCoroutine(WaitBuyAgain());
    }
}

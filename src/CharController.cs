/*
 * Drives the player character of a vertical jumping game. Update turns a tap or click into the
 * static isTouching flag, and FixedUpdate consumes it to run the timed launch, a normal or combo
 * jump, the fever boost or the continue sequence. Trigger callbacks step comboLevel up through
 * Good, Great and Excellent and back down, and set the horizontal direction from side objects; the
 * level at tap time decides which jump runs. Each physics step adds vertical speed to a distance
 * counter which, on crossing per-stage thresholds, asks the coin, item and sub-background
 * controllers to spawn. A collision with the magnetic area ends the run, computes the score and
 * fills the result screen, leaderboards and analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Spine.Unity;
using System;
using System.Collections.Generic;

/// <summary>
/// Reads SpineManager, SkeletonAnimation, Animator, Rigidbody2D and AudioSource from its own
/// GameObject, and several scene objects by name in Start.
/// </summary>
public class CharController : MonoBehaviour
{
    //--------Play
    public static int moveDirection;
    /// <summary>
    /// True until the first launch step; FixedUpdate advances the meter display and spawns pickups
    /// only while it is false.
    /// </summary>
    public static bool grounded;
    /// <summary>
    /// Highest totalDistance reached this run; truncated to int for the score and leaderboards.
    /// </summary>
    public static float maxMeter;
    public static int maxComboCount;
    public static int maxFeverCount;
    float comboAccelerate;
    /// <summary>
    /// Player polarity, 1 or 2 (1 shows the red skin, 2 the blue), compared against
    /// MagneticArea.leftValue and rightValue in Magnetism.
    /// </summary>
    int playerMagnetic;
    /// <summary>
    /// Horizontal drift added to velocity.x every physics step while magnetism is on; it
    /// accumulates, so it is reset to zero on each tap, polarity item, fever step and continue.
    /// </summary>
    float magneticAccelerate;
    float stayCenterTime;
    SpineManager spineManager;
    SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// Vertical speed of the next normal or combo jump: starts at 30, drops by 5 per normal jump,
    /// rises by 1 to 3 per combo jump, and returns to 30 after fever or continue.
    /// </summary>
    int count;
    int comboCount;
    int noneComboCount;
    float totalDistance;
    public static bool isFever;
    bool isFeverJump;
    /// <summary>
    /// Seconds into the current fever; zero marks a fever that has not begun, which is when
    /// feverCount is incremented.
    /// </summary>
    float feverTime;
    int feverCount;
    int touchCount;
    /// <summary>
    /// Set by Update on a fresh tap and consumed by FixedUpdate; during the launch it stays true
    /// until the sequence finishes, so StartJumping runs every step.
    /// </summary>
    public static bool isTouching;
    /// <summary>
    /// Seconds elapsed in the launch or continue sequence, shared by StartJumping and
    /// ContinueJumping and reset to 0 when either completes.
    /// </summary>
    float startTime;
    /// <summary>
    /// False until the launch sequence ends; taps before then drive StartJumping instead of a jump.
    /// </summary>
    public static bool isStarting;
    string[] comboTextArray;
    /// <summary>
    /// One of Common, Good, Great or Excellent, moved one step at a time by the trigger callbacks;
    /// a tap while it is not Common becomes a combo jump.
    /// </summary>
    string comboLevel;
    /// <summary>
    /// Enables Magnetism each physics step; off from a combo jump until the player leaves the Good
    /// zone, and during fever.
    /// </summary>
    bool isMagnetism;
    GPGSActivation gpgsActivation;
    //Stage
    public static bool isStageChangging;
    public static int stage;
    //Background
    public static bool isSubBackgroundChangging;
    //CoinControl
    CoinControl coinControl;
    /// <summary>
    /// Next distance at which a coin spawns; it advances by the stage's spacing each time it is
    /// passed. Diamonds and items follow the same pattern.
    /// </summary>
    float coinEnableValue;
    float[] coinPerStage;
    float diamondEnableValue;
    float[] diamondPerStage;
    //ItemControl
    float itemEnableValue;
    float[] itemPerStage;
    //SubBGControl
    SubBGControl subBGControl;
    float subBGEnableValue;
    ItemControl itemControl;
    //Character Stat
    float gravityCharacterStat;
    float[] magneticCharacterStats;
    float[] comboZoneCharacterStats;
    //CharGroup
    public static float[] gravityPerStage;
    float[] magneticPerStage;
    public static float[] comboZoneScalePerStage;
    public static float[] comboZonePositionPerStage;
    //Background Pattern
    public static GameObject leftComboZoneObject;
    public static GameObject rightComboZoneObject;
    public static int currentCoin;
    public static int currentDiamond;
    public static bool isPlayOnce;
    int goodCount;
    int greatCount;
    int excellentCount;
    int score;
    GameObject mark;
    GameObject smokeParticleObject;
    GameObject smokeTrailParticleObject;
    float jumpPositionY;
    public static bool isContinue;
    /// <summary>
    /// Step of the continue sequence, set through ContinueAnimation: 0 scale down, 1 reposition and
    /// scale up, 2 relaunch. It becomes 3 after the relaunch, which matches no case and hides the
    /// continue button on the next death, so a run allows one continue.
    /// </summary>
    int continueAnimationState;
    ScenesManager scenesManager;
    UnityAdsHelper unityAdsHelper;
    /// <summary>
    /// True after a combo jump until the player exits the Good zone; Update ignores new taps
    /// meanwhile.
    /// </summary>
    bool isComboTouching;
    MagneticArea magneticArea;
    AdMobManager adMobManager;
    //--------SFX
    AudioClip[] sfxClips;
    /// <summary>
    /// Flags for Ready, Go, Booster and Fever, in that order. Those sounds are triggered from code
    /// that runs every physics step, and the flags make each play once per sequence.
    /// </summary>
    bool[] isSfxPlayings;

    /// <summary>
    /// Diamonds charged to continue, by stage: free on stage 1, 20 on stage 4, 50 on stages 6 and
    /// 7.
    /// </summary>
    int[] continueDiamondPerStage;

    void Awake()
    {
        // Cleared here and set at the end of Start, so it is true only after this instance has
        // finished its setup; being static, it would otherwise keep its value from an earlier
        // scene.
        isPlayOnce = false;
    }

    void Start()
    {
        spineManager = this.GetComponent<SpineManager>();
        skeletonAnimation = this.GetComponent<SkeletonAnimation>();

        moveDirection = 0;
        grounded = true;
        maxMeter = 0f;
        maxComboCount = 0;
        maxFeverCount = 0;
        comboAccelerate = 0f;
        PlayerMagneticSetting(); //콤보존 플레이어 자력 변수 초기화
        magneticAccelerate = 0f; //마그네틱 적용 플레이어 가속도 변수 초기화
        stayCenterTime = 0f; //플레이어 정중앙에 위치했을때 체크되는 변수 초기화
        count = 30; //초기 재점프힘 30 세팅
        comboCount = 0;
        noneComboCount = 0;
        totalDistance = 0f; //이동거리 초기화
        //fever
        isFever = false;
        isFeverJump = false;
        feverTime = 0f;
        feverCount = 0;
        //touch
        touchCount = 0;
        isTouching = false;
        //ready Sign
        startTime = 0f;
        isStarting = false;
        comboTextArray = new string[2];
        //magnetic change
        comboLevel = "Common";
        isMagnetism = false;
        gpgsActivation = GameObject.Find("GPGSActivation").GetComponent<GPGSActivation>();
        //stage
        isStageChangging = false;
        stage = 1;
        //Background
        isSubBackgroundChangging = false;
        coinControl = GameObject.Find("CoinControl").GetComponent<CoinControl>();
        // Spawn spacing in distance units, indexed by stage - 1; seven entries, so stage must stay
        // within 1..7. On stage 1 a coin appears each time totalDistance passes 10, 20, 30 and so
        // on.
        coinPerStage = new float[7] { 10f, 8.33f, 6.82f, 5.77f, 5f, 4.41f, 4.41f };
        coinEnableValue = coinPerStage[stage - 1];
        diamondPerStage = new float[7] { 100f, 75f, 50f, 37.5f, 30f, 25f, 25f };
        diamondEnableValue = diamondPerStage[stage - 1];
        itemControl = GameObject.Find("ItemControl").GetComponent<ItemControl>();
        itemPerStage = new float[7] { 250f, 200f, 150f, 100f, 90f, 80f, 80f };
        itemEnableValue = itemPerStage[stage - 1];
        subBGControl = GameObject.Find("SubBGControl").GetComponent<SubBGControl>();
        // Starts at 0, so the first airborne step with positive distance spawns a sub background,
        // then one follows every 30 units.
        subBGEnableValue = 0f;
        //GameOver
        LocalManager.isGameOver = false;
        LocalManager.isPause = false;
        //gravity
        gravityCharacterStat = 0.5f * Global.CHARACTER_EQUIPPED;
        // Downward gravity per stage, weakened by 0.2 per gravity-resistance level; stage 1 with
        // level 10 and character 2 gives -45 + 2 + 1 = -42.
        gravityPerStage = new float[7] { -45f + Global.GRAVITYRESISTANCE_LEVEL * 0.2f + gravityCharacterStat, -48f + Global.GRAVITYRESISTANCE_LEVEL * 0.2f + gravityCharacterStat, -55f + Global.GRAVITYRESISTANCE_LEVEL * 0.2f + gravityCharacterStat, -58f + Global.GRAVITYRESISTANCE_LEVEL * 0.2f + gravityCharacterStat, -65f + Global.GRAVITYRESISTANCE_LEVEL * 0.2f + gravityCharacterStat, -72f + Global.GRAVITYRESISTANCE_LEVEL * 0.2f + gravityCharacterStat, -72f + Global.GRAVITYRESISTANCE_LEVEL * 0.2f + gravityCharacterStat };
        // Only the stage 1 value is applied here; Physics2D.gravity is global and affects every 2D
        // body in the scene.
        Physics2D.gravity = new Vector2(0, gravityPerStage[stage - 1]);
        //magnetic
        magneticCharacterStats = new float[13] { 0f, 0.0001f, 0.0003f, 0.0007f, 0.0009f, 0.001f, 0.0012f, 0.0015f, 0.0018f, 0.002f, 0.0022f, 0.0023f, 0.0025f };
        // Per-step magnetic pull per stage, reduced by resistance level and character; stage 1
        // with level 10 and character 0 gives 0.010 - 0.00105 = 0.00895.
        magneticPerStage = new float[7] { 0.010f - Global.MAGNETICRESISTANCE_LEVEL * 0.000105f - magneticCharacterStats[Global.CHARACTER_EQUIPPED], 0.0115f - Global.MAGNETICRESISTANCE_LEVEL * 0.000105f - magneticCharacterStats[Global.CHARACTER_EQUIPPED], 0.014f - Global.MAGNETICRESISTANCE_LEVEL * 0.000105f - magneticCharacterStats[Global.CHARACTER_EQUIPPED], 0.0155f - Global.MAGNETICRESISTANCE_LEVEL * 0.000105f - magneticCharacterStats[Global.CHARACTER_EQUIPPED], 0.018f - Global.MAGNETICRESISTANCE_LEVEL * 0.000105f - magneticCharacterStats[Global.CHARACTER_EQUIPPED], 0.0205f - Global.MAGNETICRESISTANCE_LEVEL * 0.000105f - magneticCharacterStats[Global.CHARACTER_EQUIPPED], 0.0205f - Global.MAGNETICRESISTANCE_LEVEL * 0.000105f - magneticCharacterStats[Global.CHARACTER_EQUIPPED] };
        //combo zone
        comboZoneCharacterStats = new float[13] { 0f, 0.025f, 0.055f, 0.070f, 0.080f, 0.085f, 0.090f, 0.100f, 0.115f, 0.120f, 0.125f, 0.140f, 0.150f };
        // Combo-zone width per stage, shrinking as the stage rises and widened by upgrade level
        // and character; stage 5 with no upgrades gives 0.524.
        comboZoneScalePerStage = new float[7] { 1f + Global.COMBOZONE_LEVEL * 0.005f + comboZoneCharacterStats[Global.CHARACTER_EQUIPPED], 0.905f + Global.COMBOZONE_LEVEL * 0.005f + comboZoneCharacterStats[Global.CHARACTER_EQUIPPED], 0.7620f + Global.COMBOZONE_LEVEL * 0.005f + comboZoneCharacterStats[Global.CHARACTER_EQUIPPED], 0.667f + Global.COMBOZONE_LEVEL * 0.005f + comboZoneCharacterStats[Global.CHARACTER_EQUIPPED], 0.5240f + Global.COMBOZONE_LEVEL * 0.005f + comboZoneCharacterStats[Global.CHARACTER_EQUIPPED], 0.381f + Global.COMBOZONE_LEVEL * 0.005f + comboZoneCharacterStats[Global.CHARACTER_EQUIPPED], 0.381f + Global.COMBOZONE_LEVEL * 0.005f + comboZoneCharacterStats[Global.CHARACTER_EQUIPPED] };
        comboZonePositionPerStage = new float[comboZoneScalePerStage.Length]; //콤보존 위치 초기화
        for (int i = 0; i < comboZonePositionPerStage.Length; i++)
        {
            // The offset grows as the zone shrinks: scale 0.524 gives (1 - 0.524) * 3.3 ≈ 1.57,
            // applied as -1.57 on the left and +1.57 on the right; scale 1 gives 0.
            comboZonePositionPerStage[i] = (1f - comboZoneScalePerStage[i]) * 3.3f;
        }
        leftComboZoneObject = GameObject.Find("ComboArea_Left");
        rightComboZoneObject = GameObject.Find("ComboArea_Right");
        leftComboZoneObject.transform.localPosition = new Vector2(-1f * comboZonePositionPerStage[stage - 1], 0f);
        leftComboZoneObject.transform.localScale = new Vector3(comboZoneScalePerStage[stage - 1], 1f, 1f);
        rightComboZoneObject.transform.localPosition = new Vector2(1f * comboZonePositionPerStage[stage - 1], 0f);
        rightComboZoneObject.transform.localScale = new Vector3(comboZoneScalePerStage[stage - 1], 1f, 1f);
        currentCoin = 0;
        currentDiamond = 0;
        isPlayOnce = true;
        //Result
        goodCount = 0;
        greatCount = 0;
        excellentCount = 0;
        score = 0;
        mark = GameObject.Find("Mark");
        // Disabled only after being found, since GameObject.Find does not locate inactive objects;
        // these must be active in the scene when Start runs.
        mark.SetActive(false);
        smokeParticleObject = GameObject.Find("SmokeParticle");
        smokeParticleObject.SetActive(false);
        smokeTrailParticleObject = GameObject.Find("SmokeTrailParticle");
        smokeTrailParticleObject.SetActive(false);

        isContinue = false;
        // Kept off so its ScaleDown and ScaleUp clips only play during a continue.
        GetComponent<Animator>().enabled = false;
        continueAnimationState = 0;
        scenesManager = GameObject.Find("ScenesManager").GetComponent<ScenesManager>();
        unityAdsHelper = GameObject.Find("UnityAdsHelper").GetComponent<UnityAdsHelper>();
        isComboTouching = false;
        magneticArea = GameObject.Find("MagneticArea").GetComponent<MagneticArea>();
        spineManager.WaitState(Global.CHARACTER_NAME);
        adMobManager = GameObject.Find("AdMobManager").GetComponent<AdMobManager>();
        adMobManager.HideBannerAd();
        //SFX
        sfxClips = new AudioClip[6];
        sfxClips[0] = Resources.Load<AudioClip>("Sounds/SFX/Ready_Female03");
        sfxClips[1] = Resources.Load<AudioClip>("Sounds/SFX/Go_Female01");
        sfxClips[2] = Resources.Load<AudioClip>("Sounds/SFX/Jump");
        sfxClips[3] = Resources.Load<AudioClip>("Sounds/SFX/Booster");
        sfxClips[4] = Resources.Load<AudioClip>("Sounds/SFX/Fever");
        sfxClips[5] = Resources.Load<AudioClip>("Sounds/SFX/Die_Fall_Fx");
        isSfxPlayings = new bool[4];
        for (int i = 0; i < isSfxPlayings.Length; i++)
        {
            isSfxPlayings[i] = false;
        }
        continueDiamondPerStage = new int[7] { 0, 5, 10, 20, 35, 50, 50 };
        ScenesManager.isUITouching = false; //Continue에서 랜딩뛰면 scene 중복 스킵 방지
    }

    /// <summary>
    /// Only records taps; the physical response happens in FixedUpdate, which reads and clears
    /// isTouching. Input is ignored over UI and during game over, pause, fever, continue and an
    /// active combo.
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
            {
                // Any finger beginning a touch this frame counts; the loop stops at the first one.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (!LocalManager.isGameOver && !LocalManager.isPause && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId) && !isFever && !isContinue && !isComboTouching)
                    {
                        if (Input.GetTouch(i).phase == TouchPhase.Began)
                        {
                            isTouching = true;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0) && !LocalManager.isGameOver && !LocalManager.isPause && !EventSystem.current.IsPointerOverGameObject() && !isFever && !isContinue && !isComboTouching)
            {
                isTouching = true;
            }
        }
        
        // Hides the combo smoke once its particle system has finished, so the next combo jump
        // re-enables and replays it.
        if (smokeParticleObject.GetComponent<ParticleSystem>().isStopped)
        {
            smokeParticleObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays a one-shot clip by name when effects are on. Ready, Go, Booster and Fever also set
    /// their isSfxPlayings flag, which callers check and later clear; unknown names do nothing.
    /// </summary>
    void GetSFX(string type)
    {
        // When effects are off nothing plays and no flag is set, so callers keep calling this each
        // step without effect.
        if (Convert.ToBoolean(ScenesManager.effectOnOff))
        {
            switch (type)
            {
                case ("Ready"):
                    isSfxPlayings[0] = true;
                    GetComponent<AudioSource>().PlayOneShot(sfxClips[0]);
                    break;
                case ("Go"):
                    isSfxPlayings[1] = true;
                    GetComponent<AudioSource>().PlayOneShot(sfxClips[1]);
                    break;
                case ("Jump"):
                    GetComponent<AudioSource>().PlayOneShot(sfxClips[2]);
                    break;
                case ("Booster"):
                    isSfxPlayings[2] = true;
                    GetComponent<AudioSource>().PlayOneShot(sfxClips[3]);
                    break;
                case ("Fever"):
                    isSfxPlayings[3] = true;
                    GetComponent<AudioSource>().PlayOneShot(sfxClips[4]);
                    break;
                case ("Die"):
                    GetComponent<AudioSource>().PlayOneShot(sfxClips[5]);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the continue step that FixedUpdate reads; values outside 0..2 make its switch do
    /// nothing.
    /// </summary>
    public void ContinueAnimation(int value)
    {
        this.continueAnimationState = value;
    }

    /// <summary>
    /// Each physics step first accumulates distance and spawns pickups, then runs one motion path:
    /// continue, launch, fever, or a tap-driven jump followed by magnetism.
    /// </summary>
    void FixedUpdate()
    {
        // Distance integrates vertical speed, so falling lowers it; at 80 upward it grows by 0.8
        // per step.
        totalDistance += GetComponent<Rigidbody2D>().velocity.y / 100f;
        if (!grounded && !LocalManager.isGameOver)
        {
            ScenesManager.meter.text = string.Format("{0:N1}", totalDistance);
            if (maxMeter < totalDistance)
            {
                maxMeter = totalDistance;
                // Achievement progress is reported on every step that sets a new maximum.
                gpgsActivation.UnlockAchievement("m", maxMeter);
            }
            // Each check fires at most one spawn per step; if distance passed several thresholds
            // at once, the rest follow on later steps.
            if (totalDistance > coinEnableValue)
            {
                // Uses the current stage's spacing, so a stage change alters the interval from the
                // next spawn onward.
                coinEnableValue += coinPerStage[stage - 1];
                coinControl.CoinEnable();
            }

            if (totalDistance > diamondEnableValue)
            {
                diamondEnableValue += diamondPerStage[stage - 1];
                coinControl.DiamondEnable();
            }

            if (totalDistance > itemEnableValue)
            {
                itemEnableValue += itemPerStage[stage - 1];
                itemControl.ItemEnable();
            }

            if (totalDistance > subBGEnableValue)
            {
                subBGEnableValue += 30f;
                subBGControl.SubBGEnable();
            }
            ScenesManager.tutorialObject.SetActive(false);
        }
        //Continue
        if (isContinue)
        {
            // Enabled every step while continuing; ContinueJumping switches it off when the
            // relaunch ends.
            GetComponent<Animator>().enabled = true;
            switch (continueAnimationState)
            {
                case (0):
                    this.transform.localPosition = this.transform.localPosition;
                    GetComponent<Animator>().PlayInFixedTime("ScaleDown");
                    break;
                case (1):
                    // Places the player 4 units below the camera centre, horizontally centred,
                    // before scaling back up.
                    this.transform.localPosition = new Vector2(0, Camera.main.transform.localPosition.y - 4);
                    GetComponent<Animator>().PlayInFixedTime("ScaleUp");
                    break;
                // Restores physics and resets jump state, then calls ContinueJumping every step
                // until its timer passes 3 seconds and clears isContinue.
                case (2):
                    LocalManager.isGameOver = false;
                    GetComponent<Rigidbody2D>().gravityScale = 1;
                    magneticAccelerate = 0;
                    count = 30;
                    comboCount = 0;
                    comboLevel = "Common";
                    isComboTouching = false;
                    ContinueJumping();
                    break;
                default:
                    break;
            }
        }
        else if (!LocalManager.isGameOver)
        {
            // Before the launch finishes, a tap starts StartJumping; because isTouching stays set,
            // it keeps running each step until the sequence completes.
            if (!isStarting && isTouching)
            {
                StartJumping();
            }
            else if (isFever)
            {
                // Fever takes over all motion, ignoring taps and magnetism.
                FeverJumping();
            }
            else
            {
                if (isStarting && isTouching)
                {
                    touchCount++;
                    // Every tap rerolls both the area's and the player's polarity and clears the
                    // accumulated drift, so magnetism restarts from zero after each jump.
                    magneticAccelerate = 0;
                    magneticArea.MagneticSetting();
                    PlayerMagneticSetting();
                    if (comboLevel == "Common")
                    {
                        CommonJumping();
                    }
                    else
                    {
                        // Vertical speed at the moment of the tap, used to place the combo smoke.
                        this.jumpPositionY = GetComponent<Rigidbody2D>().velocity.y;
                        ComboJumping();
                    }
                    // Cleared only after a jump, so each tap is consumed once.
                    isTouching = false;
                }
                if (isMagnetism)
                {
                    Magnetism();
                }
            }
        }
    }

    /// <summary>
    /// Touching any object whose name contains MagneticArea ends the run; the isGameOver guard
    /// makes the rest run once per death.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.name.Contains("MagneticArea"))
        {
            if (!LocalManager.isGameOver)
            {
                spineManager.DeathState(Global.CHARACTER_NAME);
                GetSFX("Die");
                adMobManager.ShowBannerAd();
                LocalManager.isGameOver = true;
                isTouching = false;
                // Stops the body and removes gravity so it stays where it died until a continue
                // restores gravityScale to 1.
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GetComponent<Rigidbody2D>().gravityScale = 0;
                // Uses maxMeter, the peak distance, not the final one.
                score = SetScore((int)maxMeter, excellentCount, greatCount, goodCount, maxComboCount);
                ScenesManager.playCanvas.SetActive(false);
                ScenesManager.resultCanvas.SetActive(true);
                //CoinAd
                if (ScenesManager.isCoinAdViewing)
                {
                    // When the coin ad has been watched, the ad button is hidden and the title
                    // button is moved to x = 0.
                    ScenesManager.adButton.SetActive(false);
                    ScenesManager.titleButton.transform.localPosition = new Vector2(0, ScenesManager.titleButton.transform.localPosition.y);
                }
                // Continue is offered only if no continue has happened yet this run; after one,
                // continueAnimationState is 3.
                if (continueAnimationState == 0)
                {
                    ScenesManager.continueButton.SetActive(true);
                    ScenesManager.continueButton.GetComponentInChildren<Text>().text = Localization.Instance.GetLocalString("result_continue");
                    // The listener passes the current stage's diamond price to
                    // ScenesManager.ContinueGame.
                    ScenesManager.continueButton.GetComponent<Button>().onClick.AddListener(() => { scenesManager.ContinueGame(continueDiamondPerStage[stage - 1]); });
                    ScenesManager.needContinueObject.transform.GetChild(0).GetComponent<Image>().gameObject.SetActive(true);
                    ScenesManager.needContinueObject.GetComponentInChildren<Text>().text = string.Format("    X{0}", continueDiamondPerStage[stage - 1]);
                    // With too few diamonds the price turns red and all click listeners are
                    // removed, leaving the button visible but inert.
                    if (Global.DIAMOND >= continueDiamondPerStage[stage - 1])
                    {
                        ScenesManager.needContinueObject.GetComponentInChildren<Text>().color = Color.white;
                    }
                    else
                    {
                        ScenesManager.needContinueObject.GetComponentInChildren<Text>().color = Color.red;
                        ScenesManager.continueButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    }
                }
                else
                {
                    ScenesManager.continueButton.SetActive(false);
                }
                ScenesManager.scoreText.text = score.ToString();
                ScenesManager.resultMeter.text = string.Format("{0} M", (int)maxMeter);
                ScenesManager.resultCombo.text = string.Format("{0} COMBO", maxComboCount);
                // Shows the saved total and, in parentheses on a new line, this run's gain; 120
                // and 15 display as 120 then (+15).
                ScenesManager.resultCoin.text = string.Format("{0}\n(+{1})", Global.COIN, currentCoin);
                ScenesManager.resultDiamond.text = string.Format("{0}\n(+{1})", Global.DIAMOND, currentDiamond);
                //Game Over Analytics
                string eventName = "Game over";
                Dictionary<string, object> analyticsParamater = new Dictionary<string, object>();
                analyticsParamater.Add("Gold obtained in this game", currentCoin);
                analyticsParamater.Add("Diamond obtained in this game", currentDiamond);
                analyticsParamater.Add("Score in this game", score);
                analyticsParamater.Add("Max meter in this game", maxMeter);
                analyticsParamater.Add("Max combo in this game", maxComboCount);
                Analytics.CustomEvent(eventName, analyticsParamater);
                // Leaderboards receive the score, whole meters and best combo, then progress is
                // saved.
                gpgsActivation.ReportLeaderboard("score", score);
                gpgsActivation.ReportLeaderboard("m", (int)maxMeter);
                gpgsActivation.ReportLeaderboard("combo", maxComboCount);
                gpgsActivation.SaveData();
            }
        }
    }

    /// <summary>
    /// Dispatches on substrings of the other object's name; one object can match several checks, so
    /// a name with both Left and Good sets the direction and raises the combo level.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        //Item
        if (col.gameObject.name.Contains("Coin"))
        {
            coinControl.CoinAdd(col.gameObject);
        }
        if (col.gameObject.name.Contains("Diamond"))
        {
            coinControl.DiamondAdd(col.gameObject);
        }
        // Reverse flips the player's polarity and clears drift; Random below rerolls both
        // polarities as a tap does.
        if (col.gameObject.name.Contains("Reverse"))
        {
            itemControl.ItemDisable(col.gameObject);
            itemControl.GetEffect(col.gameObject.transform.localPosition);
            itemControl.GetSFX("Item");
            magneticAccelerate = 0;
            PlayerMagneticReverse();
        }
        if (col.gameObject.name.Contains("Random"))
        {
            itemControl.ItemDisable(col.gameObject);
            itemControl.GetEffect(col.gameObject.transform.localPosition);
            itemControl.GetSFX("Item");
            magneticAccelerate = 0;
            magneticArea.MagneticSetting();
            PlayerMagneticSetting();
        }
        if (col.gameObject.name.Contains("LineDel"))
        {
            itemControl.ItemDisable(col.gameObject);
            itemControl.GetEffect(col.gameObject.transform.localPosition);
            itemControl.GetSFX("Item");
            itemControl.LineDisable();
        }
        // Entering a Left object sends the player right (1), a Right object sends it left (-1);
        // names containing Mark are excluded. CommonJumping then flips this sign.
        if (col.gameObject.name.Contains("Left") && !col.gameObject.name.Contains("Mark"))
        {
            moveDirection = 1;
        }
        if (col.gameObject.name.Contains("Right") && !col.gameObject.name.Contains("Mark"))
        {
            moveDirection = -1;
        }
        // The mark animation plays only while not already in a combo zone.
        if (col.gameObject.name.Contains("Mark") && comboLevel == "Common")
        {
            mark.SetActive(true);
            mark.GetComponent<Animator>().PlayInFixedTime("Mark");
        }
        // Levels rise one step at a time: Good requires Common, Great requires Good and Excellent
        // requires Great, so the zones must be entered in that order.
        if (col.gameObject.name.Contains("Good") && comboLevel == "Common")
        {
            comboLevel = "Good";
        }
        if (col.gameObject.name.Contains("Great") && comboLevel == "Good")
        {
            comboLevel = "Great";
        }
        if (col.gameObject.name.Contains("Excellent") && comboLevel == "Great")
        {
            comboLevel = "Excellent";
        }
    }

    /// <summary>
    /// Mirrors OnTriggerEnter2D, stepping down one level per exit; leaving Good ends the combo
    /// window, allows taps again and restores magnetism.
    /// </summary>
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.name.Contains("Excellent") && comboLevel == "Excellent")
        {
            comboLevel = "Great";
        }
        if (col.gameObject.name.Contains("Great") && comboLevel == "Great")
        {
            comboLevel = "Good";
        }
        if (col.gameObject.name.Contains("Good") && comboLevel == "Good")
        {
            comboLevel = "Common";
            isComboTouching = false;
            isMagnetism = true;
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the result is 1 or 2 with equal chance,
    /// and the skin shows which.
    /// </summary>
    void PlayerMagneticSetting()
    {
        playerMagnetic = UnityEngine.Random.Range(1, 3);
        if (playerMagnetic == 1)
        {
            spineManager.RedSkin(Global.CHARACTER_NAME);
        }
        else
        {
            spineManager.BlueSkin(Global.CHARACTER_NAME);
        }
    }

    /// <summary>
    /// Swaps 1 and 2 and updates the skin to match; any value other than 1 becomes 1.
    /// </summary>
    void PlayerMagneticReverse()
    {
        if (playerMagnetic == 1)
        {
            playerMagnetic = 2;
            spineManager.BlueSkin(Global.CHARACTER_NAME);
        }
        else
        {
            playerMagnetic = 1;
            spineManager.RedSkin(Global.CHARACTER_NAME);
        }
    }

    /// <summary>
    /// Relaunch after a continue, called each step from state 2: upward speed 80 for the first 2
    /// seconds, Ready from 1 to 2.5 s, Go from 2.5 to 3 s. After that it resets the timer and flags
    /// and ends the continue by setting state 3 and clearing isContinue.
    /// </summary>
    void ContinueJumping()
    {
        spineManager.StartJumpState(Global.CHARACTER_NAME);
        moveDirection = 0;
        // The Booster sound plays once; its flag is cleared when the sequence ends.
        if (!this.isSfxPlayings[2])
        {
            GetSFX("Booster");
        }
        // Inside FixedUpdate, Time.deltaTime equals the fixed step, so this counts physics time.
        startTime += Time.deltaTime;
        if (startTime <= 2f)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 80);
        }
        if (startTime > 1f && startTime <= 2.5f)
        {
            ScenesManager.readygoObject.SetActive(true);
            ScenesManager.readygoObject.GetComponent<Animator>().PlayInFixedTime("Ready");
            if (!this.isSfxPlayings[0])
            {
                GetSFX("Ready");
            }
        }
        else if (startTime > 2.5f && startTime <= 3f)
        {
            ScenesManager.readygoObject.GetComponent<Animator>().PlayInFixedTime("Go");
            if (!this.isSfxPlayings[1])
            {
                GetSFX("Go");
            }
        }
        else if (startTime > 3f)
        {
            spineManager.JumpState(Global.CHARACTER_NAME);
            startTime = 0;
            isMagnetism = true;
            isContinue = false;
            isTouching = false;
            isSfxPlayings[0] = false;
            isSfxPlayings[1] = false;
            isSfxPlayings[2] = false;
            GetComponent<Animator>().enabled = false;
            continueAnimationState = 3;
            ScenesManager.readygoObject.SetActive(false);
        }
        smokeTrailParticleObject.SetActive(true);
        ScenesManager.isUITouching = false; //gold, diamond click to continue 오류 해결
    }

    /// <summary>
    /// Opening launch, shaped like ContinueJumping but longer and shifted by L * 0.75 s, where L is
    /// FIRSTFEVER_LEVEL. For L = 0: speed 80 until 3 s, Ready 2 to 3.5 s, Go 3.5 to 4 s, done after
    /// 4 s. For L = 2 every bound moves 1.5 s later.
    /// </summary>
    void StartJumping()
    {
        spineManager.StartJumpState(Global.CHARACTER_NAME);
        moveDirection = 0;
        grounded = false;
        if (!this.isSfxPlayings[2])
        {
            GetSFX("Booster");
        }
        startTime += Time.deltaTime;
        if (startTime <= 3f + Global.FIRSTFEVER_LEVEL * 30 * 0.025f)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 80);
        }
        if (startTime > 2f + Global.FIRSTFEVER_LEVEL * 30 * 0.025f && startTime <= 3.5f + Global.FIRSTFEVER_LEVEL * 30 * 0.025f)
        {
            ScenesManager.readygoObject.SetActive(true);
            ScenesManager.readygoObject.GetComponent<Animator>().PlayInFixedTime("Ready");
            if (!this.isSfxPlayings[0])
            {
                GetSFX("Ready");
            }
        }
        else if (startTime > 3.5f + Global.FIRSTFEVER_LEVEL * 30 * 0.025f && startTime <= 4f + Global.FIRSTFEVER_LEVEL * 30 * 0.025f)
        {
            ScenesManager.readygoObject.GetComponent<Animator>().PlayInFixedTime("Go");
            if (!this.isSfxPlayings[1])
            {
                GetSFX("Go");
            }
        }
        else if (startTime > 4f + Global.FIRSTFEVER_LEVEL * 30 * 0.025f)
        {
            // Completion sets isStarting, after which taps become jumps.
            SpineManager.startState = false;
            spineManager.JumpState(Global.CHARACTER_NAME);
            startTime = 0;
            isMagnetism = true;
            isStarting = true;
            isTouching = false;
            isSfxPlayings[0] = false;
            isSfxPlayings[1] = false;
            isSfxPlayings[2] = false;
            ScenesManager.readygoObject.SetActive(false);
        }
        smokeTrailParticleObject.SetActive(true);
    }

    /// <summary>
    /// A tap outside a combo zone resets the combo, hides the combo UI and weakens the jump by 5.
    /// From 30 the speeds go 25, 20, 15 and so on; after six in a row count reaches 0, then turns
    /// negative and pushes downward.
    /// </summary>
    void CommonJumping()
    {
        spineManager.JumpState(Global.CHARACTER_NAME);
        GetSFX("Jump");
        comboCount = 0;
        comboAccelerate = 0;
        count -= 5;
        ScenesManager.comboObject[0].SetActive(false);
        ScenesManager.comboObject[1].SetActive(false);
        ScenesManager.comboObject[2].SetActive(false);
        ScenesManager.comboObject[2].GetComponent<Text>().text = comboCount.ToString();
        ScenesManager.comboObject[3].SetActive(false);
        // Reverses horizontal direction on each normal jump; a direction of 0, as set at launch,
        // stays 0 until a Left or Right trigger is touched.
        moveDirection *= -1;
        GetComponent<Rigidbody2D>().velocity = new Vector2(moveDirection * 2, count);
    }

    /// <summary>
    /// A tap inside a combo zone counts the combo, updates the best combo, replays the UI and
    /// smoke, and raises count by 1, 2 or 3 for Good, Great or Excellent. Horizontal speed is
    /// moveDirection * 5 without flipping, and magnetism stops until the Good zone is exited.
    /// </summary>
    void ComboJumping()
    {
        spineManager.JumpState(Global.CHARACTER_NAME);
        GetSFX("Jump");
        isComboTouching = true;
        comboCount++;
        if (maxComboCount < comboCount)
        {
            maxComboCount = comboCount;
            gpgsActivation.UnlockAchievement("combo", maxComboCount);
        }
        ScenesManager.comboObject[0].SetActive(true);
        ScenesManager.comboObject[1].SetActive(true);
        // Deactivating and then reactivating the object in the same step resets it, so its
        // animation restarts for each combo.
        ScenesManager.comboObject[2].SetActive(false);
        ScenesManager.comboObject[2].SetActive(true);
        ScenesManager.comboObject[2].GetComponent<Text>().text = comboCount.ToString();
        ScenesManager.comboObject[2].GetComponent<Animator>().Play("ComboCount");
        ScenesManager.comboObject[3].SetActive(false);
        ScenesManager.comboObject[3].SetActive(true);
        ScenesManager.comboObject[3].GetComponent<TextControl>().LevelAnimation(comboLevel);
        smokeParticleObject.SetActive(true);
        // Smoke is placed at the player's x and at y = -4 + 0.09 * the pre-jump vertical speed; a
        // speed of -20 puts it at -5.8.
        smokeParticleObject.transform.localPosition = new Vector2(this.transform.localPosition.x, -4f + jumpPositionY * 0.09f);
        switch (comboLevel)
        {
            case ("Excellent"):
                excellentCount++;
                comboAccelerate += 30;
                count += 3;
                smokeParticleObject.GetComponent<ParticleSystem>().startSize = 2f;
                break;
            case ("Great"):
                greatCount++;
                comboAccelerate += 20;
                count += 2;
                smokeParticleObject.GetComponent<ParticleSystem>().startSize = 1.25f;
                break;
            case ("Good"):
                goodCount++;
                comboAccelerate += 10;
                count += 1;
                smokeParticleObject.GetComponent<ParticleSystem>().startSize = 0.5f;
                break;
            default:
                break;
        }
        GetComponent<Rigidbody2D>().velocity = new Vector2(moveDirection * 2.5f * 2, count);
        isMagnetism = false;
    }

    /// <summary>
    /// Runs every step while isFever is set, with F = FEVERTIME_LEVEL / 10. Up to 1.5 s the player
    /// arcs with y speed 100 - 70t (100 falling to -5) and x speed growing with time. Between 1.5 +
    /// F and 4.5 + F it climbs at 80, and from 5.5 + F the fever ends. In the gaps between these
    /// windows no velocity is set, so physics alone moves the body.
    /// </summary>
    void FeverJumping()
    {
        // feverTime is zero only on the first step of a fever, so feverCount rises once per fever.
        if (feverTime == 0)
        {
            feverCount++;
        }
        isMagnetism = false;
        ScenesManager.comboObject[0].SetActive(false);
        ScenesManager.comboObject[1].SetActive(false);
        ScenesManager.comboObject[2].SetActive(false);
        ScenesManager.comboObject[3].SetActive(false);
        if (maxFeverCount < feverCount)
        {
            maxFeverCount = feverCount;
            gpgsActivation.UnlockAchievement("fever", maxFeverCount);
        }
        feverTime += Time.deltaTime;
        magneticAccelerate = 0;

        if (feverTime <= 1.5f)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(moveDirection * feverTime, 100 - feverTime * 70);
            ScenesManager.feverObject.SetActive(true);
            ScenesManager.feverObject.GetComponent<Animator>().PlayInFixedTime("Fever_Start");
        }
        else if (feverTime > 1.5f + Global.FEVERTIME_LEVEL / 10f && feverTime <= 4.5f + Global.FEVERTIME_LEVEL / 10f)
        {
            spineManager.FeverState(Global.CHARACTER_NAME);
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 80);
            ScenesManager.feverObject.GetComponent<Animator>().PlayInFixedTime("Fever_Ing");
            smokeTrailParticleObject.GetComponent<ParticleSystem>().startSize = 6f;
            smokeTrailParticleObject.transform.GetChild(0).GetComponent<ParticleSystem>().startSize = 6f;
            if (!this.isSfxPlayings[3])
            {
                GetSFX("Fever");
            }
        }
        else if (feverTime >= 5.5f + Global.FEVERTIME_LEVEL / 10f)
        {
            SpineManager.feverState = false;
            spineManager.JumpState(Global.CHARACTER_NAME);
            smokeTrailParticleObject.GetComponent<ParticleSystem>().startSize = 2f;
            smokeTrailParticleObject.transform.GetChild(0).GetComponent<ParticleSystem>().startSize = 2f;
            // Ends fever, restores jump strength 30 and magnetism, and shows the combo UI with the
            // count kept from before.
            isFever = false;
            feverTime = 0;
            isMagnetism = true;
            isSfxPlayings[3] = false;
            count = 30;
            ScenesManager.feverObject.GetComponent<Animator>().PlayInFixedTime("Fever_End");
            ScenesManager.comboObject[0].SetActive(true);
            ScenesManager.comboObject[1].SetActive(true);
            ScenesManager.comboObject[2].SetActive(true);
            ScenesManager.comboObject[2].GetComponent<Text>().text = comboCount.ToString();
            ScenesManager.comboObject[2].GetComponent<Animator>().Play("ComboCount");
        }
    }

    /// <summary>
    /// Opposite poles attract and equal poles repel. On the left side an opposite pole lowers the
    /// drift (toward negative x) and an equal one raises it; on the right side the signs flip. The
    /// drift accumulates each step and is added to velocity.x, so with both sides pulling left at
    /// 0.01 it becomes -0.02, -0.04, -0.06 and so on.
    /// </summary>
    void Magnetism()
    {
        if (MagneticArea.leftValue == 1 && playerMagnetic == 2 || MagneticArea.leftValue == 2 && playerMagnetic == 1)
        {
            magneticAccelerate -= magneticPerStage[stage - 1];
        }
        if (MagneticArea.leftValue == 1 && playerMagnetic == 1 || MagneticArea.leftValue == 2 && playerMagnetic == 2)
        {
            magneticAccelerate += magneticPerStage[stage - 1];
        }
        if (MagneticArea.rightValue == 1 && playerMagnetic == 2 || MagneticArea.rightValue == 2 && playerMagnetic == 1)
        {
            magneticAccelerate += magneticPerStage[stage - 1];
        }
        if (MagneticArea.rightValue == 1 && playerMagnetic == 1 || MagneticArea.rightValue == 2 && playerMagnetic == 2)
        {
            magneticAccelerate -= magneticPerStage[stage - 1];
        }
        GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x + magneticAccelerate, GetComponent<Rigidbody2D>().velocity.y);
    }

    /// <summary>
    /// Score is 7 per meter, plus 21 per weighted hit (Excellent 3, Great 2, Good 1), plus 53 per
    /// combo in the best streak. For 100 m, 2 Excellent, 1 Great, 3 Good and a best combo of 6: 700
    /// + 11 * 21 + 318 = 1249.
    /// </summary>
    int SetScore(int maxMeter, int excellent, int great, int good, int maxCombo)
    {
        return (int)(maxMeter * 7 + (excellent * 3 + great * 2 + good) * 21f + maxCombo * 53f);
    }
}

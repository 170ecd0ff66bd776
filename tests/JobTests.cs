/*
 * Plays the game through whole scenarios: each test builds a fresh Play and feeds it
 * newline-separated commands through Do ("click" a named object, "tap", "frames N", "slide" a
 * slider to a value, "back"). It reads the outcome back through Text, GameObject.Find, the game's
 * static fields and the console log that Do returns. Saved presets a preference before a scene
 * reads it, and Restart starts over, so an assertion made after it checks what was persisted. The
 * stubs make runs repeatable: a fixed random seed, an ad that always finishes, and a store that
 * declines unless UnityPurchasing.paysForPurchases is set. Static state such as that flag and the
 * UI culture outlives a test, so the tests that change it put it back in a finally block.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Spine.Unity;
using Xunit;

/// <summary>One test a job, played through the example's scenes as the player does.</summary>
public class JobTests
{
    /// <summary>
    /// The Play constructor runs the start scene, and startLog keeps what it printed.
    /// </summary>
    [Fact]
    public void StartShowsTheLocalizedTitleLoadsProgressThenSwapsTheOverlayForTheBanner()
    {
        Play play = new Play();

        Assert.Equal("START", play.Text("Txt_Start"));
        Assert.Equal("HOW TO PLAY", play.Text("Txt_Tutorial"));
        // Text gives null when no object by that name is found, so this asserts that the loading
        // overlay is gone.
        Assert.Null(play.Text("Txt_LoadGoogle"));
        // The authentication line must come before the last banner show in the start log, which
        // fixes the order of the two steps.
        Assert.True(play.startLog.IndexOf("Social.localUser.Authenticate") < play.startLog.LastIndexOf("BannerView.Show"));
    }

    [Fact]
    public void SettingsToggleAndSlideAndComeBackAfterARestart()
    {
        Play play = new Play();
        // Each click flips one of the four toggles, and the slide sets the slider to 0.3, which
        // fires onValueChanged as a drag would.
        play.Do("click Setting\nclick Btn_BGM\nclick Btn_Effect\nclick Btn_Guide\nclick Btn_Object\nslide Txt_JumpLine 0.3");
        Assert.True(Camera.main.GetComponent<AudioSource>().mute);

        // The settings are read again after the restart, so every assertion below checks saved
        // values, not values still in memory.
        play.Restart();
        play.Do("click Setting");

        Assert.Equal("BGM", play.Text("Txt_BGM"));
        foreach (string toggle in new[] { "BGM", "Effect", "Guide", "Object" })
        {
            Assert.NotNull(GameObject.Find("Img_" + toggle + "Off"));
            Assert.Null(GameObject.Find("Img_" + toggle + "On"));
        }
        // The third argument compares to 3 decimal places, so a float stored in text and parsed
        // back still matches. The handle's alpha is expected to equal the slider value.
        Assert.Equal(0.3f, GameObject.Find("Sld_JumpLine").GetComponent<Slider>().value, 3);
        Assert.Equal(0.3f, GameObject.Find("Handle_JumpLine").GetComponent<Image>().color.a, 3);
        Assert.True(Camera.main.GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void PictureTutorialTurnsTenPagesThenReturnsToTheTitle()
    {
        Play play = new Play();
        play.Do("click Tutorial");
        Assert.Equal("HOW TO PLAY", play.Text("Txt_Tutorial_01_01"));
        // The expected text holds a backslash and an n, not a line break, so the string reaches
        // the UI with those two characters.
        Assert.Equal("Tap to start.\\nThe booster lifts you up.", play.Text("Txt_Tutorial_01_02"));

        // The Tutorial click shows page 1. Taps for pages 2 through 10 each hide the previous
        // page's title and show the next, nine taps in all; the tenth tap, below, leaves page 10
        // for the title.
        for (int page = 2; page <= 10; page++)
        {
            play.Do("tap");
            Assert.Null(play.Text(string.Format("Txt_Tutorial_{0:D2}_01", page - 1)));
            Assert.NotEmpty(play.Text(string.Format("Txt_Tutorial_{0:D2}_01", page)));
        }
        play.Do("tap");

        Assert.Null(play.Text("Txt_Tutorial_10_01"));
        Assert.Equal("START", play.Text("Txt_Start"));
    }

    [Fact]
    public void ShopBuysAppleAfterConfirmingAndSwapsBetweenOwnedCharacters()
    {
        Play play = new Play();
        // 1100 diamonds less the 200 price of character two leaves the 900 checked below.
        play.Saved("DIAMOND", 1100);
        play.Do("click Shop");
        Assert.Equal("200", play.Text("Txt_TwoPrice"));

        play.Do("click Btn_Two");
        Assert.Equal("Do you want to buy it?", play.Text("Txt_Confirm"));
        play.Do("click Btn_Confirm");

        Assert.Equal("900", play.Text("Txt_ViewDiamond"));
        Assert.Equal("SWAP", play.Text("Txt_OnePrice"));
        Assert.Equal("SELECTED", play.Text("Txt_TwoPrice"));
        // Character three's price stays red, and clicking it opens no confirm dialog.
        Assert.Equal(Color.red, GameObject.Find("Txt_ThreePrice").GetComponent<Text>().color);
        play.Do("click Btn_Three");
        Assert.Null(play.Text("Txt_Confirm"));

        play.Do("click Btn_One");
        Assert.Equal("SELECTED", play.Text("Txt_OnePrice"));
        Assert.Equal("SWAP", play.Text("Txt_TwoPrice"));

        play.Restart();
        play.Do("click Shop");
        Assert.Equal("SELECTED", play.Text("Txt_OnePrice"));
        Assert.Equal("SWAP", play.Text("Txt_TwoPrice"));
        Assert.Equal("900", play.Text("Txt_ViewDiamond"));
    }

    [Fact]
    public void ShopUpgradesASkillForCoinsAfterConfirmingAndPagesThroughSkills()
    {
        Play play = new Play();
        // 1600 coins less the 1k level-0 price leaves 600; the level-1 price of 1.1k is above
        // that, and the price text is expected red.
        play.Saved("COIN", 1600);
        play.Do("click Shop");
        Assert.Equal("Combo Zone Lv.0", play.Text("Txt_ComboZoneName"));
        Assert.Equal("1k", play.Text("Txt_ComboZonePrice"));

        play.Do("click Btn_ComboZone\nclick Btn_Confirm");

        Assert.Equal("600", play.Text("Txt_ViewCoin"));
        Assert.Equal("Combo Zone Lv.1", play.Text("Txt_ComboZoneName"));
        Assert.Equal("1.1k", play.Text("Txt_ComboZonePrice"));
        Assert.Equal(Color.red, GameObject.Find("Txt_ComboZonePrice").GetComponent<Text>().color);
        Assert.Null(play.Text("Txt_FeverTimeName"));

        // Fever Time is bought with the remaining 600 coins, leaving "0", so its level-0 price in
        // this run is exactly 600.
        play.Do("frames 20\nclick Btn_SkillRightArrow");
        Assert.Equal("Fever Time Lv.0", play.Text("Txt_FeverTimeName"));
        Assert.Null(play.Text("Txt_ComboZoneName"));
        play.Do("click Btn_FeverTime\nclick Btn_Confirm");
        Assert.Equal("Fever Time Lv.1", play.Text("Txt_FeverTimeName"));
        Assert.Equal("0", play.Text("Txt_ViewCoin"));
        play.Do("click Btn_SkillLeftArrow");
        Assert.Equal("Combo Zone Lv.1", play.Text("Txt_ComboZoneName"));

        // The level is saved while the shop is open; clicking Shop again reloads it, and level 30
        // shows MAX in place of a price.
        play.Saved("GRAVITYRESISTANCE_LEVEL", 30);
        play.Do("click Shop");
        Assert.Equal("Gravity Resistance Lv.30", play.Text("Txt_GravityResistanceName"));
        Assert.Equal("MAX", play.Text("Txt_GravityResistancePrice"));
        Assert.Equal("Combo Zone Lv.1", play.Text("Txt_ComboZoneName"));
    }

    [Fact]
    public void ShopTurnsTenDiamondsIntoAThousandCoins()
    {
        Play play = new Play();
        play.Saved("DIAMOND", 10);
        play.Do("click Shop");
        // UnityEvent.Invoke catches a listener's exception and hands it to Engine.Report, so a
        // throwing handler does not fail the test by itself; looking for the word in the log is
        // how this test catches one.
        Assert.DoesNotContain("Exception", play.Do("click Btn_DiamondRightArrow\nframes 2"));
        Assert.Equal("10 diamonds to 1,000 coins", play.Text("Txt_DiamondToCoinLabel"));

        play.Do("click Btn_DiamondToCoin\nclick Btn_Confirm");

        // 10 diamonds become 1,000 coins, and the balance is shown with a thousands separator.
        Assert.Equal("1,000", play.Text("Txt_ViewCoin"));
        Assert.Equal("0", play.Text("Txt_ViewDiamond"));
        Assert.Equal(Color.red, GameObject.Find("Txt_DiamondToCoin").GetComponent<Text>().color);
    }

    [Fact]
    public void DiamondPackIsDeclinedByTheStoreUnlessTheTestSetsItToPay()
    {
        Play play = new Play();
        play.Do("click Shop");

        // With the flag off, the store stub calls OnPurchaseFailed, so no diamonds are credited
        // and the failure message is shown fully opaque.
        string log = play.Do("click Btn_Diamond500");
        Assert.Contains("Store.InitiatePurchase diamond_500: payment declined", log);
        Assert.Equal("0", play.Text("Txt_ViewDiamond"));
        Assert.Equal("The purchase failed.", play.Text("Txt_Message"));
        Assert.Equal(1f, GameObject.Find("Txt_Message").GetComponent<Text>().color.a);

        // The flag is static and shared by every test, so the finally block turns it off again
        // even if the click throws; otherwise later tests would get a store that pays.
        UnityPurchasing.paysForPurchases = true;
        try
        {
            play.Do("click Btn_Diamond1200");
        }
        finally
        {
            UnityPurchasing.paysForPurchases = false;
        }
        Assert.Equal("1,200", play.Text("Txt_ViewDiamond"));
        play.Restart();
        // After the restart, 1200 can only come from saved data, so the purchase was persisted.
        Assert.Equal(1200, Global.DIAMOND);
    }

    [Fact]
    public void FreeDiamondAdCreditsThenCountsDownUntilFreeAgain()
    {
        Play play = new Play();
        play.Do("click Shop");
        Assert.Equal("FREE", play.Text("Txt_DiamondAdPrice"));

        // The ad stub reports Finished before Show returns, so the 5 diamonds are credited during
        // this one click.
        Assert.Contains("Advertisement.Show", play.Do("click Btn_DiamondAd"));

        Assert.Equal("5", play.Text("Txt_ViewDiamond"));
        // The pattern accepts 29:50 to 30:00, that is a countdown from 30 minutes with up to 10
        // seconds gone.
        Assert.Matches("^(29:5[0-9]|30:00)$", play.Text("Txt_DiamondAdPrice"));
        Assert.DoesNotContain("Advertisement.Show", play.Do("click Btn_DiamondAd"));

        play.Restart();
        play.Do("click Shop");
        // The countdown survives a restart, so its start is saved along with the diamonds.
        Assert.Matches("^(29:5[0-9]|30:00)$", play.Text("Txt_DiamondAdPrice"));
        Assert.Equal("5", play.Text("Txt_ViewDiamond"));
    }

    [Fact]
    public void TitleOpensLeaderboardsAndAchievementsAndGameOverReportsTheBoards()
    {
        Play play = new Play();
        Assert.Contains("Social.ShowLeaderboardUI", play.Do("click Leaderboard"));
        Assert.Contains("Social.ShowAchievementsUI", play.Do("click Achievement"));

        // Start, then 60 frames, a tap to launch, and 700 frames in which the run ends; the whole
        // log is searched for the reports.
        string log = play.Do("click Start\nframes 60\ntap\nframes 700");

        Assert.Contains("Social.ReportProgress achievement_m_100", log);
        Assert.Contains("Social.ReportProgress achievement_fever_1", log);
        Assert.Contains("Social.ReportScore leaderboard_score " + play.Text("Txt_Score"), log);
        // Txt_MaxMeter ends in " M", which is stripped to get the number reported to the board.
        Assert.Contains("Social.ReportScore leaderboard_m " + play.Text("Txt_MaxMeter").Replace(" M", ""), log);
        Assert.Contains("Social.ReportScore leaderboard_combo 0", log);
    }

    [Fact]
    public void PlayBoostsWithReadyAndGoCountsMetersPicksUpFallsIntoFeverAndComboJumps()
    {
        Play play = new Play();
        // The 60 frames give the scene load, queued for the next frame, time to finish before the
        // title text is read.
        play.Do("click Start\nframes 60");
        Assert.Equal("TAP TO START", play.Text("Txt_TapToStart"));
        Assert.Null(GameObject.Find("Pnl_ReadyGo"));

        SkeletonAnimation skeleton = Play.Player.GetComponent<SkeletonAnimation>();
        Assert.Equal("booger_wait", skeleton.AnimationState.GetCurrent(0).animation);
        Assert.Matches("^booger_(red|blue)$", skeleton.Skeleton.skin);

        play.Do("tap\nframes 180");
        Assert.Equal("booger_start", skeleton.AnimationState.GetCurrent(0).animation);
        Assert.Equal("Ready", GameObject.Find("Pnl_ReadyGo").GetComponent<Animator>().state);
        Assert.Null(play.Text("Txt_TapToStart"));
        // The meter text is parsed with the invariant culture, so the decimal point reads the same
        // whatever culture the test runs under.
        Assert.True(float.Parse(play.Text("Txt_Meter"), CultureInfo.InvariantCulture) > 50);
        play.Do("frames 45");
        Assert.Equal("Go", GameObject.Find("Pnl_ReadyGo").GetComponent<Animator>().state);
        Assert.NotEqual("0", play.Text("Txt_GameCoin"));

        play.Do("frames 30");
        Assert.Equal("Fever_Start", GameObject.Find("Pnl_Fever").GetComponent<Animator>().state);
        // Once the fever starts, the upward speed is expected above 80.
        Assert.True(Play.Player.GetComponent<Rigidbody2D>().velocity.y > 80);
        play.Do("frames 90");
        Assert.Equal("booger_fever", skeleton.AnimationState.GetCurrent(0).animation);

        // After the fever the bar pulls the player sideways; a diamond falling onto the player is
        // picked up, and a tap inside a zone is a combo jump.
        play.Until(() => !CharController.isFever);
        GameObject.Find("CoinControl").GetComponent<CoinControl>().DiamondEnable();
        GameObject diamond = Enumerable.Range(0, 3).Select(i => GameObject.Find("Diamond_" + i)).First(d => d != null);
        // Position plus velocity times one physics step is where the player will be after the next
        // step, so the diamond is put in its path; two frames let the pickup register.
        Vector2 next = (Vector2)Play.Player.transform.position + Play.Player.GetComponent<Rigidbody2D>().velocity * Engine.FixedStep;
        diamond.transform.position = next;
        play.Do("frames 2");
        Assert.Equal("1", play.Text("Txt_GameDiamond"));
        GameObject.Find("ItemControl").GetComponent<ItemControl>().ItemEnable();
        // The last active object named Item_ is taken as the one ItemControl just enabled.
        GameObject item = Engine.ActiveObjects().Last(o => o.name.StartsWith("Item_"));
        item.transform.position = (Vector2)Play.Player.transform.position + Play.Player.GetComponent<Rigidbody2D>().velocity * Engine.FixedStep;
        play.Do("frames 2");
        Assert.True(item == null);
        // With comboZoneScalePerStage[0] at 1, edge is 3.3 - 1.5 - 0.4 = 1.4, and the wait ends
        // once the player's x passes 1.5 to either side before the tap.
        float edge = 3.3f - 1.5f * CharController.comboZoneScalePerStage[0] - 0.4f;
        play.Until(() => Math.Abs(Play.Player.transform.position.x) > edge + 0.1f);
        play.Do("tap\nframes 1");

        Assert.Equal("1", play.Text("Txt_ComboValue"));
        Assert.Equal("COMBO", play.Text("Txt_ComboName"));

        // A sub-background piece that drifts off is freed and can be placed again, while stage 1
        // keeps holding back its empty cell.
        SubBGControl subBGControl = GameObject.Find("SubBGControl").GetComponent<SubBGControl>();
        // Ten placements put out enough pieces that one from stage 1 is active; freeing it and
        // placing once more must bring that same object back.
        for (int i = 0; i < 10; i++)
        {
            subBGControl.SubBGEnable();
        }
        GameObject piece = Engine.ActiveObjects().First(o => o.name.StartsWith("SubBG_Stage_1_"));
        subBGControl.SubBGDisable(piece);
        subBGControl.SubBGEnable();
        Assert.True(piece.activeSelf);
    }

    [Fact]
    public void TouchingABarShowsTheResultAndSavesTheRun()
    {
        Play play = new Play();
        // PlayUntilGameOver runs a plain run until a bar ends it.
        play.PlayUntilGameOver();

        int meters = int.Parse(play.Text("Txt_MaxMeter").Replace(" M", ""));
        Assert.True(meters > 300);
        // The score is seven times the meters: 400 M gives "2800".
        Assert.Equal((meters * 7).ToString(), play.Text("Txt_Score"));
        Assert.Equal("0 COMBO", play.Text("Txt_MaxCombo"));
        string coins = CharController.currentCoin.ToString();
        Assert.True(CharController.currentCoin > 0);
        // The result text is the coins, a backslash and an n, then the coins gained in brackets;
        // both are the run's coins.
        Assert.Equal(coins + "\\n(+" + coins + ")", play.Text("Txt_ResultGetCoin"));
        Assert.Equal("0\\n(+0)", play.Text("Txt_ResultGetDiamond"));
        Assert.Null(play.Text("Txt_Meter"));
        Assert.Equal("booger_death", Play.Player.GetComponent<SkeletonAnimation>().AnimationState.GetCurrent(0).animation);

        play.Restart();
        play.Do("click Shop");
        // The shop balance equals this run's coins, which holds with no coins saved before the
        // run, and shows the coins were saved.
        Assert.Equal(coins, play.Text("Txt_ViewCoin"));
    }

    [Fact]
    public void ContinuePaysTheStagePriceShrinksReturnsWithReadyAndGoOnceARun()
    {
        Play play = new Play();
        // 12 diamonds cover the 5 that a continue costs at stage 2, which the next assertions show
        // this run reaches.
        play.Saved("DIAMOND", 12);
        play.Saved("FIRSTFEVER_LEVEL", 30);
        play.PlayUntilGameOver();
        Assert.Equal(2, CharController.stage);
        // The continue price text is padded with four leading spaces.
        Assert.Equal("    X5", play.Text("Txt_NeedContinue"));

        int diamonds = Global.DIAMOND;
        // After the continue, 12 becomes 7.
        play.Do("click Continue\nframes 10");
        Assert.Equal("ScaleDown", Play.Player.GetComponent<Animator>().state);
        Assert.Equal(diamonds - 5, Global.DIAMOND);
        play.Do("frames 40");
        Assert.Equal("ScaleUp", Play.Player.GetComponent<Animator>().state);
        // The player is put back at x 0 before the Ready and Go sequence.
        Assert.Equal(0, Play.Player.transform.position.x);
        play.Do("frames 100");
        Assert.Equal("Ready", GameObject.Find("Pnl_ReadyGo").GetComponent<Animator>().state);
        play.Until(() => !CharController.isContinue);
        Assert.False(LocalManager.isGameOver);

        // Until waits for the condition, giving up after 5000 frames.
        play.Until(() => LocalManager.isGameOver, 5000);
        play.Do("frames 1");
        // No continue is offered at the second game over, so one run gets only one continue.
        Assert.Null(play.Text("Txt_Continue"));
        play.Restart();
        Assert.Equal(diamonds - 5, Global.DIAMOND);

        // Pausing while the player shrinks still lets the pause screen restart the run.
        play.PlayUntilGameOver();
        // The pause comes 10 frames into the shrink, while the continue is still under way.
        play.Do("click Continue\nframes 10\nclick Btn_Pause\nclick PauseRestart\nframes 60");
        Assert.Equal("TAP TO START", play.Text("Txt_TapToStart"));
    }

    [Fact]
    public void CoinAdAddsTheRunsCoinsAgainOnce()
    {
        Play play = new Play();
        play.PlayUntilGameOver();
        int coins = CharController.currentCoin;

        Assert.Contains("Advertisement.Show", play.Do("click AD"));

        // The ad adds the run's coins a second time, so both figures double.
        Assert.Equal((2 * coins) + "\\n(+" + (2 * coins) + ")", play.Text("Txt_ResultGetCoin"));
        Assert.Null(play.Text("Txt_AD"));
        // With the AD button hidden, Btn_Title sits at x 0.
        Assert.Equal(0, GameObject.Find("Btn_Title").transform.localPosition.x);
        play.Restart();
        Assert.Equal(2 * coins, Global.COIN);
    }

    [Fact]
    public void ResultRestartsTheGameOrReturnsToTheTitle()
    {
        Play play = new Play();
        play.PlayUntilGameOver();

        play.Do("click Restart\nframes 60");
        Assert.Equal("TAP TO START", play.Text("Txt_TapToStart"));
        // A restart clears the result and zeroes the meter before the next run.
        Assert.Null(play.Text("Txt_Score"));
        Assert.Equal("0", play.Text("Txt_Meter"));

        play.Do("tap");
        play.Until(() => LocalManager.isGameOver, 5000);
        string log = play.Do("frames 1\nclick Title\nframes 60");
        Assert.Equal("START", play.Text("Txt_Start"));
        Assert.Null(play.Text("Txt_LoadGoogle"));
        // The banner show is the last thing printed after returning to the title.
        Assert.EndsWith("BannerView.Show", log.Trim());
    }

    [Fact]
    public void PauseByButtonOrBackKeyThenContinueRestartOrTitle()
    {
        Play play = new Play();
        play.Do("click Start\nframes 60\ntap\nframes 30");

        play.Do("click Btn_Pause");
        Assert.Equal("PAUSE", play.Text("Txt_Pause"));
        // Pausing sets timeScale to 0, so the 30 frames below must leave y unchanged.
        Assert.Equal(0, Time.timeScale);
        float y = Play.Player.transform.position.y;
        play.Do("frames 30");
        Assert.Equal(y, Play.Player.transform.position.y);

        play.Do("click PauseContinue\nframes 30");
        Assert.Null(play.Text("Txt_Pause"));
        Assert.True(Play.Player.transform.position.y > y);

        play.Do("back");
        Assert.Equal("PAUSE", play.Text("Txt_Pause"));
        play.Do("click PauseRestart\nframes 60");
        Assert.Equal("TAP TO START", play.Text("Txt_TapToStart"));
        // Restarting from the pause screen sets timeScale back to 1.
        Assert.Equal(1, Time.timeScale);

        play.Do("back\nclick PauseTitle\nframes 60");
        Assert.Equal("START", play.Text("Txt_Start"));
    }

    [Fact]
    public void BackKeyLeavesTheShopAndSettingsThenQuitsOnTheTitle()
    {
        Play play = new Play();
        play.Do("click Shop\nback");
        Assert.Equal("START", play.Text("Txt_Start"));
        Assert.Null(play.Text("Txt_Character"));
        // A back right after returning from the shop does not quit.
        Assert.DoesNotContain("Application.Quit", play.Do("back"));

        // After 70 frames and a trip to the settings, the next back on the title does quit.
        play.Do("frames 70\nclick Setting\nback\nframes 70");
        Assert.Equal("START", play.Text("Txt_Start"));

        Assert.Contains("Application.Quit", play.Do("back"));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void StringsFallBackToEnglishForALanguageTheFileLacks()
    {
        // CurrentUICulture applies to the whole thread, so the finally block restores it for the
        // tests that run afterwards.
        CultureInfo before = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
        try
        {
            Play play = new Play();

            // The stub climbs from ko-KR to its neutral parent ko, whose English name "Korean"
            // parses to SystemLanguage.Korean.
            Assert.Equal(SystemLanguage.Korean, Application.systemLanguage);
            Assert.Equal("START", play.Text("Txt_Start"));
            // The strings file has no Korean text, so the title must fall back to English without
            // logging a missing entry.
            Assert.DoesNotContain("does not exist", play.startLog);
        }
        finally
        {
            CultureInfo.CurrentUICulture = before;
        }
    }
}

/*
 * Each test builds a new Play, which resets the game's statics over a fresh preferences folder.
 * Saved writes progress and restarts so the next run reads it; Do and Until drive clicks, taps and
 * frames. Text reads what an active Text shows and returns null when none does, so a hidden label
 * and a missing label look the same. Play turns off parallel test runs, so the statics read here,
 * such as CharController.stage, belong to the current test's run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, played through the example's scenes.</summary>
public class RuleTests
{
    // Price = base + growth^(level + 1) + 100 x level (fever skills: base + 100 x (level + 1)), rounded
    // down by size and shortened to k or M.
    [Theory]
    [InlineData("COMBOZONE_LEVEL", 10, "Txt_ComboZonePrice", "2.3k")]
    [InlineData("COMBOZONE_LEVEL", 29, "Txt_ComboZonePrice", "8.19M")]
    [InlineData("GRAVITYRESISTANCE_LEVEL", 29, "Txt_GravityResistancePrice", "195k")]
    [InlineData("MAGNETICRESISTANCE_LEVEL", 29, "Txt_MagneticResistancePrice", "1.33M")]
    [InlineData("FEVERTIME_LEVEL", 4, "Txt_FeverTimePrice", "1k")]
    [InlineData("FIRSTFEVER_LEVEL", 0, "Txt_FirstFeverPrice", "600")]
    public void SkillPricesFollowTheirFormulasRoundedAndShortened(string level, int value, string label, string price)
    {
        Play play = new Play();
        play.Saved(level, value);
        play.Do("click Shop\nclick Btn_SkillRightArrow");
        // The skill pages are stepped with the arrows; if the label is not on the right page, the
        // skill sits on the left one.
        if (play.Text(label) == null)
        {
            play.Do("click Btn_SkillLeftArrow");
        }

        Assert.Equal(price, play.Text(label));
        Assert.Equal(Color.red, GameObject.Find(label).GetComponent<Text>().color);
    }

    [Fact]
    public void ComboLevelClimbsThroughTheZonesAndStepsBackOnLeavingThem()
    {
        Play play = new Play();
        play.Do("click Start\nframes 60\ntap");
        // Zone checks start only once the run is going and not in fever, so the taps below land as
        // plain zone taps.
        play.Until(() => CharController.isStarting && !CharController.isFever);

        // Excellent is the zone next to the bar; the player only gets there through Good and Great.
        play.Until(() => Math.Abs(Play.Player.transform.position.x) > 2.5f);
        // One frame after the tap lets the combo letters and value appear before they are read.
        play.Do("tap\nframes 1");
        Assert.Equal("EXCELLENT", Letters(play, 9));
        Assert.Equal("1", play.Text("Txt_ComboValue"));

        // The combo jump carries the player out of the zones; the next tap is a plain jump.
        play.Until(() => Math.Abs(Play.Player.transform.position.x) < 1f);
        // A tap far from the bar is a plain jump, so the combo text disappears and Text gives
        // null.
        play.Do("tap\nframes 1");
        Assert.Null(play.Text("Txt_ComboValue"));

        play.Until(() => Math.Abs(Play.Player.transform.position.x) > 1.5f);
        play.Do("tap\nframes 1");
        Assert.Equal("GOOD", Letters(play, 4));
    }

    [Fact]
    public void ScoreWeighsMetersHitsAndTheBestCombo()
    {
        Play play = new Play();
        play.Do("click Start\nframes 60\ntap");
        play.Until(() => CharController.isStarting && !CharController.isFever);
        play.Until(() => Math.Abs(Play.Player.transform.position.x) > 2.5f);
        play.Do("tap");
        play.Until(() => LocalManager.isGameOver, 5000);
        play.Do("frames 1");

        int meters = int.Parse(play.Text("Txt_MaxMeter").Replace(" M", ""));
        Assert.Equal("1 COMBO", play.Text("Txt_MaxCombo"));
        // The expected score is built from the shown meters; with 10 meters it is 70 + 63 + 53 =
        // 186.
        Assert.Equal((meters * 7 + 3 * 21 + 53).ToString(), play.Text("Txt_Score"));
    }

    [Fact]
    public void ContinueIsFreeInStageOneAndInertWhenTheStagePriceIsUnaffordable()
    {
        Play play = new Play();
        play.PlayUntilGameOver();
        Assert.Equal(1, CharController.stage);
        // Stage one's continue costs nothing, so the price shows X0 in white and diamonds stay at
        // 0.
        Assert.Equal("    X0", play.Text("Txt_NeedContinue"));
        Assert.Equal(Color.white, GameObject.Find("Txt_NeedContinue").GetComponent<Text>().color);
        play.Do("click Continue\nframes 10");
        Assert.True(CharController.isContinue);
        Assert.Equal(0, Global.DIAMOND);

        play = new Play();
        // The saved FIRSTFEVER_LEVEL of 30 makes this run end in stage 2, as checked below.
        play.Saved("FIRSTFEVER_LEVEL", 30);
        play.PlayUntilGameOver();
        Assert.Equal(2, CharController.stage);
        Assert.True(Global.DIAMOND < 5);
        Assert.Equal(Color.red, GameObject.Find("Txt_NeedContinue").GetComponent<Text>().color);
        play.Do("click Continue\nframes 10");
        // With fewer than 5 diamonds the click leaves isContinue false and the price unchanged.
        Assert.False(CharController.isContinue);
        Assert.Equal("    X5", play.Text("Txt_NeedContinue"));
    }

    [Fact]
    public void FreeDiamondCountdownShowsMinutesAndSecondsLeftThenFreesTheButton()
    {
        Play play = new Play();
        // The time is written in UTC in this format; 65 seconds ahead should show 01:00 to 01:05.
        play.Saved("DiamondAdTime", DateTime.UtcNow.AddSeconds(65).ToString("yyyy/MM/dd HH:mm:ss"));
        play.Do("click Shop");
        Assert.Matches("^01:0[0-5]$", play.Text("Txt_DiamondAdPrice"));
        Assert.DoesNotContain("Advertisement.Show", play.Do("click Btn_DiamondAd"));

        play.Saved("DiamondAdTime", DateTime.UtcNow.AddSeconds(-1).ToString("yyyy/MM/dd HH:mm:ss"));
        play.Do("click Shop");
        Assert.Equal("FREE", play.Text("Txt_DiamondAdPrice"));
    }

    /// <summary>
    /// Joins letters 1 to count; string.Concat turns a hidden letter's null into nothing.
    /// </summary>
    private static string Letters(Play play, int count)
    {
        return string.Concat(Enumerable.Range(1, count).Select(i => play.Text("Txt_ComboLetter_" + i)));
    }
}

/*
 * Loads the saved progress from PlayerPrefs into Global's static fields once per run, inside the
 * games-service sign-in callback. It then waits for ScenesManager to find the loading overlay
 * before hiding it and showing the banner. isDataLoaded is static, so an instance made by a later
 * scene load skips both the sign-in and the load. SaveData writes the same thirteen keys back and
 * flushes them whenever a caller asks. UnlockAchievement and ReportLeaderboard scan fixed goal
 * tables by type string and report matches to Social, and unlockedAchievements stops an
 * achievement from being reported twice in one run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Signs in to the games service, loads the saved progress into Global once per run, saves it back,
/// and reports achievements and leaderboard scores.
/// </summary>
public class GPGSActivation : MonoBehaviour
{
    /// <summary>
    /// One table entry: type is matched against the caller's type string, value is the threshold
    /// the achievement scan compares against, and id is what gets reported to Social.
    /// </summary>
    private class Goal
    {
        public string type;
        public float value;
        public string id;

        public Goal(string type, float value, string id)
        {
            this.type = type;
            this.value = value;
            this.id = id;
        }
    }

    // Achievements by type, each unlocked once the value reaches its goal, and one leaderboard per
    // reported type.
    private static readonly Goal[] achievements = new Goal[]
    {
        new Goal("coin", 1000, "achievement_coin_1000"),
        new Goal("coin", 10000, "achievement_coin_10000"),
        new Goal("coin", 100000, "achievement_coin_100000"),
        new Goal("m", 100, "achievement_m_100"),
        new Goal("m", 500, "achievement_m_500"),
        new Goal("m", 1000, "achievement_m_1000"),
        new Goal("m", 5000, "achievement_m_5000"),
        new Goal("combo", 10, "achievement_combo_10"),
        new Goal("combo", 30, "achievement_combo_30"),
        new Goal("combo", 50, "achievement_combo_50"),
        new Goal("fever", 1, "achievement_fever_1"),
        new Goal("fever", 5, "achievement_fever_5"),
        new Goal("character", 2, "achievement_character_2"),
        new Goal("character", 3, "achievement_character_3"),
    };

    /// <summary>
    /// Each leaderboard entry gives the value 0, which the leaderboard scan never reads; only the
    /// type and id matter here.
    /// </summary>
    private static readonly Goal[] leaderboards = new Goal[]
    {
        new Goal("score", 0, "leaderboard_score"),
        new Goal("m", 0, "leaderboard_m"),
        new Goal("combo", 0, "leaderboard_combo"),
    };

    /// <summary>
    /// Once set, this stays true for the rest of the run, so later scene loads keep the values
    /// already in Global, including any changed since loading.
    /// </summary>
    private static bool isDataLoaded = false;
    private static HashSet<string> unlockedAchievements = new HashSet<string>();

    private void Start()
    {
        if (isDataLoaded)
        {
            return;
        }

        // The load waits for the sign-in callback, so Global keeps its new-player values until the
        // callback fires.
        Social.localUser.Authenticate((bool success) =>
        {
            // The progress is kept on the device, so it loads whether or not the sign-in worked.
            LoadData();
            StartCoroutine(HideLoading());
        });
    }

    /// <summary>
    /// ScenesManager finds the loading overlay once its UI scene has loaded; the overlay goes and the
    /// title banner shows after that.
    /// </summary>
    private IEnumerator HideLoading()
    {
        // A Unity object converts to false while it is null or destroyed, so this yields one frame
        // at a time until ScenesManager has set the overlay.
        while (!ScenesManager.loadGoogleObject)
        {
            yield return null;
        }

        ScenesManager.loadGoogleObject.SetActive(false);
        ScenesManager.adMobManager.ShowBannerAd();
    }

    private void LoadData()
    {
        // Each read passes the current Global value as its default, so a key that was never saved
        // leaves the new-player value; on a first run, COIN stays 0.
        Global.COIN = PlayerPrefs.GetInt("COIN", Global.COIN);
        Global.DIAMOND = PlayerPrefs.GetInt("DIAMOND", Global.DIAMOND);
        Global.CHARACTER_NAME = PlayerPrefs.GetString("CHARACTER_NAME", Global.CHARACTER_NAME);
        Global.CHARACTER_EQUIPPED = PlayerPrefs.GetInt("CHARACTER_EQUIPPED", Global.CHARACTER_EQUIPPED);
        Global.CHARACTER_BOOGER_BUYING = PlayerPrefs.GetInt("CHARACTER_BOOGER_BUYING", Global.CHARACTER_BOOGER_BUYING);
        Global.CHARACTER_APPLE_BUYING = PlayerPrefs.GetInt("CHARACTER_APPLE_BUYING", Global.CHARACTER_APPLE_BUYING);
        Global.CHARACTER_WATERMELON_BUYING = PlayerPrefs.GetInt("CHARACTER_WATERMELON_BUYING", Global.CHARACTER_WATERMELON_BUYING);
        Global.CHARACTER_TOTAL_COUNT = PlayerPrefs.GetInt("CHARACTER_TOTAL_COUNT", Global.CHARACTER_TOTAL_COUNT);
        Global.COMBOZONE_LEVEL = PlayerPrefs.GetInt("COMBOZONE_LEVEL", Global.COMBOZONE_LEVEL);
        Global.GRAVITYRESISTANCE_LEVEL = PlayerPrefs.GetInt("GRAVITYRESISTANCE_LEVEL", Global.GRAVITYRESISTANCE_LEVEL);
        Global.MAGNETICRESISTANCE_LEVEL = PlayerPrefs.GetInt("MAGNETICRESISTANCE_LEVEL", Global.MAGNETICRESISTANCE_LEVEL);
        Global.FEVERTIME_LEVEL = PlayerPrefs.GetInt("FEVERTIME_LEVEL", Global.FEVERTIME_LEVEL);
        Global.FIRSTFEVER_LEVEL = PlayerPrefs.GetInt("FIRSTFEVER_LEVEL", Global.FIRSTFEVER_LEVEL);

        isDataLoaded = true;
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt("COIN", Global.COIN);
        PlayerPrefs.SetInt("DIAMOND", Global.DIAMOND);
        PlayerPrefs.SetString("CHARACTER_NAME", Global.CHARACTER_NAME);
        PlayerPrefs.SetInt("CHARACTER_EQUIPPED", Global.CHARACTER_EQUIPPED);
        PlayerPrefs.SetInt("CHARACTER_BOOGER_BUYING", Global.CHARACTER_BOOGER_BUYING);
        PlayerPrefs.SetInt("CHARACTER_APPLE_BUYING", Global.CHARACTER_APPLE_BUYING);
        PlayerPrefs.SetInt("CHARACTER_WATERMELON_BUYING", Global.CHARACTER_WATERMELON_BUYING);
        PlayerPrefs.SetInt("CHARACTER_TOTAL_COUNT", Global.CHARACTER_TOTAL_COUNT);
        PlayerPrefs.SetInt("COMBOZONE_LEVEL", Global.COMBOZONE_LEVEL);
        PlayerPrefs.SetInt("GRAVITYRESISTANCE_LEVEL", Global.GRAVITYRESISTANCE_LEVEL);
        PlayerPrefs.SetInt("MAGNETICRESISTANCE_LEVEL", Global.MAGNETICRESISTANCE_LEVEL);
        PlayerPrefs.SetInt("FEVERTIME_LEVEL", Global.FEVERTIME_LEVEL);
        PlayerPrefs.SetInt("FIRSTFEVER_LEVEL", Global.FIRSTFEVER_LEVEL);
        // The thirteen keys match LoadData's one for one, so a value saved here reads back into
        // the same field.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reports every achievement of the type whose goal the value reaches, once per run.
    /// </summary>
    public void UnlockAchievement(string type, float value)
    {
        foreach (Goal goal in achievements)
        {
            // HashSet.Add returns false for an id already present, and it runs only after both
            // other checks pass; UnlockAchievement("coin", 12000) reports the 1000 and 10000
            // goals, and a later call with 15000 reports nothing.
            if (goal.type == type && value >= goal.value && unlockedAchievements.Add(goal.id))
            {
                // 100.0 reports the achievement as complete; by now the id is already in the set,
                // whatever the report's outcome.
                Social.ReportProgress(goal.id, 100.0, (bool success) => { });
            }
        }
    }

    public void ReportLeaderboard(string type, long value)
    {
        foreach (Goal board in leaderboards)
        {
            // The leaderboard and achievement tables are scanned separately, so "m" can match
            // both; ReportLeaderboard("m", 620) sends 620 to leaderboard_m, and a type in no table
            // sends nothing.
            if (board.type == type)
            {
                Social.ReportScore(value, board.id, (bool success) => { });
            }
        }
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievement()
    {
        Social.ShowAchievementsUI();
    }
}

/*
 * Wraps Unity's Social API. Auth logs in and records the result, and ReportScore sends the depth
 * and kill high scores from the saved RankingData. Achievements are sent by indexing a table of
 * Google Play Games ids with the ACHIEVEMENT value. Every send only logs its success flag and is
 * not retried.
 */
using UnityEngine;

/// <summary>
/// ランキング (リーダーボード) と実績。Unity の Social API 経由で GPGSIds の ID に送る
/// </summary>
public static class RankingUtility
{
    // ACHIEVEMENT の順に並べること
    private static string[] AchievementIds = {
        GPGSIds.achievement_clear_easy_cave,        // Clear_Easy
        GPGSIds.achievement_clear_normal_cave,      // ClearNormal
        GPGSIds.achievement_clear_hard_cave,        // ClearHard
        GPGSIds.achievement_kill_500_monsters,      // Kill_500
        GPGSIds.achievement_kill_1000_monsters,     // Kill_1000
        GPGSIds.achievement_unlock_all,             // UnlockAll
    };

    /// <summary>
    /// ログイン。結果は GameArchive.m_IsLogin に入る
    /// </summary>
    public static void Auth()
    {
        Social.localUser.Authenticate(_success =>
        {
            // The callback arrives asynchronously, so m_IsLogin keeps its previous value until
            // then.
            GameArchive.I.m_IsLogin = _success;
            Debug.Log("ランキングログイン : " + _success);
        });
    }

    /// <summary>
    /// 深度 (ランキング1位の m_DeepScore) と討伐数 (m_KillTop) のハイスコアを送る
    /// </summary>
    public static void ReportScore()
    {
        // The two simulator boards are not sent here; they only go out through
        // ReportScoreFromType.
        ReportScoreFromType(LEADERBOARD.DeathCave);
        ReportScoreFromType(LEADERBOARD.KillMonster);
    }

    /// <summary>
    /// セーブされたハイスコアをそのリーダーボードに送る
    /// </summary>
    public static void ReportScoreFromType(LEADERBOARD _type)
    {
        // Reads the save data directly, so the scores are whatever LocalDataMgr currently holds.
        RankingData data = LocalDataMgr.I.m_RankingData;
        switch (_type)
        {
            case LEADERBOARD.DeathCave:
                // ランキングはスコアの高い順なので先頭がハイスコア。誰もいなければ送らない
                if (data.m_RankerDeepleParam.Count <= 0) return;
                Report(data.m_RankerDeepleParam[0].m_DeepScore, GPGSIds.leaderboard_depth_of_reach__death_cave);
                break;
            case LEADERBOARD.KillMonster:
                Report(data.m_KillTop, GPGSIds.leaderboard_kill_monsters);
                break;
            // シミュレータのベストタイム (秒) は、タイムのリーダーボードの単位のミリ秒で送る
            case LEADERBOARD.CoinShort:
                // Example: a best time of 12.3456 seconds becomes 12346 milliseconds after
                // rounding.
                Report((long)System.Math.Round(data.m_SimulaterHighScoreShort * 1000.0), GPGSIds.leaderboard_simulator_30_coins);
                break;
            case LEADERBOARD.CoinMid:
                Report((long)System.Math.Round(data.m_SimulaterHighScoreMid * 1000.0), GPGSIds.leaderboard_simulator_50_coins);
                break;
        }
    }

    private static void Report(long _score, string _id)
    {
        Social.ReportScore(_score, _id, _success => Debug.Log("スコア送信 " + _id + " " + _score + " : " + _success));
    }

    /// <summary>
    /// 実績の進み具合 (%) を送る
    /// </summary>
    public static void ReportProgress(ACHIEVEMENT _type, float _percent)
    {
        string id = AchievementIds[(int)_type];
        Social.ReportProgress(id, _percent, _success => Debug.Log("実績送信 " + id + " " + _percent + " : " + _success));
    }

    public static void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    public static void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }
}

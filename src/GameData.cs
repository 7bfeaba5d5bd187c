/*
 * Serializable record of account-wide progress: reached layers, Dep, crystals, memory points,
 * persistent skills and upgrade levels, clear flags and shop refresh flags. The field initializers
 * are the values for a brand-new save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameData
{
    //到達レイヤー(0でもゲーム内で１レイヤーとして扱う)
    public int ReachLayer =1;

    //最後に潜った時の、到達レイヤー数
    public int m_LastReachLayer = 1;

    //デプ
    public int Dep = 500;

    //デプルメモリー
    public int m_MemoryTalent = 5;
    public int m_MemorySkill = 5;
    public int m_MemoryItem = 5;

    //デプスコア
    public int m_BaseCrystalPoint;

    //クリスタル
    public int m_HaveCrystal = 1;

    //生まれながらにして習得している
    public List<SkillStruct> m_PersistentLearnedSkill = new List<SkillStruct>();

    //どっかパラメータアップショップのレベル
    public int[]   m_PersistentParamUpLevelNum = new int[Enum.GetValues(typeof(PARAMATER_UP_TYPE)).Length];

    //クリアここまでやったか
    public bool m_CleardMainDIve = false;

    //各ジャンルクリアフラグ
    public bool m_EasyClear = false;
    public bool m_NormalClear = false;
    public bool m_HardClear = false;

    //ロックキャラ解除した
    public bool m_UnlockAll = false;

    //広告を表示するための潜水回数記録
    public int m_CountDiveForInterStitial = 0;

    //ショップ関係
    public bool m_WillUpdateShop = true;
    /// <summary>
    /// GameArchive.AllowUpdateShop sets these flags to true. They all start true, so every shop
    /// refreshes on a fresh save.
    /// </summary>
    public bool m_WillUpdateSkillLesson = true;
    public bool m_WillUpdateRecommend = true;
    public bool m_WillUpdateCraftman = true;
    public bool m_WillUpdateRewardTv = true;

    public bool m_AlreadyGetFirstClearBox = false;

    //リワードのテレビシーン見たかどうか（TVの再生完了コールバック
    public bool m_CanGetRewardTv = true;            //リコメちゃんが入ってるテレビを見れるかどうか

}

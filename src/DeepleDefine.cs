/*
 * Holds fixed values and tables for deeples: hire costs, rarity thresholds, stat gains per level,
 * and stat names and level-up messages in English and Japanese. The stat arrays share one order,
 * hp through length, so a given index means the same stat in the gain table, both name arrays and
 * both message arrays. GetRandomTalentNum uses Unity's Random to roll a talent count for each hire
 * type.
 */
using UnityEngine;


/// <summary>
/// DEEPLEに関する定数などが定義されているクラス
/// </summary>
public static class DeepleDefine
{
    /// <summary>
    /// 錬成マシン画面でロボットを完成させる際に使用するデバイスパーツ数
    /// </summary>
    public static int RobotBodyNo
    {
        get { return 8; }
    }

    public static int DEFAULT_HP
    {
        get { return 10; }
    }

    public static int DEFAULT_STAMINA
    {
        get { return 100; }
    }

    /// <summary>
    /// ステータスが上昇する上限レベル
    /// </summary>
    public static int PARAM_UP_LEVEL_MAX
    {
        get { return 10; }
    }

    /// <summary>
    /// 所持できるタレントの上限数
    /// </summary>
    public static int HAVE_TALENT_MAX
    {
        get { return 5; }
    }

    /// <summary>
    /// Deepleの各パーツ数
    /// </summary>
    public static int[] DEEPLE_PARTS_NUM = new int[] { 10, 16, 10, 9 };     //頭キャラ　顔 体 足

    /// <summary>
    /// Deepleの雇用価格
    /// </summary>
    public static int[] HIRE_COST = new int[] { 0, 300, 1000, 1000, 2500 };
    
    public static int GetHireCost(HIRE_TYPE _type)
    {
        // Indexed by hire type as int. The five costs cover integer values 0 to 4.
        return HIRE_COST[(int)_type];
    }


    /// <summary>
    /// Walks the thresholds in order and keeps the last rarity the cost reaches, stopping at the
    /// first threshold it misses, so the thresholds must rise. Indices 0 and 1 are both -99999, so
    /// any cost of -99999 or more reaches at least rarity 1. For example, 6500 reaches 2500 and
    /// 6000 but not 8000, which gives rarity 3.
    /// </summary>
    public static DEEPLE_RARITY GetDeepleRariry(int _hireCost)
    {
        DEEPLE_RARITY rarity = DEEPLE_RARITY.Common;
        // The loop runs once per enum value, so RARITY_FLUGS needs at least as many entries as
        // DEEPLE_RARITY has values.
        for (int i = 0; i < System.Enum.GetValues(typeof(DEEPLE_RARITY)).Length; i++)
        {
            if (_hireCost >= RARITY_FLUGS[i])
            {
                rarity = (DEEPLE_RARITY)i;
            }
            else
            {
                break;
            }
        }

        return rarity;
    }

    public static int[] RARITY_FLUGS = new int[]
    {
        -99999,
        -99999,
        2500,
        6000,
        8000
    };

    /// <summary>
    /// タレントの基礎所持数
    /// （ボランティアは特別）
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public static TalentNumData GetRandomTalentNum(HIRE_TYPE _type)
    {
        int talentNum = 0;
        int goodNum = 0;

        // Integer Random.Range excludes the upper bound. Volunteer and unlisted types get 1 or 2
        // talents, Pro gets 2 or 3, Master 3 or 4, Genius 4 or 5, and Recommnend 3 to 5. Solid
        // always gets exactly 1 talent, which is also its good one.
        switch (_type)
        {
            case HIRE_TYPE.volunteer:
            default:
                talentNum = Random.Range(1, 3);
                goodNum = 0;
                break;
            case HIRE_TYPE.Pro:
                talentNum = Random.Range(2, 4);
                goodNum = 1;
                break;
            case HIRE_TYPE.Solid:
                talentNum = 1;
                goodNum = 1;
                break;
            case HIRE_TYPE.Master:
                talentNum = Random.Range(3, 5);
                goodNum = 2;
                break;
            case HIRE_TYPE.Genius:
                talentNum = Random.Range(4, 6);
                goodNum = 2;
                break;
            case HIRE_TYPE.Recommnend:
                talentNum = Random.Range(3, 6);
                goodNum = 2;
                break;
        }

        return new TalentNumData(talentNum, goodNum);
    }


    //パラメータのDEFAULT値から1レベルアップ当たりの上昇量
    public static float[] ParamaterUpValues = new float[]
    {
        1f,     //hp→1
        4f,     //stamina→4
        0.02f,     //bravery→add速度（*-1）
        0.02f,     //strong→高速時間減
        0.2f,   //rope→ステージクリア時増加値
        1f,     //bagsize→1
        0.03f,     //dex→スキルクールタイム減少値
        0.1f,   //luck→0.1
        0.15f,    //nightview→0.15
        0.02f,    //int→0.02
        0.1f    //length→0.1f
    };

    /// <summary>
    /// Eleven labels in the shared stat order; the last one is the punch length stat.
    /// </summary>
    public static string[] PARAMATER_IMAGE_NAME_EN = new string[]
    {
        "MAXHP",
        "STAMINA",
        "BRAVERY",
        "STRONG",
        "ROPESKILL",
        "BACKPACK SIZE",
        "DEX",
        "LUCK",
        "NIGHTVIEW",
        "INT",
        "LENGTH"    //パンチ長
    };

    public static string[] PARAMATER_IMAGE_NAME_JP = new string[]
    {
        "体力",
        "スタミナ",
        "勇敢さ",
        "筋力",
        "ロープ技術",
        "鞄の大きさ",
        "器用さ",
        "運の良さ",
        "夜目",
        "利口さ",
        "手足の長さ"    //パンチ長
    };


    /// <summary>
    /// Eleven messages, one per stat, in the same order as the name arrays.
    /// </summary>
    public static string[] PARAMATER_LEVEL_UP_TEXT_JP = new string[]
    {
        "体力がついて、我慢の限界が少し先になった。",
        "スタミナがつき、ふんばりがきくようになった。",
        "勇気がみなぎる。より深く潜る事に怖れはない。",
        "腕力がつき、ロープを登るのが少し楽しくなった。",
        "よりロープを上手に扱えるようになった。",
        "鞄に物を詰め込むのが上手になった。",
        "技を上手に扱えるようになった。",
        "なんて幸運だ。",
        "なんだか暗いところでも見えちゃう。",
        "経験から学べる力が身についた。",
        "手足が少し伸びた気がする。"
        
    };

    /// <summary>
    /// English messages that match the Japanese array entry by entry at the same index.
    /// </summary>
    public static string[] PARAMATER_LEVEL_UP_TEXT_EN = new string[]
    {
        "Increased Hp.",
        "Increased Stamina.",
        "Increased Bravery.　The descent speed got faster.",
        "Increased Strong. The rising speed got faster.",
        "Increased Rope Skill.",
        "Increased Backpack slot.",
        "Increased Dexterity. Skill's coolTime got faster.",
        "Increased Luck.",
        "Increased NightEye.",
        "Increased Acquisition EXP.",
        "Increased Punch length"
    };
}

/*
 * Holds game-wide tuning values and small helpers. Most members are fixed numbers behind getter
 * properties, or public arrays indexed by an enum cast to int, so each array's order must match
 * its enum's declaration order. A few members compute their value from master stage data, the save
 * archive's region or selected deeple, or Unity's Random, and these are evaluated again on every
 * read. The stage and layer name helpers build display text in Japanese for the Japanese region
 * and in English for every other region.
 */
using UnityEngine;

/// <summary>
/// ゲーム内で使用する定数などが定義されているクラス
/// </summary>
public static class CommonDefine
{
    public static string STORE_URL_ANDROID
    {
        get
        {
            return "https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID";
        }
    }

    public static string STORE_URL_IOS
    {
        get
        {
            return "https://itunes.apple.com/us/app/YOUR_APP_NAME/idYOUR_IOS_APP_ID?l=ja&ls=1&mt=8";
        }
    }

    //ダンジョンの最終ステージNoのレイヤーNo
    public static int LAST_LAYER_NO
    {
        get
        {
            // The last row of the stage table, id Count - 1, is taken as the final stage, and its
            // Layer is returned. This relies on stage ids running from 0 to Count - 1. The lookup
            // is repeated on every read.
            uint lastStageId = (uint)MasterData.I.GetAllStageParam().param.Count - 1;
            Entity_StageParam.Param lastStageParam = MasterData.I.GetStageParamFromId(lastStageId);
            return lastStageParam.Layer;
        }
    }

    /// <summary>
    /// 潜水中のコインの価値
    /// </summary>
    public static int CoinValueInDiving
    {
        get
        {
            return 1;    //1枚1金
        }
    }


    /// <summary>
    /// 当該レイヤーのブロックにコインがある割合
    /// </summary>
    /// <param name="_layerNo"></param>
    /// <param name="_difficulty"></param>
    /// <returns></returns>
    public static float BlockHaveCoinRate(int _layerNo, DIFFICULTY _difficulty)
    {
        int haveRate = 30;

        // Since 10 * layer is always even, this is simply 5 per layer. For example, layer 3 on
        // Hard gives 30 + 15 + 20 = 65, and layer 0 on Easy gives the base 30. Values outside the
        // three difficulties fall into the Easy/default branch.
        int rateByLayer = ((10 * _layerNo) / 2);
        switch (_difficulty)
        {
            case DIFFICULTY.Easy:
            default:
                break;
            case DIFFICULTY.Normal:
                rateByLayer += 10;
                break;
            case DIFFICULTY.Hard:
                rateByLayer += 20;
                break;
        }
        haveRate += rateByLayer;

        return haveRate;
    }

    //boss出現可能性があるブロックを設定するレイヤーNoの最小値
    public static int MinLayerNoComeBoss
    {
        get
        {
            return 5;
        }
    }

    public static float RateComeBoss
    {
        get
        {
            return 6f;
        }
    }

    public static float GetReachRewardRate(REACH_REWARD _rewardType)
    {
        float weight = 0f;

        float[] rate = new float[] {    0.5f,
                                        4f,
                                        10f,
                                        60f,
                                        3f,
                                        4f,
                                        2f,
                                        1.5f,
                                        2f,
                                        0f};    //dp枚数から算出した重さ

        // Returns the weight at the enum's integer position. The tenth entry is 0, and any value
        // past the tenth entry throws IndexOutOfRangeException.
        weight = rate[(int)_rewardType];

        return weight;
    }

    /// <summary>
    /// reachブロックにある報酬の量変動値を返す
    /// </summary>
    /// <returns></returns>
    public static int GetReachRewardDepValue()
    {
        int standardAdd = 15;
        int plusOrMinus = Random.Range(1,6);        //1〜5

        // The result is one of 15, 30, 45, 60 or 75.
        int addValue = standardAdd * plusOrMinus;

        return addValue;
    }

    /// <summary>
    /// Layer 7 gives 1 + 7/3 = 3, and layers 12 and up reach the cap of 5. The lower clamp only
    /// matters for negative layers: layer -3 gives 0, which is raised to 1.
    /// </summary>
    public static int GetReachRewardNumFromLayer(int layer)
    {
        int rewardNum = 1;
        rewardNum += layer / 3;
        rewardNum = Mathf.Clamp(rewardNum, 1, 5);
        return rewardNum;
    }

    /// <summary>
    /// Same curve as GetReachRewardNumFromLayer, but it starts at 2 and is capped at 7. Layer 7
    /// gives 4, and layers 15 and up give 7.
    /// </summary>
    public static int GetWatchReachRewardNumFromLayer(int layer)
    {
        int rewardNum = 2;
        rewardNum += layer / 3;
        rewardNum = Mathf.Clamp(rewardNum, 1, 7);
        return rewardNum;
    }
    //deeple解雇時に得られるdep数
    public static int COST_DISMISS_DEEPLE
    {
        get
        {
            return 200;
        }
    }
    //レベルアップ時にもらえるmakeパラメータアップ値
    public static int LevelUpRewardMakeParamUp
    {
        get { return 4; }
    }
    //バックパックのデフォルトスロット数
    public static int BACKPACK_SLOT_DEFAULT
    {
        get { return 8; }
    }

    /// <summary>
    /// 死亡情報の保存数
    /// </summary>
    public static int DEATH_DATA_MAX
    {
        get { return 10; }
    }
    /// <summary>
    /// 大宝にあたる確率
    /// </summary>
    public static int BIG_TREASURE_LAYER_RATE
    {
        get { return 2; }
    }
    /// <summary>
    /// 天才タレントを変容できる確率
    /// </summary>
    public static int CHANGE_TALENT_SUCCESS_RATE
    {
        get { return 20; }
    }

    /// <summary>
    /// レイヤーから得られるクリスタル数
    /// </summary>
    public static int GetAddCrystal(int _layer)
    {
        // Uses integer division, so remainders are dropped. On Easy (divide by 3) layer 7 gives 2
        // crystals; on any other difficulty (divide by 2) it gives 3. The difficulty comes from
        // the archive's selected deeple.
        int crystal = 0;
        int divide = 2;
        if (GameArchive.I.GetSelectedDeepleParam().m_MyDifficulty == DIFFICULTY.Easy)
        {
            divide = 3;
        }
        crystal = _layer / divide;
        return crystal;
    }

    /// <summary>
    /// クリスタルの所持上限
    /// </summary>
    public static int HAVE_CRYSTAL_MAX
    {
        get { return 999; }
    }

    public static int CRYSTAL_POINT_MAX
    {
        get { return 20; }
    }

    /// <summary>
    /// ストレージの拡張数
    /// </summary>
    public static uint ADD_STORAGE_SLOT
    {
        get { return 5; }
    }
    /// <summary>
    /// ストレージの数の上限
    /// </summary>
    public static uint STORAGE_SLOT_MAX
    {
        get { return 100; }
    }

    /// <summary>
    /// ランキングに載るDeepleの数
    /// </summary>
    public static int RANKING_DEEPLE_MAX
    {
        get { return 5; }
    }

    /// <summary>
    /// 防具の価値を算出する
    /// </summary>
    public static int GetArmorValue(ArmorData _data)
    {
        // Durability counts quadratically: durability 3 adds 3 * (40 + 3 * 20) = 300. Protection
        // adds 100 plus 40 for each point above the minimum of 5, so protection 10 adds 300. Each
        // armor skill then adds its buy value times its level, divided by 3.
        int value = 0;
        value += _data.m_Durability * (40 + _data.m_Durability * 20);
        value += 100 + (_data.m_ProtectionRatio - ARMOR_INIT_PROTECTION_MIN) * 40;
        if (_data.m_ArmorSkill.Count > 0)
        {
            for (int i = 0; i < _data.m_ArmorSkill.Count; i++)
            {
                Entity_SkillParam.Param skillParam = MasterData.I.GetSkillParamFromId(_data.m_ArmorSkill[i].id);
                // Skill ids with no master data row add nothing instead of stopping the sum.
                if (skillParam == null)
                {
                    continue;
                }
                // The multiplication happens before the integer division. For example, buy value
                // 100 at level 2 adds 200 / 3 = 66.
                value += skillParam.BuyValue * _data.m_ArmorSkill[i].level / 3;
            }
        }
        return value;
    }


    /// <summary>
    /// 記憶を作るために必要なタレントコスト
    /// </summary>
    public static int TalentCostToMemory
    {
        get { return 1000; }
    }
    /// <summary>
    /// 記憶を作るために必要なスキルコスト
    /// </summary>
    public static int SkillCostToMemory
    {
        get { return 1500; }
    }
    /// <summary>
    /// 記憶を作るために必要なアイテムコスト
    /// </summary>
    public static int ItemCostToMemory
    {
        get { return 1000; }
    }
    /// <summary>
    /// 記憶の上限
    /// </summary>
    public static int HaveMemoryMax
    {
        get { return 99; }
    }
    //記憶マシン利用に必要な消費数
    public static int CostMemoryForMachine
    {
        get { return 5; }
    }


    public static int GetDepFromWonder
    {
        get
        {
            // The starting 200 is always overwritten. Each read rolls again and returns 200, 300
            // or 400.
            int point = 200;

            int standard = 100;
            int multi = Random.Range(2, 5);       //2〜4

            point = standard * multi;

            return point;
        }
    }

    public static int REWARD_DEP_FROM_TV
    {
        get
        {
            int point = 100;

            int standard = 100;
            // The upper bound is excluded, so multi is 2 to 5 and each read returns 200, 300, 400
            // or 500.
            int multi = Random.Range(2, 6);

            point = standard * multi;

            return point;
        }
    }

    public static int REWARD_CRISTAL_RATE_FROM_TV
    {
        get
        {
            return 20;
        }
    }

    /// <summary>
    /// 広告発生間隔
    /// </summary>
    public static int AD_TRIGGER_COUNT_DIVE
    {
        get
        {
            return 4;
        }
    }


    /// <summary>
    /// 雇用タイプの配列
    /// </summary>
    public static HIRE_TYPE[] SelectHireTypeArray{
        get
        {
            // A new array is built on every read, so a caller can change its copy without
            // affecting later reads.
            HIRE_TYPE[] types = new HIRE_TYPE[] {   HIRE_TYPE.Genius,
                                                    HIRE_TYPE.Master,
                                                    HIRE_TYPE.Pro,
                                                    HIRE_TYPE.volunteer};
            return types;
        }
    }

    /// <summary>
    /// 記憶マシンで雇用されるDeepleの
    /// HireType選出ベース割合
    /// </summary>
    public static float[] MemoryMachineHireTypeRateBase
    {
        get
        {
            // Like SelectHireTypeArray, this builds a fresh three-element array on each read.
            float[] rates = new float[]{
                5f,
                10f,
                20f
            };
            return rates;
        }
    }

    public static float AddHireTypeRateMemoryMachine
    {
        get
        {
            return 2f;
        }
    }

    public static int ARMOR_LIST_NUM_CRAFTMAN
    {
        get { return 5; }
    }

    public static int SKILLED_ARMOR_RATIO
    {
        get { return 30; }
    }
    public static int ARMOR_INIT_DURABILITY_MAX
    {
        get { return 6; }
    }
    public static int ARMOR_INIT_DURABILITY_MIN
    {
        get { return 1; }
    }
    public static int ARMOR_INIT_PROTECTION_MAX
    {
        get { return 25; }
    }
    public static int ARMOR_INIT_PROTECTION_MIN
    {
        get { return 5; }
    }
    public static int ARMOR_ADD_SKILL_MAX
    {
        get { return 1; }
    }
    public static int ARMOR_DURABILITY_MAX
    {
        get { return 10; }
    }
    public static int ARMOR_PROTECTION_MAX
    {
        get { return 30; }
    }
    /// <summary>
    /// 固定のステージが秘密ステージ
    /// （行方不明になる）
    /// になる可能性
    /// </summary>
    public static float STAGE_TYPE_SECRET_RATE
    {
        get { return 20f; }
    }

    //宝生成時のアイテムドロップ確率
    private static float[] DropRate = new float[] { 1.5f, 3f, 7.0f};     //COMMON,RARE,EPIC
    public static float GetDropRate(DROP_ITEM_RARITY _dropRarity)
    {
        // Indexed by the rarity's integer value; only indices 0 to 2 exist.
        return DropRate[(int)_dropRarity];
    }


    /// <summary>
    /// プレイヤーが長押しと認定する時間
    /// </summary>
    public static float TIME_LONG_TAP_TRIGGER = 0.5F;


    /// <summary>
    /// シーン名を定数で取得
    /// </summary>
    /// <param name="_scene"></param>
    /// <returns></returns>
    public static string GetSceneString(SCENE _scene)
    {
        // These strings are the scene asset names, so renaming a scene means changing them here.
        // NONE and unknown values log an error and return the start scene's name.
        switch (_scene)
        {
            case SCENE.NONE:
            default:
                Debug.LogError("存在しないシーンが渡されました");
                return "Scene_GameStart";
            case SCENE.GAME_START:
                return "Scene_GameStart";
            case SCENE.DIVE:
                return "Scene_Dive";
            case SCENE.BASE_CAMP:
                return "Scene_BaseCamp";
            case SCENE.DiveMap:
                return "Scene_DiveMap";
                                            case SCENE.Title:
                                                return "Scene_Opening";
            case SCENE.Ending:
                return "Scene_Ending";
        }
    }

    /// <summary>
    /// These four difficulty tables are indexed by difficulty as int, in the order given by their
    /// element comments. Their fourth slot belongs to the combined Easy + Hard mode.
    /// </summary>
    public static float[] SpawnEnemyRateFromDifficulty = new float[]
    {
        1f,     //EASY
        0.6f,   //NORMAL
        1f,     //HARD
        1f      //EASY + HARD
    };

    public static float[] GetExpRateFromDifficulty = new float[]
    {
        1f,     //Easy
        0.6f,   //Nrm
        1f,     //Hrd
        1.2f    //Easy + Hard
    };

    public static float[] GetDepRateFromDifficulty = new float[]
    {
        1f,     //Easy
        0.8f,   //Nrm
        1f,     //Hrd
        1f      //Ez + Hd
    };

    public static float[] GetBtreasureRateFromDifficulty = new float[]
    {
        1f,     //Easy
        0f,     //Nrm
        1f,     //Hrd
        1.2f    //Ez + Hd
    };


    /// <summary>
    /// ステージ名を表示用の文字列にする
    /// </summary>
    /// <param name="_stageId"></param>
    /// <returns></returns>
    public static string GetStageName(uint _stageId, bool _isSimple = false, bool _isLost = false)
    {
        string nameStr = string.Empty;
        Entity_StageParam.Param param = MasterData.I.GetStageParamFromId(_stageId);
        
        if (_isSimple)
        {
            string layer = param.Layer.ToString();
            string level = param.Level.ToString();
            if (_isLost)
            {
                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    level = param.Level + " 行方不明";
                }
                else
                {
                    level = param.Level + " Lost";
                }
            }
            else if (param.Level == 1)
            {
                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    level = "拠点";
                }
                else
                {
                    level = "Base Camp";
                }
            }

            // For example, layer 3 level 2 gives "3 - 2", and layer 3 level 1 that is not lost
            // gives "3 - Base Camp" in English.
            nameStr = layer + " - " + level;
        }
        else
        {
            string layer;
            string level;
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                layer = "第" + param.Layer.ToString() + "層";
                level = param.Level.ToString() + "区";
            }
            else
            {
                layer = "Layer" + param.Layer.ToString();
                level = "Level" + param.Level.ToString();
            }


            if (_isLost)
            {
                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    level = param.Level + "区で行方不明";
                }
                else
                {
                    level = param.Level + " Lost";
                }
            }
            else if (param.Level == 1)
            {
                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    level = "拠点";
                }
                else
                {
                    level = "Base Camp";
                }
            }

            nameStr = layer + " " + level;
        }

        return nameStr;
    }

    /// <summary>
    /// The Japanese region gives the number followed by the layer character. Other regions give
    /// "LAYER 4", or "LAYER" and the number on two lines when _return is true.
    /// </summary>
    public static string GetLayerName(int _layer, bool _return = false)
    {

        string layerStr = string.Empty;
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            layerStr = _layer + "層";
        }
        else
        {
            if (_return)
            {
                layerStr = "LAYER\n" + _layer;
            }
            else
            {
                layerStr = "LAYER " + _layer;
            }
        }

        return layerStr;
    }
}


/// <summary>
/// タレントの数を決めるときに使われる構造体
/// </summary>
public struct TalentNumData
{
    /// <summary>
    /// Pairs a total talent count with how many of those talents are good.
    /// DeepleDefine.GetRandomTalentNum builds one for each hire type.
    /// </summary>
    public TalentNumData(int _talentNum, int _goodTalentNum)
    {
        TalentNum = _talentNum;
        GoodTalentNum = _goodTalentNum;
    }

    public int TalentNum;
    public int GoodTalentNum;
}

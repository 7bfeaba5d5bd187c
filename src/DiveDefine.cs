/*
 * Holds tuning values for a dive: block counts and meters per block, enemy spawn and delete
 * limits, per-layer stage effects and boss behaviour, boss HP, and boss-battle spawn intervals.
 * Most layer lookups index an array by layer number after clamping it to the final layer from
 * CommonDefine and to the array's length. The temporary HP helpers work together through
 * PlayerPrefs: SaveDeepleTtempHp stores a value per deeple and DeleteAllDeepleTtempHp resets every
 * key to -1. CompareHpNowAndTemp treats a negative value as not saved; otherwise it returns the
 * lower of the stored and current HP.
 */
using UnityEngine;

/// <summary>
/// ダンジョン潜水に関する定数が定義されているクラス
/// </summary>
public static class DiveDefine
{
    /// <summary>
    /// 1ブロック進むごとに増加する潜り度の値
    /// </summary>
    private static int MATER_PER_BLOCK = 20;

    /// <summary>
    /// ステージブロック数
    /// </summary>
    private static int ALL_BLOCK_NUM = 21;
    public static int GetAllBlockInResource() { return ALL_BLOCK_NUM; }

    /// <summary>
    /// ダンジョン進行度
    /// 敵が削除される高さ座標
    /// </summary>
    private static int DELETE_ENEMY_POS = 30;
    public static int GetDeleteEnemyPos() { return DELETE_ENEMY_POS; }

    /// <summary>
    /// 潜水中に自キャラが左右どちらにいるかを入れ替える操作に
    /// かかる時間
    /// </summary>
    private static float TIME_PLAYER_CHANGE_SIDE = 0.75f;
    public static float TimePlayerChangeSide() { return TIME_PLAYER_CHANGE_SIDE; }

    /// <summary>
    /// 敵が生成されるまでの時間のMax値（サーチ型）
    /// </summary>
    public static float TimeSpawnEnemyMaxLong
    {
        get { return 30f; }
    }

    /// <summary>
    /// 敵生成の最小値
    /// </summary>
    public static float TimeSpawnEnemyMinLong
    {
        get { return 4f; }
    }

    /// <summary>
    /// ボスバトル時の猶予時間（MAX)
    /// </summary>
    public static float TimeSpawnEnemyMaxBoss
    {
        get { return 10f; }
    }

    /// <summary>
    /// ボスバトル時の猶予時間（MIN)
    /// </summary>
    public static float TimeSpawnEnemyMinBoss
    {
        get { return 0.5f; }
    }

    /// <summary>
    /// 敵スプライトの表示順（通常）
    /// </summary>
    public static int ENEMY_SPRITE_ORDER_DEFAULT
    {
        get { return 1; }
    }

    /// <summary>
    /// 敵スプライトの表示順（敵が見える状態）
    /// </summary>
    public static int ENEMY_SPRITE_ORDER_SEE_ENEMY
    {
        get { return 120; }
    }

    /// <summary>
    /// ボスバトルが始まるレイヤーNo
    /// </summary>
    public static int BOSS_BATTLE_START_LAYER_NO
    {
        get { return 5; }
    }

    private static STAGE_EFFECT[] StageEffectArray = new STAGE_EFFECT[]
    {
        STAGE_EFFECT.None,
        STAGE_EFFECT.Dust,
        STAGE_EFFECT.Dust,
        STAGE_EFFECT.Snow,
        STAGE_EFFECT.Aqua,
        STAGE_EFFECT.Gear,
        STAGE_EFFECT.Lava,
        STAGE_EFFECT.Eye,
        STAGE_EFFECT.Chaos,
        STAGE_EFFECT.Love,
        STAGE_EFFECT.Star
    };
    /// <summary>
    /// レイヤーごとのステージエフェクトの名前
    /// </summary>
    private static string[] StageEffectName = new string[] {    string.Empty,
                                                                "DustEffect",
                                                                "SnowEffect",
                                                                "AquaEffect",
                                                                "GearEffect",
                                                                "LaveEffect",
                                                                "EyeEffect",
                                                                "ChaosEffect",
                                                                "LoveEffect",
                                                                "StarEffect"};
    /// <summary>
    /// Layers past the type table's last index get a new, empty GameObject, which Unity places in
    /// the active scene, rather than a loaded effect. For other layers, the layer picks an effect
    /// type, and that type's integer value picks the resource name. A negative layer throws.
    /// </summary>
    public static GameObject GetStageEffectFromLayerNo(int _layerNo)
    {
        GameObject effect = null;
        if (_layerNo > StageEffectArray.Length - 1)
        {
            return new GameObject();
        }

        STAGE_EFFECT type = StageEffectArray[_layerNo];

                        string path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.StageEffect) + StageEffectName[(int)type];
        effect = LoadResource.LoadAt<GameObject>(path);

        return effect;
    }

    public static int GetStageBlockNoMax(int _layer)
    {
        // Layers 1 to 8 have their own block counts, rising from 10 to 21. Every other layer,
        // including 0 and negative ones, gets ALL_BLOCK_NUM, which is also 21.
        switch(_layer)
        {
            default:
                return ALL_BLOCK_NUM;
            case 1: //行き止まり3
                return 10;
            case 2: //直線大
                return 11;
            case 3:     //直線L
                return 12;
            case 4:     //直線小
                return 13;
            case 5:     //?★
                return 15;
            case 6:     //狭いエリア
                return 17;
            case 7:     //遺跡へ
                return 19;
            case 8:     //宝庫へ
                return 21;
        }
    }

    public static float DANGER_DIVE_ENEMY_RATE { get { return 1.3f; } }


    public static float RecoveryHpInRescueRate
    {
        get
        {
            return 0.5f;
        }
    }

    public static int GetMaterPerBlock()
    {
        return MATER_PER_BLOCK;
    }


    private static BossActType[] BossAtcArray = new BossActType[]
    {
        BossActType.None,                   //1
        BossActType.ShoutAndStep,           //2
        BossActType.None,                   //3
        BossActType.FindTheHole,                   //4
        BossActType.None,                   //5
        BossActType.Battle,                   //6
        BossActType.None,                   //7      
        BossActType.None,                 //8
        BossActType.Battle,                 //9
        BossActType.None,                 //10
        BossActType.Battle,                 //11
    };

    public static BossActType GetBossActType(int _layer)
    {
        BossActType type = BossActType.None;

        // The layer is clamped first to the final layer from master data and then to the last
        // index of BossHpArray. BossHpArray and BossAtcArray both hold eleven entries. For
        // example, with a final layer of 10, layer 12 becomes 10 and returns Battle. A negative
        // layer throws.
        if(_layer > CommonDefine.LAST_LAYER_NO)
        {
            _layer = CommonDefine.LAST_LAYER_NO;
        }

        if(_layer >= BossHpArray.Length)
        {
            _layer = BossHpArray.Length - 1;
        }

        type = BossAtcArray[_layer];

        return type;
    }


    private static int[] BossHpArray = new int[]
    {
        130,
        140,
        150,
        160,
        180,
        200,
        230,
        260,
        280,
        300,
        330
    };

    /// <summary>
    /// Uses the same two clamps as GetBossActType; the starting 100 is always overwritten. With a
    /// final layer of 10, layer 4 gives 180 and layer 15 gives 330.
    /// </summary>
    public static int BossHP(int _layer)
    {
        int hp = 100;

        if (_layer > CommonDefine.LAST_LAYER_NO)
        {
            _layer = CommonDefine.LAST_LAYER_NO;
        }

        if (_layer >= BossHpArray.Length)
        {
            _layer = BossHpArray.Length - 1;
        }

        hp = BossHpArray[_layer];

        return hp;
    }


    private static float[] TimeEnemySpawnBossBattle = new float[]
    {
        4f,
        3.9f,
        3.8f,
        3.7f,
        3.6f,
        3.5f,
        3.3f,
        3.1f,
        2.9f,
        2.7f,
        2.5f
    };

    public static float TimeEnemySpawnInBossBattle(int _layer)
    {
        // The fallback entry is read before any check, so the final layer number must be below
        // eleven for this line to work. Deeper layers return this fallback, and other layers
        // return their own entry. With a final layer of 10, layer 3 gives 3.7 and layer 14 gives
        // 2.5.
        float limitTime = TimeEnemySpawnBossBattle[CommonDefine.LAST_LAYER_NO];

        if (_layer > CommonDefine.LAST_LAYER_NO)
        {
            return limitTime;
        }

        if (_layer >= TimeEnemySpawnBossBattle.Length)
        {
            return limitTime;
        }

        limitTime = TimeEnemySpawnBossBattle[_layer];
        return limitTime;
    }


    private static float[] BossHpRateInBossBattle = new float[]
    {
        1.0f,   //EASY
        0.8f,   //NORMAL
        1.0f,   //HARD
        1.3f    //EASY + HARD
    };

    /// <summary>
    /// 難易度によるボスのHP値算出に使うRate
    /// </summary>
    /// <param name="_diff"></param>
    /// <returns></returns>
    public static float GetBossHpRate(DIFFICULTY _diff)
    {
        float bossHpRate = 1f;

        // Indexed by difficulty as int: Easy and Hard get 1.0, Normal gets 0.8, and the fourth
        // slot gets 1.3.
        bossHpRate = BossHpRateInBossBattle[(int)_diff];

        return bossHpRate;
    }

    //ソウルによるダメージ
    public static int SOUL_DAMAGE
    {
        get
        {
            return 10;
        }
    }



    /// <summary>
    /// Index 0 corresponds to DeepleNo.NONE, which is never saved, and deeple numbers 1 to 3 map to
    /// their own keys.
    /// </summary>
    private static string[] m_tempHpSaveKey = new string[]
    {
        string.Empty,
        "HP_DEEPLE_1",
        "HP_DEEPLE_2",
        "HP_DEEPLE_3"
    };

    public static void SaveDeepleTtempHp(DeepleNo _deepleNo, int _hp)
    {
        if (_deepleNo == DeepleNo.NONE)
        {
            return;     //プレイヤーにはテンポラリHPがない
        }

        PlayerPrefs.SetInt(m_tempHpSaveKey[(int)_deepleNo], _hp);
    }

    /// <summary>
    /// Sets every key to -1, the value CompareHpNowAndTemp reads as not yet saved.
    /// </summary>
    public static void DeleteAllDeepleTtempHp()
    {
        for (int i = 0; i < m_tempHpSaveKey.Length; i++)
        {
            PlayerPrefs.SetInt(m_tempHpSaveKey[i], -1);
        }
    }


    /// <summary>
    /// 現在のHPと一時保存されたHPを比べ、小さい方を返す
    /// </summary>
    public static int CompareHpNowAndTemp(DeepleNo _deepleNo)
    {
        int trueHp = 1;

        if (_deepleNo == DeepleNo.NONE)
        {
            return trueHp;       //プレイヤーは対象外
        }

        // For example, current 8 with stored 5 gives 5, current 4 with stored 5 gives 4, and
        // stored -1 gives the current 8.
        int nowHp = GameArchive.I.GetDeepleParamater(_deepleNo).m_NowHp;
        int tempHp = PlayerPrefs.GetInt(m_tempHpSaveKey[(int)_deepleNo], -1);
        if (tempHp < 0)
        {
            trueHp = nowHp;       //HPがまだ保存されていなかったら（つまり-1）
        }
        else if (nowHp > tempHp)
        {
            trueHp = tempHp;
        }
        else
        {
            trueHp = nowHp;
        }

        return trueHp;
    }
}

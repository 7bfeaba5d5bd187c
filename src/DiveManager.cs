/*
 * Runs one dive for the selected deeple as a scene-wide singleton. SetDiveInfo must be called
 * before diving: it picks main or endless mode, loads the deeple's saved record, folds passive
 * skills into the live stats, decides whether a boss fight happens, computes stage depths and the
 * spawnable enemy list, and then hands off to the stage, enemy, backpack and memory systems.
 * During the dive, other components call in to report kills, coins, damage, healing and boss hits,
 * while UpdateDeepMater compares the player's y position with the goal depth. Reaching the goal
 * runs GoalFunc, which applies talent effects, advances the stage, handles rescues and level-up,
 * saves and switches the flow state; death, escape and reward escape each take their own path.
 * m_NowParam holds the current HP and stamina, capped by m_PassiveSkilledParam, while
 * m_DivingPlayerParam is the deeple record from LocalDataMgr whose progress fields are updated
 * before saving.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;

public class DiveManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance in Awake and used by other components to reach this one;
    /// CounterVolt itself also reads I.m_CounterVoltBaseSize.
    /// </summary>
    public static DiveManager I { get; private set; }

    [SerializeField, Header("ステージマネージャー")]
    StageManager m_stageMgr;

    // パッシブシキルを反映させたパラメータ
    public DeepleParam m_PassiveSkilledParam;

    /// <summary>
    /// Live HP and stamina during the dive; InitPlayerParamater initialises it from
    /// m_PassiveSkilledParam, and RcvHP, RcvStamina and GoalFunc cap it at the passive values.
    /// </summary>
    public DeepleParam m_NowParam;
    [SerializeField, Header("潜りメインフロー")]
    DiveMainFlow m_DiveMainFlow;

    [SerializeField, Header("UI制御バインダー")]
    UiClassBinder m_Ui;

    /// <summary>
    /// Sized to the number of DEEPLE_LOOKS_ELEMENT values and indexed by that enum in
    /// InitPlayerParamater, so the inspector array must keep one renderer per element, in enum
    /// order.
    /// </summary>
    [SerializeField, Header("差し替えDeepleLooks")]
    SpriteRenderer[] m_DeepleSprites = new SpriteRenderer[System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length];

    [SerializeField, Header("PlayerのTransform")]
    Transform m_PlayerTransf;

    /// <summary>
    /// Transform that depth lookups read through GetDummyPlayerTransf; while unset it falls back to
    /// m_PlayerTransf on first access.
    /// </summary>
    Transform m_DummyPlayerTransf;

    [SerializeField, Header("プレイヤーのRootObj")]
    GameObject m_PlayerRootObj;

    /// <summary>
    /// The inspector values for layer and level are overwritten from the stage parameters in
    /// SetDiveInfo; GoalFunc reads the layer for clear records and the review prompt.
    /// </summary>
    [SerializeField, Header("層ナンバー")]
    int m_DeepLayerNum = 1;    //自分の本当の現在位置(一層目レベル一がnum 1)

    [SerializeField, Header("層レベルナンバー")]
    int m_DeepLevelNum = 1;    //自分の本当の現在位置(一層目レベル一がnum 1)

    /// <summary>
    /// These difficulty multipliers start at 1 and are replaced from the CommonDefine tables only
    /// in MAIN mode, so in endless mode they keep their field values.
    /// </summary>
    public float m_DifficultyEnemySpawnRate = 1.0f;
    float m_DifficultyExpRate = 1.0f;
    public float m_DifficultyDepRate = 1.0f;

    /// <summary>
    /// Only read through TimeSpawnEnemy; nothing in this class changes it.
    /// </summary>
    float m_TimeSpawnEnemy = 15.0f;//ブロック60層が15秒
    /// <summary>
    /// Replaced in SetDiveInfo from the stage row or the endless rate, so 0.7 only holds before
    /// that call.
    /// </summary>
    float m_EnemyPerBlock = 0.7f;
    /// <summary>
    /// Destroyed in SetDiveInfo when no boss battle is set up, otherwise hidden until
    /// UpdateDeepMater places and shows it; ForceKillBossAct checks it for null because of that
    /// destroy.
    /// </summary>
    [SerializeField]
    GameObject m_BossObj;


    //プレイヤー死亡時に死因の敵ナンバーを教えたい
    int m_EnemyNoKillHim;

    /// <summary>
    /// Reset to 0 per dive in SetDiveInfo and increased by GetCoin; it ends simulator runs at
    /// m_SimulatorGoalCount and is passed to the goal result text.
    /// </summary>
    [SerializeField]
    int m_GetCoinCount;

    // アーマーパッシブ
    public bool m_IsSpikeArmor;    // トゲアーマー有効
    /// <summary>
    /// Defaults to 1 and is overwritten, not added to, by an AddBandage passive.
    /// </summary>
    public int m_IsAddBandage = 1;  // そのダメージは獲得できんよ計算
    public float m_AfterDamageTimeRate = 1.0f;

    // バックパックパッシブ
    int m_AddProtection;        // 護りの裁縫
    /// <summary>
    /// Backpack passive totals: each matching passive skill adds its level value in
    /// SetPassiveSkilledParam; protection, insurance and berserker are read in GetDamage, steal and
    /// eat in RcvBeatEnemy.
    /// </summary>
    int m_StealDepValue;        // 強盗
    int m_RateEatMonster;       // 悪喰
    float m_RateBerserker;      // 狂戦士
    /// <summary>
    /// Starts at 1 and is set to m_RateBerserker once HP drops below 2 in GetDamage.
    /// </summary>
    public float m_RateBerserkerCT = 1.0f;  // 狂戦士のクールタイム
    int m_InsuranceValue;       // 盗難保険

    // 体力パッシブ
    public bool m_IsPreventSkill;
    public bool m_IsPreventItem;
    public bool m_IsPreventPunch;
    public float m_RateCT = 1.0f; // クールタイムスピードアップとの合わせです

    // 心眼パッシブ
    public float m_AddWideLight;  // 光の加算

    // 毒
    public bool m_DeepleHaveDeadlyPoison;

    [SerializeField]
    SpikeBallAct m_SpikeBallAct;

    [SerializeField]
    GameObject m_ArmorObj;

    [SerializeField]
    SpriteRenderer m_ArmorSpriteAdditive;

    [SerializeField]
    SpriteRenderer m_BackPackSpriteR;

    [SerializeField]
    ParticleSystem m_PlayerTrail;

    /// <summary>
    /// The selected deeple's record from LocalDataMgr; stage, HP, exp and level changes made during
    /// the dive are written here and saved by SaveInEndDive.
    /// </summary>
    DeepleParamater m_DivingPlayerParam;

    DIVE_MODE m_DiveMode;

    [SerializeField]
    GameObject m_DeepleSoul;

    /// <summary>
    /// Base exp per kill from the stage row or the endless table; RcvBeatEnemy scales it by the
    /// passive and difficulty rates.
    /// </summary>
    int m_ExpPerEnemy;

    /// <summary>
    /// Depths are kept negative to match the downward y axis: m_StartDeep is minus the stage's
    /// start depth, m_GoalDeep minus its goal depth, and m_GoalDeepInStage their difference, the
    /// goal y relative to the stage start. Example: start 100 and goal 400 give -100, -400 and
    /// -300.
    /// </summary>
    int m_StartDeep;
    int m_GoalDeep;
    int m_GoalDeepInStage;

    /// <summary>
    /// Enemy numbers that may spawn on this stage, built in SetDiveInfo and exposed through
    /// EnemyList.
    /// </summary>
    uint[] m_EnemyList;

    /// <summary>
    /// Exp earned during this dive only; reset in SetDiveInfo and added to the deeple's m_Exp once,
    /// in GoalFunc.
    /// </summary>
    [SerializeField]
    int m_CurrentEarnExpInStage;

    /// <summary>
    /// Set only by GoalFunc, when the added exp reaches the next-level threshold.
    /// </summary>
    bool m_LevelUp;

    public bool m_IsLastStage;
    /// <summary>
    /// Boss state moves one way: m_IsBossBattle is fixed in SetDiveInfo, m_BossBattleIntroIn is set
    /// once the player passes y -50, and m_ReadyBossBattle is set by ReadyBossBattle and cleared
    /// when the boss's HP runs out.
    /// </summary>
    bool m_IsBossBattle;
    bool m_BossBattleIntroIn;
    bool m_ReadyBossBattle;
    public int m_CharmedControlRate = 1;
    public int m_EnemySpriteOrderInLayer = 20;

    /// <summary>
    /// The inspector defaults are overwritten in SetDiveInfo when a boss battle is set up;
    /// BossHpRate divides current by max.
    /// </summary>
    [SerializeField]
    int m_BossHpMax = 100;
    [SerializeField]
    int m_BossHp = 100;
    /// <summary>
    /// Stays 0 until the boss is beaten; UpdateDeepMater treats any value of 0 or above as no goal
    /// yet, and GiveBossDamage sets it 50 units below the player.
    /// </summary>
    float m_BossGoalY;

    /// <summary>
    /// HP from before the dive; FuncEscape writes it back, so a plain escape keeps the pre-dive HP.
    /// </summary>
    int m_PreDiveHp;

    public float m_CounterVoltBaseSize = 1.0f;

    /// <summary>
    /// True once the per-dive counter reaches CommonDefine.AD_TRIGGER_COUNT_DIVE; computed in
    /// SetDiveInfo.
    /// </summary>
    public bool m_ViewAd;

    /// <summary>
    /// Set by GoalFunc when the next stage is level 1 of a layer.
    /// </summary>
    public bool m_ReachedBase;


    // シミュレーター
    int m_SimulatorGoalCount = 50;
    /// <summary>
    /// Simulator elapsed value; reset in SetDiveInfo and advanced by UpdateTimer.
    /// </summary>
    float m_SimulatorTimer;

    /// <summary>
    /// Keeps the first instance as I; a later instance removes only this component, not its
    /// GameObject, and returns before touching I.
    /// </summary>
    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    /// <summary>
    /// 潜る前の状態でこの問動を呼ぶ
    /// </summary>
    public void SetDiveInfo()
    {
        // ディープルにあったダンジョンのモードを反映
        if (GameArchive.I.GetSelectedDeepleParam().m_IsEndlessDive)
        {
            // The mode must be set before InitPlayerParamater runs, because that method reads
            // m_DiveMode to choose the starting HP.
            m_DiveMode = DIVE_MODE.ENDLESS;
        }
        else
        {
            m_DiveMode = DIVE_MODE.MAIN;
        }

        // 潜るディープル情報 失う前提
        if (!InitPlayerParamater())
        { return; }

        // 獲得アイテムカウント
        m_GetCoinCount = 0;

        // ライトの初期化　画面メイン
        DeepleLight.I.ChangeLightView();

        // ステージレベルごとの難易度設定
        if (m_DiveMode == DIVE_MODE.MAIN)
        {
            // MAIN only: the deeple's difficulty indexes three parallel CommonDefine tables, so
            // its integer value must be a valid index into each of them.
            int index = (int)DivingPlayerParam.m_MyDifficulty;
            m_DifficultyEnemySpawnRate = CommonDefine.SpawnEnemyRateFromDifficulty[index];
            m_DifficultyExpRate = CommonDefine.GetExpRateFromDifficulty[index];
            m_DifficultyDepRate = CommonDefine.GetDepRateFromDifficulty[index];
        }

        // ゲームデータ保存
        LocalDataMgr.I.m_GameData.m_CountDiveForInterStitial++;
        // The counter is saved right away, before the dive is played, so it counts dives started.
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

        // 広告trigger
        m_ViewAd = LocalDataMgr.I.m_GameData.m_CountDiveForInterStitial >= CommonDefine.AD_TRIGGER_COUNT_DIVE;

        // スキルマネージャー
        DiveSkillManager.I.InitSkill();

        // ユーザーがいまどこ潜ってるか考える
        uint stageId = m_DivingPlayerParam.m_CurrentStage;

        // Comparing with Count - 1 treats stage ids as 0-based indexes: with 40 stages, only id 39
        // is the last stage. Endless dives never have a last stage.
        int lastStageId = MasterData.I.GetAllStageParam().param.Count - 1;

        if (m_DiveMode == DIVE_MODE.ENDLESS)
        {
            m_IsLastStage = false;
        }
        else
        {
            m_IsLastStage = stageId == lastStageId;
        }

        // ステージと同期がとられているレベルの難易度パラメータを取得する
        Entity_StageParam.Param stageParam;

        // MAIN reads the master stage row, ENDLESS builds an equivalent row from the endless stage
        // number, so Layer is available in both modes; the depth fields are only read from it in
        // MAIN.
        if (m_DiveMode == DIVE_MODE.MAIN)
        {
            stageParam = MasterData.I.GetStageParamFromId(stageId);
        }
        else
        {
            stageParam = EndlessDefine.ConvertStageParamFromEndlessStage(DivingPlayerParam.m_CurrentEndlessStage);
        }


        // Reset first, then possibly set by a pending encounter or by a last-level boss layer, and
        // finally forced off in simulator mode; each later step overrides the earlier ones.
        m_IsBossBattle = false;

        // ここでボス思い出が起きてアイテムを持っているか判定する
        if (DivingPlayerParam.m_BossIsCommin)
        {
            // Holding item 48 turns the pending encounter into a message only and clears the flag;
            // without the item the dive becomes a boss battle.
            if (GameArchive.I.SelectDeepleHaveItem(48))
            {
                // アイテムもってるので引き分け
                DivingPlayerParam.m_BossIsCommin = false;

                // コミニュケーション取れたので挨拶だけ
                if (GameArchive.I.RegionIsJapan())
                {
                    CommonDialog.I.AddText("暗闇から大きな目に見つめられている", 4.0f);
                }
                else
                {
                    CommonDialog.I.AddText("It is stared by big eyes in the darkness", 4.0f);
                }
            }
            else
            {
                m_IsBossBattle = true;
            }
        }

        if (GetDiveMode() == DIVE_MODE.MAIN)
        {
            // In MAIN mode, a layer whose boss act type is Battle fights on its last level whether
            // or not an encounter was pending, and the pending flag is then cleared.
            if (DiveDefine.GetBossActType(stageParam.Layer) == BossActType.Battle)
            {
                int maxLevelInLayer = GameArchive.I.GetLevelNumInLayer(stageParam.Layer);

                // イベント層
                if (stageParam.Level == maxLevelInLayer)
                {
                    m_IsBossBattle = true;
                    DivingPlayerParam.m_BossIsCommin = false;
                }
            }
        }


        // もしシミュレーターだったら設定に応じてコイン50か30をとり終わったら エンドを表示
        if (GameArchive.I.m_IsDivingSimulator)
        {
            // Simulator dives never fight the boss and have no darkness; the goal count is 30
            // unless Coin50 is selected, because default shares the Coin30 branch.
            m_IsBossBattle = false;
            DeepleLight.I.DeleteDarkSprite();

            // UI
            DiveUi.m_BackPackButton.gameObject.SetActive(false);
            DiveUi.m_PauseButton.gameObject.SetActive(true);

            // シミュレーター タイマー初期化
            m_SimulatorTimer = 0.0f;

            // ゴール値セット
            switch (GameArchive.I.m_CurrentSimulatorMode)
            {
                case SIMULATOR_MODE.Coin30:
                default:
                    m_SimulatorGoalCount = 30;
                    break;
                case SIMULATOR_MODE.Coin50:
                    m_SimulatorGoalCount = 50;
                    break;
            }

            // UIシミュレーター
            UiSimulator.I.SetInitText();
            UiSimulator.I.VisibleMainPanel(true);

            // The HP and exp panels are hidden in the simulator and shown otherwise; the simulator
            // intro panel is hidden only in the non-simulator branch.
            DiveUi.PlayerHp.VisibleMainPanel(false);
            DiveUi.m_UiSkillExp.VisibleMainPanel(false);
        }
        else
        {
            UiSimulator.I.VisibleMainPanel(false);
            DiveUi.PlayerHp.VisibleMainPanel(true);
            DiveUi.m_UiSkillExp.VisibleMainPanel(true);
            DiveUi.m_UiSimulatorIntro.VisibleMainPanel(false);
        }

        if (!IsBossBattle)
        {
            // Without a boss battle the object is destroyed, so later boss code has to be skipped
            // via IsBossBattle or check for null, as ForceKillBossAct does.
            Destroy(m_BossObj); // 通常は消す
        }
        else
        {
            m_BossObj.SetActive(false); // ボス戦では隠す

            // ボスのヘッドをパラメータから調整する
            float bossHpRate = DiveDefine.GetBossHpRate(DivingPlayerParam.m_MyDifficulty);

            if (m_DiveMode == DIVE_MODE.ENDLESS)
            {
                int layer = EndlessDefine.LayerInEndless(DivingPlayerParam.m_CurrentEndlessStage);
                layer += 4;
                m_BossHpMax = (int)(DiveDefine.BossHP(layer) * bossHpRate);
                m_BossHp = m_BossHpMax;
            }
            else
            {
                m_BossHpMax = (int)(DiveDefine.BossHP(stageParam.Layer) * bossHpRate);
                m_BossHp = m_BossHpMax;
            }

            // ライトを取り払う
            DeepleLight.I.DeleteDarkSprite();
        }

        // 通常プレイと、イベントプレイとで参照するデータを切り替える
        if (m_DiveMode == DIVE_MODE.ENDLESS)
        {
            m_DeepLayerNum = stageParam.Layer;     //自分の本当の現在位置(一層目レベル一がnum 0)
            m_DeepLevelNum = EndlessDefine.LevelInEndless(DivingPlayerParam.m_CurrentEndlessStage);    //自分の本当の現在位置(一層目レベル一がnum 0)

            // Endless depths start at the deeple's accumulated m_DeepScore and always span
            // GOAL_DEEP_ENDLESS, so m_GoalDeepInStage is minus that span. Example: score 600 and
            // span 300 give start -600, goal -900 and in-stage goal -300.
            m_StartDeep = -(int)DivingPlayerParam.m_DeepScore;//スタート

            m_GoalDeep = -(int)(DivingPlayerParam.m_DeepScore + EndlessDefine.GOAL_DEEP_ENDLESS);//その階層のゴール

            m_GoalDeepInStage = m_GoalDeep - m_StartDeep;   //ステージのスタートとゴールの深さ

            m_EnemyPerBlock = EndlessDefine.ENEMY_RATE_ENDLESS(DivingPlayerParam.m_CurrentEndlessStage);

            m_ExpPerEnemy = EndlessDefine.ExpPerEnemyInEndless();//次のレベルまでに必要な経験値を取る
        }
        else
        {
            m_DeepLayerNum = stageParam.Layer;     //自分の本当の現在位置(一層目レベル一がnum 0)
            m_DeepLevelNum = stageParam.Level;    //自分の本当の現在位置(一層目レベル一がnum 0)

            // MAIN depths come straight from the stage row, negated.
            m_StartDeep = -stageParam.StartDeep;//スタート

            m_GoalDeep = -stageParam.GoalDeep;//その階層のゴール

            m_GoalDeepInStage = m_GoalDeep - m_StartDeep;   //ステージのスタートとゴールの深さ

            m_EnemyPerBlock = stageParam.EnemyPerBlock;

            m_ExpPerEnemy = stageParam.ExpPerEnemy;//次のレベルまでに必要な経験値を取る
        }

        // The exp bar restarts at the deeple's level with 0 earned for this dive.
        m_CurrentEarnExpInStage = 0;

        m_LevelUp = false;
        m_Ui.m_UiSkillExp.SetExpBar(m_DivingPlayerParam.m_Level, m_CurrentEarnExpInStage);

        // Group 0 holds the default enemies, which are added after any stage-specific ones.
        List<uint> defaultEnemyList = MasterData.I.GetEnemyGroupParamFromLayer(0);//case0はデフォルト
        List<uint> stageEnemyList;

        // ステージで湧くエネミーリストを取得
        if (m_DiveMode == DIVE_MODE.ENDLESS)
        {
            int endlessStageNum = m_DeepLevelNum;

            // Endless picks the enemy group by level number clamped to 4..STAGE_NUM_ENDLESS, so
            // level 2 uses group 4.
            endlessStageNum = Mathf.Clamp(endlessStageNum, 4, EndlessDefine.STAGE_NUM_ENDLESS);

            stageEnemyList = MasterData.I.GetEnemyGroupParamFromLayer(endlessStageNum);
        }
        else
        {
            stageEnemyList = MasterData.I.GetEnemyGroupParamFromLayer(m_DeepLayerNum);
        }

        // With stage enemies the array holds the stage ids first and then the defaults at offset
        // stageEnemyList.Count; TheHole is skipped in both loops and its slot keeps 0.
        if (stageEnemyList.Count > 0)//layerのenemyが設定されていればそれが優先
        {
            m_EnemyList = new uint[stageEnemyList.Count + defaultEnemyList.Count];

            for (int i = 0; i < stageEnemyList.Count; i++)
            {
                if (stageEnemyList[i] == (uint)EnemyNo.TheHole)
                { continue; }

                m_EnemyList[i] = stageEnemyList[i];
            }

            for (int i = 0; i < defaultEnemyList.Count; i++)
            {
                if (defaultEnemyList[i] == (uint)EnemyNo.TheHole)
                { continue; }

                m_EnemyList[i + stageEnemyList.Count] = defaultEnemyList[i];
            }
        }
        else
        {
            // Without stage enemies, every EnemyNo except NONE (0) and TheHole is listed, with
            // value i stored at index i-1; this relies on the enum being numbered 0..N-1. Example:
            // five values give an array of four holding 1..4, with TheHole's slot left 0.
            int enumNum = System.Enum.GetValues(typeof(EnemyNo)).Length - 1;
            m_EnemyList = new uint[enumNum];//-1は、NONEを抜くよう (ボスのTheHoleは下で飛ばす)

            for (int i = 1; i <= enumNum; i++)//enemyNoは１オリジンな上に、enum0はNONE
            {
                if (i == (int)EnemyNo.TheHole)
                { continue; }

                m_EnemyList[i - 1] = (uint)i;
            }
        }

        //ゴールの深度を割りきれるかどうかチェック
        int calcDeep = m_GoalDeepInStage % DiveDefine.GetMaterPerBlock();

        if (calcDeep != 0)
        {
            Debug.LogError("ステージの深さが割り切れません");
        }

        // いちど現在のバックパックの情報を記録する
        BackPackManager.I.InitBackPackForDiveScene();

        m_Ui.PlayerHp.UpdateHp();

        //地形セット
        m_stageMgr.SetDiveStage();

        // エネミーリセット
        EnemyManager.I.SetSpawnEnemyList();

        // バックパックＵＩを最新の情報に更新
        UpdateBackPackInfo();

        //デープルメモリがあればセット
        SetDeepleMemory();

        // デバック用
        if (GameArchive.I.m_QuickClear)
        {
            // Debug quick clear moves the player to y -999, past any goal y above that, so
            // UpdateDeepMater's <= test calls GoalFunc.
            m_PlayerTransf.position = new Vector3(0, -999);
        }
    }

    /// <summary>
    /// プレイヤー入力や諸々で変更されるパラメータ、これを使って渡して修正する（元データ壊さない）
    /// </summary>
    public bool InitPlayerParamater()
    {
        // Replaced right away by the selected deeple's stored record; only a NONE or unknown
        // selection leaves this new object, and that path leaves the dive.
        m_DivingPlayerParam = new DeepleParamater();

        // 選択中のディープルのデータを参照する
        DeepleNo selectNo = GameArchive.I.m_SelectedDeepleNo;
        switch (selectNo)
        {
            case DeepleNo.DEEPLE_01:
                m_DivingPlayerParam = LocalDataMgr.I.m_Deeple01;
                break;
            case DeepleNo.DEEPLE_02:
                m_DivingPlayerParam = LocalDataMgr.I.m_Deeple02;
                break;
            case DeepleNo.DEEPLE_03:
                m_DivingPlayerParam = LocalDataMgr.I.m_Deeple03;
                break;
            default:
                // An unknown selection returns to base camp and gives false, which makes
                // SetDiveInfo stop before any other setup.
                SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1.0f);
                return false;
        }

        // 脱出時に戻すため潜る前の体力を保持する
        m_PreDiveHp = m_DivingPlayerParam.m_NowHp;


        // ルックス
        for (int i = 0; i < System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length; i++)
        {
            // Each looks element loads the sprite chosen by the deeple's m_LooksArray entry at the
            // same index.
            m_DeepleSprites[i].sprite = LoadResource.LoadAt<Sprite>(ResourcePath.GetDeepleLooksSpritePath((DEEPLE_LOOKS_ELEMENT)i, m_DivingPlayerParam.m_LooksArray[i]));
        }

        // バックパックの色
        m_BackPackSpriteR.color = GameArchive.I.m_GroundColors[m_DivingPlayerParam.m_BackPackColor].m_Color;

        // トレイルの色も同期
        var trails = m_PlayerTrail.trails;
        // The trail tint follows the backpack colour: the first and, when present, second colour
        // key of the lifetime gradient get it, and colorOverTrail's minimum is set to it and
        // written back through the trails module.
        var colorLifetime = trails.colorOverLifetime;
        Gradient gradient = colorLifetime.gradient;
        var gradientColorKeys = gradient.colorKeys;
        var gradientAlphaKeys = gradient.alphaKeys;
        gradientColorKeys[0].color = GameArchive.I.m_GroundColors[m_DivingPlayerParam.m_BackPackColor].m_Color;

        if (gradientColorKeys.Length >= 2)
        {
            gradientColorKeys[1].color = GameArchive.I.m_GroundColors[m_DivingPlayerParam.m_BackPackColor].m_Color;
        }

        gradient.SetKeys(gradientColorKeys, gradientAlphaKeys);

        var colorOvrtrail = trails.colorOverTrail;
        var minMaxGradient = colorOvrtrail;

        minMaxGradient = colorOvrtrail;
        var minMaxColor = minMaxGradient.colorMax;
        minMaxColor = GameArchive.I.m_GroundColors[m_DivingPlayerParam.m_BackPackColor].m_Color;
        minMaxGradient.colorMin = minMaxColor;

        trails.colorOverTrail = minMaxGradient;

        // Passive skills are applied before m_NowParam is taken from the result, so max HP and
        // stamina bonuses already count toward the starting values.
        SetPassiveSkilledParam();

        // Deadly poison comes either from the saved record here or from a DeadlyPoison passive
        // just applied; either one sets the flag, and nothing here clears it.
        if (m_DivingPlayerParam.m_HaveDeadlyPoison)
        {
            m_DeepleHaveDeadlyPoison = true;
        }


        m_NowParam = m_PassiveSkilledParam;

        // レベル1から潜るときは体力全快、それ以外は現在の体力を引き継ぐ
        int diveDeepleLevelNum = 1;

        // The stage level decides starting HP: level 1 begins at the passive-boosted max, any
        // other level resumes the saved m_NowHp. Example: base 5 HP with a +2 MAX_HP passive
        // starts level 1 at 7.
        if (m_DiveMode == DIVE_MODE.MAIN)
        {
            diveDeepleLevelNum = MasterData.I.GetStageParamFromId(GameArchive.I.GetSelectedDeepleParam().m_CurrentStage).Level;
        }
        else
        {
            diveDeepleLevelNum = EndlessDefine.LevelInEndless(GameArchive.I.GetSelectedDeepleParam().m_CurrentEndlessStage);
        }

        if (diveDeepleLevelNum == 1)
        {
            m_NowParam.Hp = m_PassiveSkilledParam.Hp;
        }
        else
        {
            // 入力されたディープルのパーティー状態をダイブさせる。
            m_NowParam.Hp = GameArchive.I.GetSelectedDeepleParam().m_NowHp;
        }

        //キャラクターの忘れ物パンチの設定
        PlayerController.I.SetPunch();

        return true;
    }

    /// <summary>
    /// Builds m_PassiveSkilledParam from the deeple's base stats plus every passive skill in its
    /// set list and its armor, and sets this class's passive-only fields. Armor skill ids already
    /// in the set list are skipped, so a shared id uses the deeple's own level; appended armor ids
    /// are remembered by list index. Example: set [3, 0, 7] with armor [7, 12] yields [3, 0, 7, 12]
    /// with armor index 3.
    /// </summary>
    void SetPassiveSkilledParam()
    {
        DeepleParam passiveSkilledParam = GameArchive.I.GetSelectedDeepleParam().BaseParam;//体力スタミナ系はこっちに加算するshedule
        List<int> haveSkillList = new List<int>(m_DivingPlayerParam.m_SetSkillList);
        List<int> haveArmorSkillList = new List<int>();

        // アーマーを装備しているなら加算
        if (GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_ArmorSkill.Count > 0)
        {
            for (int i = 0; i < GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_ArmorSkill.Count; i++)
            {
                if (haveSkillList.Contains(GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_ArmorSkill[i].id))
                { continue; }

                haveSkillList.Add(GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_ArmorSkill[i].id);
                haveArmorSkillList.Add(haveSkillList.Count - 1);
            }
        }

        for (int skilListIndex = 0; skilListIndex < haveSkillList.Count; skilListIndex++)
        {
            if (haveSkillList[skilListIndex] == 0)//ゼルは保持しているスキルに含まない
                continue;

            Entity_SkillParam.Param skillData = MasterData.I.GetSkillParamFromId(haveSkillList[skilListIndex]);

            // Ids with no master row are skipped.
            if (skillData == null)
                continue;

            if (skillData.SkillType != (int)SKILL_TYPE.Passive)//パッシブしき切る以外は無視
            {
                continue;
            }

            float passiveEffectValue = 0;
            int skillLevel = 1;

            // アーマーのスキルだったらレベル入力
            if (haveArmorSkillList.Contains(skilListIndex))
            {
                // Armor skills take their level from the armor's matching entry (the last one if
                // several match); other skills use the deeple's learned level.
                ArmorData armorData = GameArchive.I.GetSelectedDeepleParam().m_ArmorData;

                // それはどのレベルか
                for (int i = 0; i < armorData.m_ArmorSkill.Count; i++)
                {
                    if (armorData.m_ArmorSkill[i].id == haveSkillList[skilListIndex])
                    {
                        skillLevel = armorData.m_ArmorSkill[i].level;
                    }
                }
            }
            else
            {
                // デーブルのスキルだったらレベル入力
                skillLevel = GameArchive.I.GetSelectedDeepleSkillLevel(haveSkillList[skilListIndex]);
            }

            // Level 1 and any unlisted level, such as 0 or 4, use Value1.
            switch (skillLevel)//現在習得したレベルに則したEffectValueを参照
            {
                case 1:
                default:
                    passiveEffectValue = skillData.Value1;
                    break;
                case 2:
                    passiveEffectValue = skillData.Value2;
                    break;
                case 3:
                    passiveEffectValue = skillData.Value3;
                    break;
            }

            // Most effects add to a total, so several skills of one type stack; AddBandage
            // overwrites, SpikeArmor also sets a flag, and SpikeBall and SixSense act at once
            // instead of storing a value.
            switch ((PASSIVE_TYPE)skillData.EffectTypePassive)
            {
                case PASSIVE_TYPE.AddBombRate:
                    {
                        //爆弾解脱
                        passiveSkilledParam.AddBombRate += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.AddLightningEffect:
                    {
                        //雷解放
                        passiveSkilledParam.AddLightningRate += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.AddSellValueRate:
                    {
                        //金儲け
                        passiveSkilledParam.AddSellValueRate += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.AddPunchLength:
                    {
                        //指伸ばし
                        passiveSkilledParam.AddPunchLength += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.MAX_HP:
                    {
                        // The value is truncated to int for HP, so 1.9 adds 1.
                        passiveSkilledParam.Hp += (int)passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.MAX_STAMINA:
                    {
                        passiveSkilledParam.Stamina += (int)passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.AddRateExp:
                    {
                        passiveSkilledParam.AddRateExp += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.SpikeArmor:
                    {
                        m_IsSpikeArmor = true;
                        m_CounterVoltBaseSize += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.AddBandage:
                    {
                        m_IsAddBandage = (int)passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.AfterDamageTimeRate:
                    {
                        m_AfterDamageTimeRate += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.SpikeBall:
                    {
                        m_SpikeBallAct.StartSpikeBall(passiveEffectValue);
                    }
                    break;
                case PASSIVE_TYPE.RopeTech:
                    {
                        passiveSkilledParam.RopeTech += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.AddProtection:
                    {
                        m_AddProtection += (int)passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.StealDep:
                    {
                        m_StealDepValue += (int)passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.EatMonster:
                    {
                        m_RateEatMonster += (int)passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.Berserker:
                    {
                        m_RateBerserker += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.Insurance:
                    {
                        m_InsuranceValue += (int)passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.SixSense:
                    {
                        BuffMgr.I.GetBuff(BUFF_TYPE.SeeEnemy, BUFF_DEBUFF.Buff, passiveEffectValue, 0f);
                    }
                    break;
                case PASSIVE_TYPE.WideLight:
                    {
                        m_AddWideLight += passiveEffectValue;
                    }
                    break;
                case PASSIVE_TYPE.DeadlyPoison:
                    {
                        m_DeepleHaveDeadlyPoison = true;
                    }
                    break;
            }
        }
        // Assigned only after all skills have been applied.
        m_PassiveSkilledParam = passiveSkilledParam;
    }

    public DIVE_MODE GetDiveMode()
    {
        return m_DiveMode;
    }

    public DeepleParamater DivingPlayerParam
    {
        get
        {
            return m_DivingPlayerParam;
        }
    }



    public Transform GetPlayerTransF()
    {
        return m_PlayerTransf;
    }

    /// <summary>
    /// ステージ上にプレイヤーが映るときにステージの深さを調べるために透明なプレイヤーを参照させる
    /// </summary>
    /// <returns></returns>
    public Transform GetDummyPlayerTransf()
    {
        // Unity's bool test on a Transform is false for null or destroyed objects, so a removed
        // dummy also falls back to the real player.
        if (!m_DummyPlayerTransf)
        {
            m_DummyPlayerTransf = m_PlayerTransf;
        }

        return m_DummyPlayerTransf;
    }

    public void SetDummyPlayerTransf(Transform _dummy)
    {
        m_DummyPlayerTransf = _dummy;
    }

    public void SetGoalDeep(int _deep)
    {
        // Overwrites the in-stage goal that SetDiveInfo computed; UpdateDeepMater and
        // SetEndlessDiveRank then use the new value.
        m_GoalDeepInStage = _deep;
    }

    public float GetGoalDeepInStage()
    {
        return m_GoalDeepInStage;
    }

    public float GetNowDeepInStage()
    {
        // Player y within the stage; GetNowRealDeep adds m_StartDeep to turn it into the absolute
        // depth.
        return m_PlayerTransf.position.y;
    }

    public float GetRealGoalDeep()
    {
        return m_GoalDeep;
    }

    public float GetNowRealDeep()
    {
        // Example: stage start depth 100 (m_StartDeep -100) and y -30 give -130.
        return m_PlayerTransf.position.y + m_StartDeep;
    }

    public bool LevelUp
    {
        get
        {
            return m_LevelUp;
        }
    }


    public uint[] EnemyList
    {
        get
        {
            return m_EnemyList;
        }
    }

    public float TimeSpawnEnemy
    {
        get
        {
            return m_TimeSpawnEnemy;
        }
    }

    public float GetEnemyPerBlock()
    {
        return m_EnemyPerBlock;
    }

    public State<DiveMainFlow> GetDiveState()
    {
        return m_DiveMainFlow.GetDiveMainState();
    }

    public int GetDeepLayer()
    {
        return m_DeepLayerNum;
    }

    public int GetDeepLevel()
    {
        return m_DeepLevelNum;
    }

    public UiClassBinder DiveUi
    {
        get
        {
            return m_Ui;
        }
    }

    public bool IsBossBattle
    {
        get
        {
            return m_IsBossBattle;
        }
    }

    public float BossHpRate
    {
        get
        {
            // Float division, then clamp: 30 of 100 gives 0.3, and once HP drops below 0 the rate
            // stays at 0.
            float rate = (float)m_BossHp / m_BossHpMax;

            rate = Mathf.Clamp(rate, 0.0f, 1.0f);

            return rate;
        }
    }

    public int GetCoinCount
    {
        get
        {
            return m_GetCoinCount;
        }
    }

    public int GetSimuratorGoalCount
    {
        get
        {
            return m_SimulatorGoalCount;
        }
    }

    public float GetSimulatorTImer
    {
        get
        {
            return m_SimulatorTimer;
        }
    }

    /// <summary>
    /// ステージに入る時にセットする
    /// </summary>
    public void SetDeepleMemory()
    {
        // イベントダイブで残しておいた思い出がなければ
        if (m_DiveMode == DIVE_MODE.ENDLESS)
        {
            // Endless dives show no memories.
            return;
        }

        List<DeepleMemoryData> deepleDeathLists = new List<DeepleMemoryData>();

        uint currentStageId = GameArchive.I.GetSelectedDeepleParam().m_CurrentStage;

        // このステージIDと同じレイヤーで、このステージID以前に死亡したデープルの情報を渡す
        Entity_StageParam.Param stageParam = MasterData.I.GetStageParamFromId(currentStageId);

        for (int i = 0; i < LocalDataMgr.I.m_LostAndDeathData.m_DeathData.Count; i++)
        {
            // Deaths on this stage id or an earlier one are collected when they share its layer;
            // later stages and other layers are ignored.
            if (currentStageId >= LocalDataMgr.I.m_LostAndDeathData.m_DeathData[i].StageId)
            {
                // リストのステージがなんのレイヤーなのか見る。
                Entity_StageParam.Param passedStage = MasterData.I.GetStageParamFromId(LocalDataMgr.I.m_LostAndDeathData.m_DeathData[i].StageId);

                if (passedStage.Layer == stageParam.Layer)
                {
                    // レイヤーがかぶれば今のレイヤーで死んだ人がわかる
                    deepleDeathLists.Add(LocalDataMgr.I.m_LostAndDeathData.m_DeathData[i]);
                }
            }
        }

        if (deepleDeathLists.Count <= 0)
        { return; }

        // プレハブ作成
        GameObject prefab = LoadResource.LoadAt<GameObject>(ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Prefab_DeepleMemoryObj));

        // A missing prefab stops here without creating any memory objects.
        if (!prefab)
        { return; }

        for (int i = 0; i < deepleDeathLists.Count; i++)
        {
            // 表示する死亡データの位置を割り出し
            Vector2 ajustPos = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
            // Each memory appears at its saved death position, shifted by up to 1 unit on each
            // axis.
            Vector2 createPos = new Vector2(deepleDeathLists[i].PosX, deepleDeathLists[i].PosY) + ajustPos;

            GameObject go = Instantiate(prefab, createPos, Quaternion.identity);

            DeepleMemoryObj memoryObj = go.GetComponent<DeepleMemoryObj>();

            // An instance without DeepleMemoryObj is destroyed and skipped.
            if (!memoryObj)
            { Destroy(go); continue; }

            memoryObj.SetDeepleSoul(deepleDeathLists[i]);
        }
    }

    // ダイビング画面のゴールをここで指定する
    public void UpdateDeepMater()
    {
        // Simulator runs end by coin count in GetCoin, not by depth.
        if (GameArchive.I.m_IsDivingSimulator)
        { return; }

        float realDeep = GetNowRealDeep();

        if (IsBossBattle)
        {
            if (!m_BossBattleIntroIn)
            {
                // The intro fires once, the first time the player passes y -50: the boss is placed
                // at x 0 and 50 units below the player, made active, and the music and ambience
                // fade out over 2 seconds.
                if (m_PlayerTransf.position.y <= -50.0f)
                {
                    m_BossBattleIntroIn = true;

                    Vector3 pos = m_PlayerTransf.position;

                    pos.x = 0.0f;
                    pos.y -= 50.0f;    // つち1ブロックの高さ分

                    m_BossObj.transform.position = pos;

                    m_BossObj.SetActive(true);

                    // 出現音を鳴らす
                    TheHoleAct.I.PlayFootStepBeforeApear();

                    // BGM SE　殺す
                    SoundMgr.I.StopBgm(2.0f);
                    SoundMgr.I.StopEnv(2.0f);
                }
            }

            // Until GiveBossDamage sets a negative goal, m_BossGoalY is 0 and a boss battle cannot
            // reach its goal.
            if (m_BossGoalY >= 0.0f)
            { return; }

            if (m_PlayerTransf.position.y <= m_BossGoalY)
            {
                realDeep = m_BossGoalY;
                GoalFunc();
            }
        }
        else
        {
            // The goal is reached when y is at or below the in-stage goal, e.g. -300.5 against
            // -300.
            if (m_PlayerTransf.position.y <= m_GoalDeepInStage)
            {
                realDeep = m_GoalDeep;
                GoalFunc();
            }
        }
    }

    /// <summary>
    /// Plays the boss music and arms m_ReadyBossBattle, which RcvBeatEnemy and GiveBossDamage
    /// require before they spawn souls or take boss HP.
    /// </summary>
    public void ReadyBossBattle()
    {
        // うまくボスジングルを鳴らす
        SoundMgr.I.PlayBgm(BgmType.TheHole, 1.0f, true, 0.0f);

        // ボス戦の変身
        m_ReadyBossBattle = true;
    }

    /// <summary>
    /// Shows the current backpack's item count and slot count; call it after anything changes the
    /// backpack.
    /// </summary>
    public void UpdateBackPackInfo()
    {
        DiveUi.m_HaveItemNumText.text = BackPackManager.I.m_CurrentBackPack.m_ItemList.Count.ToString();
        DiveUi.m_ItemSlotNum.text = BackPackManager.I.m_CurrentBackPack.m_MaxSlot.ToString();
    }

    /// <summary>
    /// 敵からの故人の魂をもらう
    /// </summary>
    public void RcvBeatEnemy(Vector3 _enePos = default(Vector3))
    {
        // ソウル取得
        if (m_ReadyBossBattle)
        {
            // During an armed boss battle, each kill spawns a soul at the enemy's position; the
            // default position is the origin.
            Instantiate(m_DeepleSoul, _enePos, Quaternion.identity);
        }

        // 経験値UI
        int expValue = (int)(m_ExpPerEnemy * m_NowParam.AddRateExp * m_DifficultyExpRate);

        // Exp per kill is base × passive exp rate × difficulty rate, truncated to int; for example
        // 10 × 1.5 × 1.2 gives 18.
        m_CurrentEarnExpInStage += expValue;
        m_Ui.m_UiSkillExp.SetExpBar(m_DivingPlayerParam.m_Level, m_CurrentEarnExpInStage);

        // 強盗
        if (m_StealDepValue > 0)
        {
            // The int Random.Range excludes its upper bound, so the steal amount is
            // m_StealDepValue -1, +0 or +1; a value of 5 gives 4 to 6.
            int rand = Random.Range(-1, 2);
            int value = m_StealDepValue + rand;

            GetDep(value);
        }

        // 悪喰
        if (m_RateEatMonster > 0)
        {
            // An integer roll of 0..99 is tested against the percent value, so a total of 10 heals
            // on rolls 0..9, a 10% chance.
            float randEat = Random.Range(0, 100);

            if (randEat < m_RateEatMonster)
            {
                SkillAndItemActivater.I.UseItemOrSkill(RESULT_TYPE.RecoveryHP, 1.0f, 0, "ItemActRecvHp");
            }
        }

        // The kill count feeds the kill record check in SaveInEndDive.
        DivingPlayerParam.m_KillEnemy++;
    }

    /// <summary>
    /// Adds exp directly, with no passive or difficulty scaling, and announces the amount.
    /// </summary>
    public void GetExp(int _addExp)
    {
        m_CurrentEarnExpInStage += _addExp;
        string text = string.Empty;

        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            text = _addExp + " EXP を取得";
        }
        else
        {
            text = "Got " + _addExp + " EXP";
        }

        CommonDialog.I.AddText(text, 3.0f);

        m_Ui.m_UiSkillExp.SetExpBar(m_DivingPlayerParam.m_Level, m_CurrentEarnExpInStage);
    }

    public void GiveBossDamage(int _damage = 1)
    {
        // Ignored until ReadyBossBattle has run, and again after the boss is beaten, because the
        // flag is cleared then.
        if (!m_ReadyBossBattle)
        { return; }

        m_BossHp -= _damage;

        if (m_BossHp <= 0)
        {
            m_ReadyBossBattle = false;

            // 経験値だす
            if (GameArchive.I.RegionIsJapan())
            {
                CommonDialog.I.AddText("The.Firstを撃退！！\nその異常な経験から十分なEXPを獲得！", 4.0f);
            }
            else
            {
                CommonDialog.I.AddText("beat The.First back!!\n Got enouth EXP!", 4.0f);
            }

            // Adds a large fixed amount of exp; GoalFunc caps the deeple's exp at the next-level
            // threshold, so this yields at most one level.
            m_CurrentEarnExpInStage += 9999999;

            // The goal is placed 50 units below the player's position when the boss falls and is
            // passed to the stage, so UpdateDeepMater can end the dive there.
            m_BossGoalY = m_PlayerTransf.position.y - 50.0f;

            StageManager.I.SetBossGoal(m_BossGoalY);

            // 死なない場合はそのままエスケープさせる
            if (m_IsLastStage)
            {
                // The last stage plays the boss death animation; other stages play its escape.
                TheHoleAct.I.AnimDeath();
            }
            else
            {
                TheHoleAct.I.AnimEscape();
            }
        }
        else
        {
            TheHoleAct.I.AnimDamage();
        }
    }

    // 強制Actストップさせる
    public void ForceKillBossAct()
    {
        // The null check covers the object destroyed in SetDiveInfo for non-boss dives, because
        // Unity reports destroyed objects as null.
        if (m_BossObj != null)
        {
            TheHoleAct act = m_BossObj.GetComponent<TheHoleAct>();

            if (act != null)
            {
                act.ForceKillAct();
            }
        }
    }

    /// <summary>
    /// 通知のみ
    /// </summary>
    /// <param name="_value"></param>
    void GetDep(int _value)
    {
        // Adds to the archive total and shows the gain in the dive UI.
        GameArchive.I.AddDep(_value);
        DiveUi.m_GetDepInDive.GetDep(_value);
    }

    public WONDER_TYPE GetWonder()
    {
        WONDER_TYPE type = WONDER_TYPE.RecovHp;

        // 取れたらSEがなる
        SoundMgr.I.PlaySe(SeType.GetWonder, 1.0f);


        // 抽選制のenum
        List<int> type_List = new List<int>();

        // The candidate list holds every WONDER_TYPE index 0..N-1, so the enum must be numbered
        // from 0 without gaps.
        for (int i = 0; i < System.Enum.GetValues(typeof(WONDER_TYPE)).Length; i++)
        {
            type_List.Add(i);
        }

        // 体力回復は最大時に入ってるなら抽選外に
        if (m_NowParam.Hp >= m_PassiveSkilledParam.Hp)
        {
            // At or above the passive max HP, RecovHp is removed; the remaining types are equally
            // likely, e.g. each of 3 at 1/3 when the enum has 4.
            type_List.Remove((int)WONDER_TYPE.RecovHp);
        }


        // 配布方法決定
        type = (WONDER_TYPE)type_List[Random.Range(0, type_List.Count)];

        // 配布処理
        switch (type)
        {
            case WONDER_TYPE.RecovHp:
                // No cap is needed here, because RecovHp is only drawn while HP is below the
                // passive max, so +1 reaches the max at most.
                m_NowParam.Hp++;
                DiveUi.PlayerHp.UpdateHp();

                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    CommonDialog.I.AddText("不思議\n体力が回復", 3.0f);
                }
                else
                {
                    CommonDialog.I.AddText("Wonder\nRecovery Hp", 3.0f);
                }

                break;
            case WONDER_TYPE.RecovArmor:
                // Durability goes up by 1 and is clamped to 0..max, so full armor stays full.
                GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_Durability++;
                GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_Durability = Mathf.Clamp(GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_Durability, 0, GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_DurabilityMax);

                DiveUi.PlayerHp.UpdateHp();

                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    CommonDialog.I.AddText("不思議\nアーマーが回復", 3.0f);
                }
                else
                {
                    CommonDialog.I.AddText("Wonder\nRecovery Armor", 3.0f);
                }

                break;
            case WONDER_TYPE.GetDep:
                GameArchive.I.AddDep(CommonDefine.GetDepFromWonder);
                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    CommonDialog.I.AddText("不思議\n" + CommonDefine.GetDepFromWonder + " DEP を得た", 3.0f);
                }
                else
                {
                    CommonDialog.I.AddText("Wonder\nGot " + CommonDefine.GetDepFromWonder + " DEP", 3.0f);
                }
                break;
            case WONDER_TYPE.GetMemory:
                LocalDataMgr.I.m_GameData.m_MemoryTalent++;
                LocalDataMgr.I.m_GameData.m_MemorySkill++;
                LocalDataMgr.I.m_GameData.m_MemoryItem++;

                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    CommonDialog.I.AddText("不思議\n何者かの記憶を得た", 3.0f);
                }
                else
                {
                    CommonDialog.I.AddText("Wonder\nGot someone's memory", 3.0f);
                }
                break;
        }

        return type;
    }

    /// <summary>
    /// 特性で体力アーマー回復し、UIを画面に出す
    /// </summary>
    void GoalFunc()
    {
        // プレイヤーに外に出る制御を入れる
        PlayerController.I.RcvGoal();
        // Shop updates stop and the pending boss encounter is cleared before any rewards are
        // applied.
        GameArchive.I.AllowUpdateShop(false); // 売却金額の同期を止める

        DivingPlayerParam.m_BossIsCommin = false;

        // イベントの深さを明示させる
        if (m_DiveMode == DIVE_MODE.ENDLESS)
        {
            // The endless score grows by the full stage span on a goal; a death adds only the
            // partial depth, in SetEndlessDiveRank.
            DivingPlayerParam.m_DeepScore += EndlessDefine.GOAL_DEEP_ENDLESS;
        }

        // 特性の割合計算しまー　最大体力を上げるなら回復することになる
        if ((Random.Range(0, 3) == 0))
        {
            // 能力チェック
            bool isApply = false;

            // The talent HP change has a 1-in-3 chance, since Random.Range(0, 3) gives 0, 1 or 2,
            // and applies only when it can matter: a gain needs HP below the base max, a loss
            // needs HP above 2. The result is clamped to 1..passive max, so HP 3 with -2 ends at
            // 1, and HP 4 with -5 also ends at 1.
            if (m_DivingPlayerParam.m_RecvHpPerDive > 0)
            {
                if (m_NowParam.Hp < m_DivingPlayerParam.BaseParam.Hp)
                {
                    // 最大値の制限がかかるのでデバフのハズレ出し禁止
                    isApply = true;
                }
            }
            else
            {
                if (m_DivingPlayerParam.m_RecvHpPerDive < 0)
                {
                    if (m_NowParam.Hp > 2)
                    {
                        isApply = true;
                    }
                }
            }

            if (isApply)
            {
                m_NowParam.Hp += m_DivingPlayerParam.m_RecvHpPerDive;
                m_NowParam.Hp = Mathf.Clamp(m_NowParam.Hp, 1, m_PassiveSkilledParam.Hp);

                string text = string.Empty;

                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    if (m_DivingPlayerParam.m_RecvHpPerDive > 0)
                    {
                        text = "特性により体力が " + m_DivingPlayerParam.m_RecvHpPerDive + " 回復した";
                    }
                    else
                    {
                        text = "特性により体力が " + m_DivingPlayerParam.m_RecvHpPerDive + " 減少した";
                    }
                }
                else
                {
                    if (m_DivingPlayerParam.m_RecvHpPerDive > 0)
                    {
                        text = "Restored " + m_DivingPlayerParam.m_RecvHpPerDive + " Hp with talent";
                    }
                    else
                    {
                        text = "Decreased " + m_DivingPlayerParam.m_RecvHpPerDive + " Hp with talent";
                    }
                }

                CommonDialog.I.AddText(text, 3.0f);
            }
        }

        // 最大アーマーを上げるなら回复することになる
        if ((Random.Range(0, 3) == 0))
        {
            // 能力チェック
            bool isApply = false;

            // The armor talent uses the same 1-in-3 roll: a repair needs durability below max, a
            // loss needs durability above 0, and the result is clamped to 0..max.
            if (m_DivingPlayerParam.m_RecvArmorPerDive > 0)
            {
                if (m_DivingPlayerParam.m_ArmorData.m_Durability < m_DivingPlayerParam.m_ArmorData.m_DurabilityMax)
                {
                    // 最大値の制限がかかるのでデバフのハズレ出し禁止
                    isApply = true;
                }
            }
            else
            {
                if (m_DivingPlayerParam.m_RecvArmorPerDive < 0)
                {
                    if (m_DivingPlayerParam.m_ArmorData.m_Durability > 0)
                    { isApply = true; }
                }
            }

            if (isApply)
            {
                m_DivingPlayerParam.m_ArmorData.m_Durability += m_DivingPlayerParam.m_RecvArmorPerDive;
                m_DivingPlayerParam.m_ArmorData.m_Durability = Mathf.Clamp(GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_Durability, 0, GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_DurabilityMax);

                string text = string.Empty;

                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    if (m_DivingPlayerParam.m_RecvArmorPerDive > 0)
                    {
                        text = "特性によりアーマー耐久値が " + m_DivingPlayerParam.m_RecvArmorPerDive + " 回復した";
                    }
                    else
                    {
                        text = "特性によりアーマー耐久値が " + m_DivingPlayerParam.m_RecvArmorPerDive + " 減少した";
                    }
                }
                else
                {
                    if (m_DivingPlayerParam.m_RecvArmorPerDive > 0)
                    {
                        text = "Repaired " + m_DivingPlayerParam.m_RecvArmorPerDive + " armor with talent";
                    }
                    else
                    {
                        text = "Decreased " + m_DivingPlayerParam.m_RecvArmorPerDive + " armor with talent";
                    }
                }

                CommonDialog.I.AddText(text, 3.0f);
            }
        }

        //ゴールした場合、未帰還リストにいたらはずす
        DiveDefine.SaveDeepleTtempHp(GameArchive.I.m_SelectedDeepleNo, -1);

        string escapeRescueDeepleName = string.Empty;

        // Spawning stops before the progress bookkeeping below.
        EnemyManager.I.StopSpawnEnemy();
        int nextLayer = 0;
        int nextLevel = 0;
        bool reachNewZone = false;

        // Before the last stage, the stage counter advances first, so nextLayer and nextLevel
        // describe the stage after the one just cleared; MAIN also records a new deepest layer.
        if (!m_IsLastStage)
        {
            //次のステージに進んだので最大到達レベルを記録する
            if (m_DiveMode == DIVE_MODE.ENDLESS)
            {
                DivingPlayerParam.m_CurrentEndlessStage++;
                nextLayer = EndlessDefine.LayerInEndless(DivingPlayerParam.m_CurrentEndlessStage);
                nextLevel = EndlessDefine.LevelInEndless(DivingPlayerParam.m_CurrentEndlessStage);
            }
            else
            {
                DivingPlayerParam.m_CurrentStage++;
                nextLayer = MasterData.I.GetStageParamFromId(DivingPlayerParam.m_CurrentStage).Layer;
                nextLevel = MasterData.I.GetStageParamFromId(DivingPlayerParam.m_CurrentStage).Level;

                if (nextLayer > LocalDataMgr.I.m_GameData.ReachLayer)
                {
                    reachNewZone = true;
                    LocalDataMgr.I.m_GameData.ReachLayer = nextLayer;
                }
            }

            LocalDataMgr.I.m_GameData.m_LastReachLayer = nextLayer;
        }
        else
        {
            // エンディングシーンに行くなら　最新プレイヤーのゲームデータの難易度クリアデータセット
            DivingPlayerParam.m_ClearedMainDive = true;
            LocalDataMgr.I.m_GameData.ReachLayer = m_DeepLayerNum;
            LocalDataMgr.I.m_GameData.m_CleardMainDIve = true;
            LocalDataMgr.I.m_GameData.m_LastReachLayer = 0;

            // Clear flags are cumulative: Normal also sets Easy, and Hard sets all three, each
            // with its achievement reported at 100.
            switch (DivingPlayerParam.m_MyDifficulty)
            {
                case DIFFICULTY.Easy:
                    LocalDataMgr.I.m_GameData.m_EasyClear = true;
                    RankingUtility.ReportProgress(ACHIEVEMENT.Clear_Easy, 100.0f);
                    break;
                case DIFFICULTY.Normal:
                    LocalDataMgr.I.m_GameData.m_EasyClear = true;
                    LocalDataMgr.I.m_GameData.m_NormalClear = true;
                    RankingUtility.ReportProgress(ACHIEVEMENT.ClearNormal, 100.0f);
                    break;
                case DIFFICULTY.Hard:
                    LocalDataMgr.I.m_GameData.m_EasyClear = true;
                    LocalDataMgr.I.m_GameData.m_NormalClear = true;
                    LocalDataMgr.I.m_GameData.m_HardClear = true;
                    RankingUtility.ReportProgress(ACHIEVEMENT.ClearHard, 100.0f);
                    break;
            }

            // 通過後の場所に配送するように調整
            DivingPlayerParam.m_CurrentStage = (uint)MasterData.I.GetStageParamFromLayer(LocalDataMgr.I.m_GameData.ReachLayer, 1).Id; // 次の階層のレベル1でつくる,
            // After the last stage the deeple is moved to level 1 of ReachLayer, and the next
            // layer and level are read from that stage.
            nextLevel = MasterData.I.GetStageParamFromId(DivingPlayerParam.m_CurrentStage).Level;
            nextLayer = MasterData.I.GetStageParamFromId(DivingPlayerParam.m_CurrentStage).Layer;
        }

        // A rescue happens only in non-endless dives: the lost deeple's m_DummyMyDifficulty must
        // not exceed this deeple's, and it must be on the stage just cleared, which is
        // m_CurrentStage - 1 after the increment above. It then loses its lost flag and gets base
        // HP × RecoveryHpInRescueRate, truncated.
        if (GameArchive.I.LostDeepleNo != DeepleNo.NONE)
        {
            if (!DivingPlayerParam.m_IsEndlessDive)
            {
                DeepleParamater lostDeeple = GameArchive.I.GetLostDeepleParamater();

                // 救助行為では救助した時の難易度調整よりも低い救助は認められない
                bool isCannotResqeDifficulty = ((int)DivingPlayerParam.m_DummyMyDifficulty < (int)lostDeeple.m_DummyMyDifficulty);

                // 難易度が足りていて、救助対象が今通過したステージにいれば救助
                if (!isCannotResqeDifficulty && lostDeeple.m_CurrentStage == DivingPlayerParam.m_CurrentStage - 1)
                {
                    DeepleNo lostDeepleNo = GameArchive.I.LostDeepleNo;
                    // 生存フラグをたてる
                    lostDeeple.IsLost = false;
                    lostDeeple.m_NowHp = (int)(lostDeeple.BaseParam.Hp * DiveDefine.RecoveryHpInRescueRate);
                    LocalDataMgr.I.SaveDeepleData(lostDeepleNo);
                    escapeRescueDeepleName = lostDeeple.m_Name;
                }
            }
        }

        // A next level of 1 ends the trip at base: the endless map resets, HP refills to the base
        // max, crystals are added within 0..CRYSTAL_POINT_MAX and the reward ad is offered again;
        // otherwise the current HP is carried into the next stage.
        if (nextLevel == 1)
        {
            if (m_DiveMode == DIVE_MODE.ENDLESS)
            {
                m_DivingPlayerParam.m_EndlessMap = null;
            }

            // The review request needs the Later state, layer 6 or deeper, and HP of 2 or less.
            if (GameArchive.I.NowReviewState == REVIEW_STATE.Later)
            {
                if (m_DeepLayerNum >= 6)
                {
                    if ((m_NowParam.Hp <= 2))
                    {
                        GameArchive.I.m_IsPleaseReview = true;
                    }
                }
            }

            m_ReachedBase = true;

            if (!m_IsLastStage)
            {
                // ジャンプゴール演出
                DiveUi.m_FireWorksObj.SetActive(true);
            }

            m_DivingPlayerParam.m_LookedMap = false;
            m_DivingPlayerParam.m_NowHp = GameArchive.I.GetSelectedDeepleParam().BaseParam.Hp;

            // クリスタル加算
            LocalDataMgr.I.m_GameData.m_BaseCrystalPoint += CommonDefine.GetAddCrystal(nextLayer);
            LocalDataMgr.I.m_GameData.m_BaseCrystalPoint = Mathf.Clamp(LocalDataMgr.I.m_GameData.m_BaseCrystalPoint, 0, CommonDefine.CRYSTAL_POINT_MAX);

            // 広告再生成
            LocalDataMgr.I.m_GameData.m_CanGetRewardTv = true;
        }
        else
        {
            // 死んでない前提に入る。
            GameArchive.I.GetSelectedDeepleParam().m_NowHp = m_NowParam.Hp;
        }

        // The last stage passes layer 0 to the result text.
        if (m_IsLastStage)
        {
            m_Ui.m_UiDiveResult.SetGoalText(0, nextLevel, reachNewZone, escapeRescueDeepleName, m_GetCoinCount);
        }
        else
        {
            m_Ui.m_UiDiveResult.SetGoalText(nextLayer, nextLevel, reachNewZone, escapeRescueDeepleName, m_GetCoinCount);
        }

        // レベルアップ
        m_DivingPlayerParam.m_Exp += m_CurrentEarnExpInStage;

        // Level-up gains at most one level per goal and pins exp at the threshold: level 3 needing
        // 200, with 150 stored + 120 earned, ends at level 4 with 200 exp.
        int nextLevelExp = MasterData.I.GetLevelParamFromLevel(m_DivingPlayerParam.m_Level).NextExp;

        if (m_DivingPlayerParam.m_Exp >= nextLevelExp)
        {
            m_DivingPlayerParam.m_Exp = nextLevelExp;
            m_DivingPlayerParam.m_Level++;
            m_LevelUp = true;
        }

        // ゴールしたから選んでた保存セットを残しておく
        m_DivingPlayerParam.m_PreStageArrayXNo = m_DivingPlayerParam.m_ChallengeStageArrayNo;

        // 抜けたので挑戦していたアレイの番号をもとに戻す
        m_DivingPlayerParam.m_ChallengeStageArrayNo = -1;

        // ゴールしたらアイテムをソートする
        BackPackManager.I.SortBackPack(GameArchive.I.m_SelectedDeepleNo);

        SaveInEndDive();

        // The last stage stops the flow and loads the ending scene; other stages go to the GOAL
        // state.
        if (m_IsLastStage)
        {
            DiveMainFlow.I.ChangeState(DiveFlowState.NONE);
            SceneSelecter.I.ChangeScene(SCENE.Ending, 1.0f);
        }
        else
        {
            DiveMainFlow.I.ChangeState(DiveFlowState.GOAL);
        }
    }

    /// <summary>
    /// ダメージを受ける。死亡した場合はtrueを返す
    /// </summary>
    public bool GetDamage(int _damage = 0, GameObject _enemyObj = null)
    {
        // アーマー耐久減少、アーマー＋加えていまの耐久を保存
        if (m_DivingPlayerParam.m_ArmorData.m_Durability > 0)
        {
            // While durability is above 0 the armor takes the hit: a float roll of 0..100 below
            // protection ratio + m_AddProtection blocks it, otherwise durability drops by the
            // damage; HP is untouched either way. Example: ratio 20 plus 10 blocks about 30% of
            // hits.
            float prot = Random.Range(0.0f, 100.0f);

            if (prot < m_DivingPlayerParam.m_ArmorData.m_ProtectionRatio + m_AddProtection)
            {
                // ノーダメージでアーマーが光る
                SoundMgr.I.PlaySe(SeType.BlockDamage, 1.0f);
                AnimNoDamageArmor();
            }
            else
            {
                // ダメージでアーマーの破片が飛ぶ
                PlayDamageVoice();
                m_DivingPlayerParam.m_ArmorData.m_Durability -= _damage;
                AnimDamageArmor();
            }
        }
        else
        {
            // ダメージボイスと、損害処理
            m_NowParam.Hp -= _damage;

            // On every HP hit the current HP is also saved as the temp HP.
            EffectManager.I.PlayEffect(DIVE_EFFECT.DamageBlood);

            // ここでゲームデータの最後の張力を更新する
            DiveDefine.SaveDeepleTtempHp(GameArchive.I.m_SelectedDeepleNo, m_NowParam.Hp);

            // 盗難保険
            if (m_InsuranceValue > 0)
            {
                // Insurance pays m_InsuranceValue -5..+5, so 20 gives 15 to 25.
                int rand = Random.Range(-5, 6);
                int value = m_InsuranceValue + rand;

                GetDep(value);
            }

            // At 2 HP or less, outside the last stage and boss fights, the low-HP music starts.
            if (m_NowParam.Hp <= 2)
            {
                if (!m_IsLastStage)
                {
                    if (!IsBossBattle)
                    {
                        SoundMgr.I.PlayBgm(BgmType.LowHp, 1.0f, true, 0.3f);
                    }
                }
            }

            // 狂化の速度変更
            if (m_NowParam.Hp < 2)
            {
                // Below 2 HP, the berserker rate replaces the cooldown rate; the effect plays only
                // when the value actually changes.
                if (m_RateBerserker > 0.0f)
                {
                    if (m_RateBerserkerCT != m_RateBerserker)
                    {
                        // チリーンチリーン
                        DiveUi.m_FastCtEffect.Play();
                        m_RateBerserkerCT = m_RateBerserker;
                    }
                }
            }

            // On death, HP is floored at 0, and the killer is recorded if an enemy object was
            // given.
            if (m_NowParam.Hp <= 0)
            {
                m_NowParam.Hp = 0;

                // 死亡行動
                if (_enemyObj)
                    SetEnemyNoKilledHim(_enemyObj);

                // 救出イベントが起こるかチェック
                if (!DivingPlayerParam.m_IsEndlessDive)
                {
                    // In non-endless dives, a remaining reward escape avoids game over: death
                    // bookkeeping and a temp lost record are saved, the flow moves to
                    // RewardEscape, and false is returned as if the deeple were alive.
                    if (m_DivingPlayerParam.m_CountRewardEscape > 0)
                    {
                        DeathFunc();
                        SaveTempLost();

                        DiveMainFlow.I.ChangeState(DiveFlowState.RewardEscape);
                        return false;
                    }

                    // 救助強制はここだったが、クラッシュしたので移動させた
                    GameArchive.I.ForceDeathFromLost();

                    // 救出用保存処理
                    GameArchive.I.ForceLostDeeple(GameArchive.I.m_SelectedDeepleNo);
                }

                // 今回はスペアログ登録たちのバッチ処理
                DeathFunc();

                // Otherwise the deeple is forced dead or lost (non-endless only), DeathFunc saves,
                // and game over starts; this is the only path that returns true.
                m_DiveMainFlow.StartGameOver();
                m_Ui.PlayerHp.UpdateHp();

                return true;
            }

            // The damage voice plays only for HP hits the deeple survives; armor hits play their
            // own sound or voice above.
            PlayDamageVoice();
        }

        m_Ui.PlayerHp.UpdateHp();

        return false;
    }

    /// <summary>
    /// Male deeples use one damage sound; the others pick one of three at random with equal chance.
    /// </summary>
    void PlayDamageVoice()
    {
        GENDER sex = DivingPlayerParam.m_Gender;

        if (sex == GENDER.Man)
        {
            SoundMgr.I.PlaySe(SeType.PlayerDamage, 1.0f);
        }
        else
        {
            int voiceNo = Random.Range(0, 3);

            switch (voiceNo)
            {
                case 0:
                default:
                    SoundMgr.I.PlaySe(SeType.PlayerDamageFemale01, 1.0f);
                    break;
                case 1:
                    SoundMgr.I.PlaySe(SeType.PlayerDamageFemale02, 1.0f);
                    break;
                case 2:
                    SoundMgr.I.PlaySe(SeType.PlayerDamageFemale03, 1.0f);
                    break;
            }
        }
    }

    public void PlayDeathVoice()
    {
        GENDER sex = DivingPlayerParam.m_Gender;

        if (sex == GENDER.Man)
        {
            SoundMgr.I.PlaySe(SeType.PlayerFallShout, 1.0f);
        }
        else
        {
            SoundMgr.I.PlaySe(SeType.PlayerFallShoutFemale, 1.0f);
        }
    }

    /// <summary>
    /// Records the forced-lost state with the deeple and the player's truncated position;
    /// ResetTempLost undoes it when a reward escape is taken.
    /// </summary>
    void SaveTempLost()
    {
        LocalDataMgr.I.m_LostAndDeathData.m_ForceDeathFromLostData = true;
        LocalDataMgr.I.m_LostAndDeathData.m_ForceLostFromDeepleNo = GameArchive.I.m_SelectedDeepleNo;
        LocalDataMgr.I.m_LostAndDeathData.m_ForceLostPosX = (int)m_PlayerTransf.position.x;
        LocalDataMgr.I.m_LostAndDeathData.m_ForceLostPosY = (int)m_PlayerTransf.position.y;
        LocalDataMgr.I.Save(LOCAL_DATA.LOST_AND_DEATH_DATA);
    }

    void ResetTempLost()
    {
        LocalDataMgr.I.m_LostAndDeathData.m_ForceDeathFromLostData = false;
        LocalDataMgr.I.m_LostAndDeathData.m_ForceLostFromDeepleNo = DeepleNo.NONE;
        LocalDataMgr.I.Save(LOCAL_DATA.LOST_AND_DEATH_DATA);
    }

    /// <summary>
    /// Searches the hit object and then its parents for EnemyCommonParam; reaching the root without
    /// one returns and keeps the previous killer number.
    /// </summary>
    public void SetEnemyNoKilledHim(GameObject _enemy)
    {
        EnemyCommonParam ene = _enemy.GetComponent<EnemyCommonParam>();

        // アサインされていない
        Transform tf = _enemy.transform;

        // 親の情報を読み取るままループする
        while (!ene)
        {
            tf = tf.transform.parent;

            // whileによる無限ループ回避のためにここでreturn;させる
            if (!tf)
            { return; }

            ene = tf.GetComponent<EnemyCommonParam>();
        }

        if (ene)
        {
            m_EnemyNoKillHim = (int)ene.m_EnumyNo;
        }
    }

    /// <summary>
    /// Scales the counter-volt object uniformly to base size × lightning rate (1.5 × 1.2 gives 1.8)
    /// and hides it after 0.8 seconds; SetUpdate(false) keeps that delay on scaled time.
    /// </summary>
    public void CounterVolt()
    {
        Vector3 scale = DiveUi.m_CounterVolt.transform.localScale;

        float lightningValue = (I.m_CounterVoltBaseSize * m_NowParam.AddLightningRate);//主の大きさをさらに増減される

        scale = new Vector3(lightningValue, lightningValue, lightningValue);

        DiveUi.m_CounterVolt.transform.localScale = scale;

        DiveUi.m_CounterVolt.SetActive(true);

        DOVirtual.DelayedCall(0.8f, () =>
        {
            DiveUi.m_CounterVolt.SetActive(false);
        }).SetUpdate(false);
    }

    /// <summary>
    /// Declining a reward escape: the flow goes back to DIVING, then the deeple is forced dead or
    /// lost and game over starts, as in GetDamage.
    /// </summary>
    public void RcvCancelEscape()
    {
        // nextFlowを上書きする
        DiveMainFlow.I.ChangeState(DiveFlowState.DIVING);

        GameArchive.I.ForceDeathFromLost();

        // 救出用保存処理
        GameArchive.I.ForceLostDeeple(GameArchive.I.m_SelectedDeepleNo);
        PlayerController.I.RcvStartDeath();
        m_DiveMainFlow.StartGameOver();
        m_Ui.PlayerHp.UpdateHp();
    }

    /// <summary>
    /// Uses up one reward escape, clears the temp lost record written in GetDamage, and escapes
    /// with half the base HP.
    /// </summary>
    public void FuncRewardEscape()
    {
        m_DivingPlayerParam.m_CountRewardEscape--;
        ResetTempLost();

        FuncEscape(true);
    }


    /// <summary>
    /// ノーダメージで0.3パルスで1秒
    /// </summary>
    void AnimNoDamageArmor()
    {
        // Existing tweens are killed first, so a new hit restarts the effect from a known scale
        // and colour; the armor shrinks from 6 to 3 over 0.3 s while its additive sprite fades
        // from white to black over 1 s and is then hidden.
        m_ArmorObj.transform.DOKill();
        m_ArmorSpriteAdditive.DOKill();

        m_ArmorSpriteAdditive.color = Color.white;
        m_ArmorObj.transform.localScale = new Vector3(6, 6, 6);
        m_ArmorObj.SetActive(true);

        m_ArmorObj.transform.DOScale(new Vector3(3, 3, 3), 0.3f);
        m_ArmorSpriteAdditive.DOColor(Color.black, 1.0f).SetEase(Ease.InQuart).OnComplete(() =>
        {
            m_ArmorObj.SetActive(false);
        });
    }

    /// <summary>
    /// ダメージでアーマーを揺らして赤く光らせる
    /// </summary>
    void AnimDamageArmor()
    {
        // Same restart as the no-damage effect, but red, fixed at scale 3 and shaken for 1 s.
        m_ArmorObj.transform.DOKill();
        m_ArmorSpriteAdditive.DOKill();

        m_ArmorSpriteAdditive.color = Color.red;
        m_ArmorObj.transform.localScale = new Vector3(3, 3, 3);
        m_ArmorObj.transform.DOShakePosition(1.0f, 1.0f, 20, 90.0f);
        m_ArmorObj.SetActive(true);

        m_ArmorSpriteAdditive.DOColor(Color.black, 1.0f).SetEase(Ease.InQuart).OnComplete(() =>
        {
            m_ArmorObj.SetActive(false);
        });
    }

    /// <summary>
    /// Adds HP and caps it at the passive max; for example 6 + 3 with a max of 7 gives 7.
    /// </summary>
    public void RcvHP(int _value)
    {
        m_NowParam.Hp += _value;

        if (m_NowParam.Hp > m_PassiveSkilledParam.Hp)
        {
            m_NowParam.Hp = m_PassiveSkilledParam.Hp;
        }

        m_Ui.PlayerHp.UpdateHp();
    }

    /// <summary>
    /// Adds stamina and caps it at the passive max stamina, in the same way as RcvHP.
    /// </summary>
    public void RcvStamina(float _value)
    {
        m_NowParam.Stamina += _value;

        if (m_NowParam.Stamina > m_PassiveSkilledParam.Stamina)
        {
            m_NowParam.Stamina = m_PassiveSkilledParam.Stamina;
        }
    }

    /// <summary>
    /// Shared death bookkeeping: it stops shop updates, offers the reward ad from level 2 up,
    /// records the killer and temp HP, hides the stamina UI and saves; endless dives also mark the
    /// deeple dead, fill in the death data and submit the depth rank before saving.
    /// </summary>
    void DeathFunc()
    {
        GameArchive.I.AllowUpdateShop(false);

        // 広告再生成
        if (DivingPlayerParam.m_Level >= 2)
        {
            LocalDataMgr.I.m_GameData.m_CanGetRewardTv = true;
        }

        // 何で死んだか登録
        DivingPlayerParam.m_EnemyIdKillHim = m_EnemyNoKillHim;

        //未帰還リスト用に残ったディープルの体力記録をとる
        DiveDefine.SaveDeepleTtempHp(GameArchive.I.m_SelectedDeepleNo, m_NowParam.Hp);

        // とりあえずスタミナUIだけここで消しとく
        m_Ui.m_UiStaminaBar.VisibleStaminaBar(false);

        if (DivingPlayerParam.m_IsEndlessDive)
        {
            GameArchive.I.GetSelectedDeepleParam().IsDead = true;
            LocalDataMgr.I.m_LostAndDeathData.m_EnemyNoKillWho = m_EnemyNoKillHim;
            LocalDataMgr.I.m_LostAndDeathData.m_DeathDeepleName = GameArchive.I.GetSelectedDeepleParam().m_Name;
            LocalDataMgr.I.m_LostAndDeathData.m_DeathDeepleGender = GameArchive.I.GetSelectedDeepleParam().m_Gender;

            SetEndlessDiveRank();
            SaveInEndDive();
        }
        else
        {
            SaveInEndDive();
        }


    }

    /// <summary>
    /// Replaces the kill record only when it is beaten, then saves deeple, lost/death, game and
    /// storage data.
    /// </summary>
    void SaveInEndDive()
    {
        if (DivingPlayerParam.m_KillEnemy > LocalDataMgr.I.m_RankingData.m_KillTop)
        {
            LocalDataMgr.I.m_RankingData.m_KillTop = DivingPlayerParam.m_KillEnemy;
            LocalDataMgr.I.Save(LOCAL_DATA.RANKING_DATA);
        }

        // セーブを行う
        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo);

        LocalDataMgr.I.Save(LOCAL_DATA.LOST_AND_DEATH_DATA);

        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
        LocalDataMgr.I.Save(LOCAL_DATA.STORAGE);
    }

    /// <summary>
    /// Adds the depth reached in this stage to m_DeepScore, clamped to 0..span: y -120 with a span
    /// of 300 adds 120, and y below -300 adds 300.
    /// </summary>
    void SetEndlessDiveRank()
    {
        float nowDeep = -GetNowDeepInStage();
        nowDeep = Mathf.Clamp(nowDeep, 0, -m_GoalDeepInStage);
        int gainDeep = (int)nowDeep;

        m_DivingPlayerParam.m_DeepScore += (uint)Mathf.Floor(gainDeep);

        // ランキング登録
        GameArchive.I.SetRankDeepleParam(DivingPlayerParam);
    }

    /// <summary>
    /// True when the enemy is above the player's y plus the delete offset; with the player at -200
    /// and an offset of 30, enemies above -170 qualify.
    /// </summary>
    public bool HaveToDeleteEnemy(Vector2 _enemyPos)
    {
        float deletePosY = GetNowDeepInStage() + DiveDefine.GetDeleteEnemyPos();

        if (_enemyPos.y > deletePosY)
        {
            return true;
        }

        return false;
    }

    public void ChangeDiveMainFlow(DiveFlowState _state)
    {
        m_DiveMainFlow.ChangeState(_state);
    }

    /// <summary>
    /// Freezes time, stops the flow, clears the challenge and temp HP, and stores HP as the
    /// pre-dive value, or as half the base HP for a reward escape (integer division, so 7 gives 3).
    /// </summary>
    public void FuncEscape(bool _isRewardEscape = false)
    {
        SelnobexTime.SetTimeScale(0.0f);
        DiveMainFlow.I.ChangeDiveMainFlow(DiveFlowState.NONE);
        PlayerController.I.RcvEscape();

        m_DivingPlayerParam.m_ChallengeStageArrayNo = -1;
        // The dive ends here with the HP saved below, so the interrupted-dive HP is cleared as at the goal.
        DiveDefine.SaveDeepleTtempHp(GameArchive.I.m_SelectedDeepleNo, -1);


        DivingPlayerParam.m_NowHp = m_PreDiveHp;

        if (_isRewardEscape)
        {
            DivingPlayerParam.m_NowHp = DivingPlayerParam.BaseParam.Hp / 2;
        }

        SaveInEndDive();
    }

    /// <summary>
    /// Slows time to 0.3, hides the player, opens the light, stores the current HP as both temp and
    /// saved HP, and returns to base camp after 2 seconds.
    /// </summary>
    public void FuckKunchoEat()
    {
        SelnobexTime.SetTimeScale(0.3f);
        m_PlayerRootObj.SetActive(false);
        DeepleLight.I.LightOpenOrClose(true);

        //エスケープと同期した処理、体力がわからなくなるので戻す
        DiveDefine.SaveDeepleTtempHp(GameArchive.I.m_SelectedDeepleNo, m_NowParam.Hp);
        DivingPlayerParam.m_NowHp = m_NowParam.Hp;
        SaveInEndDive();

        DOVirtual.DelayedCall(2.0f, () =>
        {
            SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1.0f);
        });
    }

    /// <summary>
    /// Coins count only in the DIVING state; in the simulator, reaching the goal count shows the
    /// results, otherwise each coin adds CoinValueInDiving Dep.
    /// </summary>
    public void GetCoin()
    {
        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING))
        { return; }

        m_GetCoinCount++;

        SoundMgr.I.PlaySe(SeType.GetCoin, 1.0f);


        if (GameArchive.I.m_IsDivingSimulator)
        {
            UiSimulator.I.UpdateCoinText();

            if (m_GetCoinCount >= m_SimulatorGoalCount)
            {
                UiResultSimulator.I.SetSimulatorResult();
                DiveMainFlow.I.ChangeState(DiveFlowState.ResultSimulator);
            }
        }
        else
        {
            LocalDataMgr.I.m_GameData.Dep += CommonDefine.CoinValueInDiving;
        }
    }

    /// <summary>
    /// Adds GetWorldSpeed once per call, so the timer advances only as often as it is called.
    /// </summary>
    public void UpdateTimer()
    {
        m_SimulatorTimer += SelnobexTime.GetWorldSpeed();
        UiSimulator.I.UpdateTimerText();
    }

    /// <summary>
    /// おんなじステージで過去のデータを読み出して思い出を取得する
    /// </summary>
    /// <param name="_data"></param>
    public void GetDeepleMemory(DeepleMemoryData _data)
    {
        // Adds the memory's three counters, each capped at HaveMemoryMax.
        LocalDataMgr.I.m_GameData.m_MemoryTalent += _data.MemoryTalent;
        LocalDataMgr.I.m_GameData.m_MemorySkill += _data.MemorySkill;
        LocalDataMgr.I.m_GameData.m_MemoryItem += _data.MemoryItem;

        if (LocalDataMgr.I.m_GameData.m_MemoryTalent > CommonDefine.HaveMemoryMax)
        {
            LocalDataMgr.I.m_GameData.m_MemoryTalent = CommonDefine.HaveMemoryMax;
        }

        if (LocalDataMgr.I.m_GameData.m_MemorySkill > CommonDefine.HaveMemoryMax)
        {
            LocalDataMgr.I.m_GameData.m_MemorySkill = CommonDefine.HaveMemoryMax;
        }

        if (LocalDataMgr.I.m_GameData.m_MemoryItem > CommonDefine.HaveMemoryMax)
        {
            LocalDataMgr.I.m_GameData.m_MemoryItem = CommonDefine.HaveMemoryMax;
        }



        // 取得テキスト
        string tx = string.Empty;
        // Roll 0..19: in Japanese, cases 0-6 give specific lines and 7-19 the default one, so the
        // default appears 65% of the time; other regions use one special line at 1, a 5% chance.
        int lineNo = Random.Range(0, 20);

        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            switch (lineNo)
            {
                case 0:
                    tx = _data.DeepleName + "だろうか\n\n原型を留めていなかった";
                    break;
                case 1:
                    tx = _data.DeepleName + "・・・\n\n安らかに眠れ";
                    break;
                case 2:
                    tx = "遺族に伝えなければ・・・\n\n" + _data.DeepleName + "は底を向き\n死んでいったと！";
                    break;
                case 3:
                    tx = _data.DeepleName + "の分まで\n深く、もっと深く";
                    break;
                case 4:
                    tx = _data.DeepleName + "は\n家族の写真を握りしめ\n事切れていた";
                    break;
                case 5:
                    tx = _data.DeepleName + "は\n何を見たのか\n絶望の表情を浮かべていた";
                    break;
                case 6:
                    tx = "「" + _data.DeepleName + "、ここに到達」\nと壁に刻まれている";
                    break;
                default:
                    tx = _data.DeepleName + "の記憶が\n一瞬、頭をよぎる・・・";
                    break;
            }
        }
        else
        {
            switch (lineNo)
            {
                case 1:
                    tx = "It is engraved on the wall.\n\n" + _data.DeepleName + " was here.";
                    break;
                default:
                    tx = "It flashBacked\n" + _data.DeepleName + "'s Memories . . .";
                    break;
            }
        }


        CommonDialog.I.AddText(tx, 4.0f);

        // リストから削除
        LocalDataMgr.I.m_LostAndDeathData.m_DeathData.Remove(_data);

        // Removing the data from the death list and saving it keeps SetDeepleMemory from spawning
        // this memory again.
        LocalDataMgr.I.Save(LOCAL_DATA.LOST_AND_DEATH_DATA);
    }
}

/*
 * Runs the base camp scene as a state machine. Start registers one state object for each State
 * value and enters SetBase, and InitBase rebuilds the camp from saved data: unlocked layer
 * objects, ground and stone colors, deeple cards, crystals, unlock offers, a pending death rumor
 * and presents. While the machine is in Wait, UI callbacks such as PushedDeeple and RcvTap pick
 * the next state, often from the pop-up currently shown. Most handlers first check the current
 * state, and closing a panel returns to Wait. The selection is held in two places that must agree:
 * SelectedDeepleButtonNo is a 0-based button index, with -1 for none, and
 * GameArchive.I.m_SelectedDeepleNo is the matching 1-based DeepleNo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base-camp scene controller. It passes itself and its State enum to the generic base, so each
/// registered state object receives this instance.
/// </summary>
public class BaseMainFlow : StateObjectBase<BaseMainFlow, BaseMainFlow.State>
{
    /// <summary>
    /// Singleton reference assigned in Awake. PushedDeeple also reads selection through it.
    /// </summary>
    public static BaseMainFlow I { get; private set; }

    /// <summary>
    /// The stateList entries in Start are added in exactly this order, one per value from NONE to
    /// END.
    /// </summary>
    public enum State
    {
        NONE,
        SetBase,
        Intro,
        Wait,
        dive,
        Hire,
        Shopping,
        LearnSkill,
        MoveBase,
        MoveBaseWcalling,
        SettingBackPack,
        SettingSkill,
        Stats,
        MemoryMachine,
        CraftMan,
        MineCrystal,
        UnlockItem,
        UnlockSkill,
        SettingOther,
        EndlessDIve,
        AddStorage,
        Ranking,
        RewardTv,
        Tutorial,
        SelectDifficulty,
        WcallDiveIn,
        PleaseReview,
        Simulator,
        END,
    }

    /// <summary>
    /// Only the first instance registers. A later one destroys just this component, not its
    /// GameObject, and returns before touching I.
    /// </summary>
    void Awake()
    {
        if ( I != null )
        {
            Destroy( this );
            return;
        }

        I = this;
    }


    [SerializeField,Header("UiBinder")]
    private BaseUiBinder m_Base_Ui;

    /// <summary>
    /// Indexed by layer and compared with ReachLayer in InitBase. Null slots are skipped.
    /// </summary>
    [SerializeField]
    private BaseObjSwitcher[] m_ObjSwitcher;

    /// <summary>
    /// Element 0 is treated specially. It carries the optional gradient effect and, in the
    /// stage-color branch, gets a slightly lighter tint than the rest.
    /// </summary>
    public SpriteRenderer[] m_GroundSprite;

    /// <summary>
    /// Every SpriteRenderer under this object gets a randomized tint derived from the ground color
    /// in InitBase.
    /// </summary>
    [SerializeField]
    private GameObject m_StonesParent;

    /// <summary>
    /// Its child color-change effects and animations are only switched on when the main dive has
    /// been cleared.
    /// </summary>
    [SerializeField]
    private GameObject m_WallObj;

    public BaseUiBinder BaseUi { get { return m_Base_Ui; } }

    /// <summary>
    /// InitBase, PushedDeeple and ChangeBase write its m_IsLostDeeple flag.
    /// </summary>
    public BaseDeepleController m_DeepleController;

    /// <summary>
    /// Rebuilt by SetStragePanel with backpack items first, then storage items. Each button's
    /// m_IsOn flag decides which list the item lands in when the panel is saved.
    /// </summary>
    private List<UiButtonStorageItem> m_ItemButtonList = new List<UiButtonStorageItem>();

    [SerializeField, Header( "アイテムアイコンが入る親Obj" )]
    private GameObject m_StorageItemParent;

    /// <summary>
    /// Parent for the crystals that GenerateCrystal spawns, one per stored base crystal point.
    /// </summary>
    [SerializeField]
    private GameObject m_CrystralParent;
    [SerializeField]
    private GameObject m_CrystalPrefab;

    [SerializeField]
    private ParticleSystem m_BreakCrystalEffect;

    /// <summary>
    /// Half-extents of the spawn area in the parent's local space. For (2, 1), x is drawn from [-2,
    /// 2] and y from [-1, 1].
    /// </summary>
    [SerializeField, Header( "クリスタル生成のLocal座標限界" )]
    private Vector2 m_CrystalLimitVect = Vector2.zero;

    /// <summary>
    /// Crystal price of the next item unlock. SetUnlockItem fills it, RcvTap compares it with the
    /// crystals owned, and RcvUnlockItem subtracts it.
    /// </summary>
    private int m_UnlockItemCost;
    [SerializeField]
    private SpriteRenderer m_UnlockItemImage;
    [SerializeField]
    private CircleCollider2D m_UnlockItemColl;
    [SerializeField]
    private Text m_UnlockItemValueText;

    /// <summary>
    /// Skill counterpart of m_UnlockItemCost, filled by SetUnlockSkill and spent in RcvUnlockSkill.
    /// </summary>
    private int m_UnlockSkillCost;
    [SerializeField]
    private SpriteRenderer m_UnlockItemSkill;
    [SerializeField]
    private CircleCollider2D m_UnlockSkillColl;
    [SerializeField]
    private Text m_UnlockSkillValueText;

    /// <summary>
    /// PushedDeeple points this follower at the selected deeple's card transform when that deeple
    /// is not treated as lost.
    /// </summary>
    [SerializeField]
    private FollowPos m_CameraFollow;

    /// <summary>
    /// 0-based index into BaseDeeples and m_DeepleButton, with -1 meaning nothing is selected. The
    /// DeepleNo for an index is the index plus 1, so button 0 is DEEPLE_01.
    /// </summary>
    public int SelectedDeepleButtonNo = -1;

    /// <summary>
    /// Shown or hidden together with its collider by SetRewardTv.
    /// </summary>
    [SerializeField]
    private GameObject m_RewardTv;
    [SerializeField]
    private CircleCollider2D m_RewardTvColl;

    [SerializeField]
    private GameObject m_CaveEntranceObj;

    /// <summary>
    /// Each flag is set when its unlock list has no next level. Whichever of SetUnlockItem and
    /// SetUnlockSkill runs second sees the other flag and records m_UnlockAll. InitBase calls the
    /// item side first, so the skill call sets it when both lists are exhausted.
    /// </summary>
    private bool m_UnlockedItemAll = false;
    private bool m_UnlockedSkillAll = false;

    /// <summary>
    /// Resets time scale to 1 and caps the frame rate at 30. The state list is filled before the
    /// machine is created and SetBase is entered, so every state object exists by the time the
    /// first change happens.
    /// </summary>
    private void Start()
    {
        SelnobexTime.SetTimeScale( 1.0f );
        Application.targetFrameRate = 30;

        stateList.Add( new StateBaseNone( this ) );
        stateList.Add( new StateBaseSetBase( this ) );
        stateList.Add( new StateBaseIntro( this ) );
        stateList.Add( new StateBaseWait( this ) );
        stateList.Add( new StateBaseDive( this ) );
        stateList.Add( new StateBaseHire( this ) );
        stateList.Add( new StateBaseShopping( this ) );
        stateList.Add( new StateBaseLearnSkill( this ) );
        stateList.Add( new StateMoveBase( this ) );
        stateList.Add( new StateBaseMoveWCalling( this ) );
        stateList.Add( new StateBaseSetBackPack( this ) );
        stateList.Add( new StateBaseSetSkill( this ) );
        stateList.Add( new StateBaseStats( this ) );
        stateList.Add( new StateBaseMemoryMachine( this ) );
        stateList.Add( new StateBaseCraftman( this ) );
        stateList.Add( new StateBaseMineCrystal( this ) );
        stateList.Add( new StateBaseUnlockItem( this ) );
        stateList.Add( new StateBaseUnlockSkill( this ) );
        stateList.Add( new StateBaseSettingOther( this ) );
        stateList.Add( new StateBaseEndlessDive( this ) );
        stateList.Add( new StateBaseAddStorage( this ) );
        stateList.Add( new StateBaseRanking( this ) );
        stateList.Add( new StateBaseRewardTv( this ) );
        stateList.Add( new StateBaseTutorial( this ) );
        stateList.Add( new StateBaseSelectDifficulty( this ) );
        stateList.Add( new StateBaseWcallDive( this ) );
        stateList.Add( new StateBasePleaseReview( this ) );
        stateList.Add( new StateBaseSimulator( this ) );
        stateList.Add( new StateBaseEnd( this ) );

        stateMachine = new StateMachine<BaseMainFlow>();

        ChangeState( State.SetBase );
    }

    /// <summary>
    /// Builds the camp view from saved data. If the active scene is not BASE_CAMP, it only requests
    /// that scene with 1.0f as the second argument and returns without initializing anything.
    /// </summary>
    public void InitBase()
    {
        if ( SceneSelecter.I.GetCurrentScene() != SCENE.BASE_CAMP )
        {
            SceneSelecter.I.ChangeScene( SCENE.BASE_CAMP, 1.0f );
            return;
        }

        // Forced death and forced loss recorded in the save are applied here, before the HP checks
        // and deeple cards below read deeple data.
        if ( LocalDataMgr.I.m_LostAndDeathData.m_ForceDeathFromLostData )
        {
            GameArchive.I.ForceDeathFromLost();
        }

        if ( LocalDataMgr.I.m_LostAndDeathData.m_ForceLostFromDeepleNo != DeepleNo.NONE )
        {
            GameArchive.I.ForceLostDeeple( LocalDataMgr.I.m_LostAndDeathData.m_ForceLostFromDeepleNo );
        }

        SoundMgr.I.PlayBgm( BgmType.Base );
        SoundMgr.I.PlayEnvSe( EnvSoundType.Camp, 1f, true );

        SetRewardTv();

        // Layers below reachLayer switch on and the switcher at exactly reachLayer switches off.
        // With reachLayer 3, switchers 0 to 2 turn on, 3 turns off, and 4 and above are left as
        // they are.
        int reachLayer = LocalDataMgr.I.m_GameData.ReachLayer;

        for ( int i = 0 ; i < m_ObjSwitcher.Length ; i++ )
        {
            if ( m_ObjSwitcher[ i ] == null )
            {
                continue;
            }

            if ( i < reachLayer)
            {
                m_ObjSwitcher[ i ].ObjSwitch( true );
            }
            else if( i == reachLayer)
            {
                m_ObjSwitcher[ i ].ObjSwitch( false );
            }
        }

        // The simulator button is activated when the dive tutorial flag is set, or otherwise when
        // ReachLayer is above 1. In any other case its active state is left unchanged.
        if ( LocalDataMgr.I.m_TutorialData.m_Dive )
        {
            BaseUi.m_BaseSimlater.SetActive( true );
        }
        else
        {
            if ( LocalDataMgr.I.m_GameData.ReachLayer > 1 )
            {
                BaseUi.m_BaseSimlater.SetActive( true );
            }
        }

        // Base color for the ground and the stones. It stays white if neither branch below assigns
        // one.
        Color color = Color.white;

        // A last layer of 0 with the main dive not yet cleared is normalized to 1 and saved. The
        // cleared test just below then fails, and the stage-color branch uses layer 1.
        if ( LocalDataMgr.I.m_GameData.m_LastReachLayer == 0 && !LocalDataMgr.I.m_GameData.m_CleardMainDIve )
        {
            LocalDataMgr.I.m_GameData.m_LastReachLayer = 1;
            LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );
        }

        // Cleared main dive: all ground sprites turn yellow, the gradient on the first ground
        // sprite is enabled if present, and the color-change effects and animations on the wall
        // and cave entrance are switched on.
        if ( LocalDataMgr.I.m_GameData.m_LastReachLayer == 0 && LocalDataMgr.I.m_GameData.m_CleardMainDIve )
        {
            color = Color.yellow;

            for ( int i = 0; i < m_GroundSprite.Length; i++ )
            {
                m_GroundSprite[ i ].color = color;
            }

            _2dxFX_4Gradients grad = m_GroundSprite[0].gameObject.GetComponent<_2dxFX_4Gradients>();

            if ( grad )
            {
                grad.enabled = true;
            }

            _2dxFX_ColorChange[] caveColorChangeArr = m_WallObj.GetComponentsInChildren<_2dxFX_ColorChange>();
            Animation[] caveUanimationArr = m_WallObj.GetComponentsInChildren<Animation>();

            for ( int i = 0; i < caveColorChangeArr.Length; i++ )
            {
                caveColorChangeArr[ i ].enabled = true;
            }

            for ( int i = 0; i < caveUanimationArr.Length; i++ )
            {
                caveUanimationArr[ i ].enabled = true;
            }

            _2dxFX_ColorChange caveEntranceColorChange = m_CaveEntranceObj.GetComponentInChildren<_2dxFX_ColorChange>();
            Animation caveEntranceAnimattion = m_CaveEntranceObj.GetComponentInChildren<Animation>();

            caveEntranceColorChange.enabled = true;
            caveEntranceAnimattion.enabled = true;
            
        }
        else
        {
            // Takes the level-1 stage of the last reached layer, then reloads it by id. Its
            // GroundColor indexes GameArchive's ground color table. If the id lookup returns null,
            // the color stays white and the ground sprites keep their current tint.
            uint id = (uint)MasterData.I.GetStageParamFromLayer( LocalDataMgr.I.m_GameData.m_LastReachLayer, 1 ).Id;

            Entity_StageParam.Param stageParam = MasterData.I.GetStageParamFromId( id );

            if ( stageParam != null )
            {
                color = GameArchive.I.m_GroundColors[ stageParam.GroundColor ].m_Color;

                for ( int i = 0; i < m_GroundSprite.Length; i++ )
                {
                    if ( i == 0 )
                    {
                        // Moves the first sprite 10% toward white. For example, (0.5, 0.3, 0.2)
                        // becomes (0.55, 0.37, 0.28).
                        m_GroundSprite[ i ].color = Color.Lerp( color, Color.white, 0.1f );
                    }
                    else
                    {
                        m_GroundSprite[ i ].color = color;
                    }
                }
            }

        }

        // Each stone jitters every RGB channel by up to ±0.3, then is lerped 60% toward white. The
        // result is 0.4 × (c + jitter) + 0.6, which shrinks the jitter to ±0.12. With c = 0.5 and
        // jitter -0.3, the channel becomes 0.68.
        SpriteRenderer[] stones = m_StonesParent.GetComponentsInChildren<SpriteRenderer>();

        for ( int i = 0; i < stones.Length; i++ )
        {
            Color setColor;
            setColor.r = color.r + Random.Range( -0.3f, 0.3f );
            setColor.g = color.g + Random.Range( -0.3f, 0.3f );
            setColor.b = color.b + Random.Range( -0.3f, 0.3f );
            setColor.a = 1.0f;
            stones[i].color = Color.Lerp( setColor, Color.white, 0.6f );
        }

        // The HP checks run before the cards are filled, so the cards show any HP that
        // CheckDeepleHp overwrote.
        BaseUi.m_UiBaseStats.SetAllStats();

        CheckDeepleHp( DeepleNo.DEEPLE_01 );
        CheckDeepleHp( DeepleNo.DEEPLE_02 );
        CheckDeepleHp( DeepleNo.DEEPLE_03 );
        BaseUi.BaseDeeples[ 0 ].SetDeepleInfo( LocalDataMgr.I.m_Deeple01 );
        BaseUi.BaseDeeples[ 1 ].SetDeepleInfo( LocalDataMgr.I.m_Deeple02 );
        BaseUi.BaseDeeples[ 2 ].SetDeepleInfo( LocalDataMgr.I.m_Deeple03 );

        BaseUi.m_DeepleButton[ 0 ].SetDeepleButton( LocalDataMgr.I.m_Deeple01 );
        BaseUi.m_DeepleButton[ 1 ].SetDeepleButton( LocalDataMgr.I.m_Deeple02 );
        BaseUi.m_DeepleButton[ 2 ].SetDeepleButton( LocalDataMgr.I.m_Deeple03 );

        // When CanOrderToDeeple returns NONE, every deeple button is switched to its hire prompt.
        DeepleNo freeOrderNo = GameArchive.I.CanOrderToDeeple();

        if ( freeOrderNo == DeepleNo.NONE )
        {
            for( int i=0;i< BaseUi.m_DeepleButton.Length; i++ )
            {
                BaseUi.m_DeepleButton[ i ].SetLetsHire();
            }
        }

        // SetUnlockItem runs before SetUnlockSkill, which matters for the m_UnlockAll rule
        // described at m_UnlockedItemAll.
        BaseUi.m_UiSkillMasterFlow.SetSkillLesson();

        SetUnlockItem();
        SetUnlockSkill();
        CheckAchievement();

        RankingUtility.ReportScore();

        BaseUi.BaseDeepleInfo.SetDeepleInfo( null );

        GenerateCrystal();

        // A positive m_EnemyNoKillWho marks a pending rumor about a deeple's death. The message is
        // built in Japanese or English by region, with one pronoun for GENDER.Man and the other
        // for any other value. The record is then cleared and saved, so the rumor appears only
        // once.
        if ( LocalDataMgr.I.m_LostAndDeathData.m_EnemyNoKillWho > 0 )
        {
            string telop = string.Empty;
            string deathLog = GameArchive.I.GetDeathLog( LocalDataMgr.I.m_LostAndDeathData.m_EnemyNoKillWho, LocalDataMgr.I.m_LostAndDeathData.m_DeathDeepleGender );
            string name = LocalDataMgr.I.m_LostAndDeathData.m_DeathDeepleName;

            if ( GameArchive.I.RegionCode == REGION.JAPANESE )
            {
                string he = string.Empty;
                if(LocalDataMgr.I.m_LostAndDeathData.m_DeathDeepleGender == GENDER.Man)
                {
                    he = "彼";
                }
                else
                {
                    he = "彼女";
                }
                telop = "行方不明となっていた" + name + "の噂を聞いた。\n" + he + "は" + deathLog + "らしい・・・";
            }
            else
            {
                string he = string.Empty;
                if ( LocalDataMgr.I.m_LostAndDeathData.m_DeathDeepleGender == GENDER.Man )
                {
                    he = "he";
                }
                else
                {
                    he = "She";
                }
                telop = "Someone heard " + name + "'s rumor.\n" + he + " seems to have been " + deathLog;
            }

            CommonDialog.I.AddText( telop, 7.0f );

            LocalDataMgr.I.m_LostAndDeathData.m_EnemyNoKillWho = (int)EnemyNo.NONE;
            LocalDataMgr.I.m_LostAndDeathData.m_DeathDeepleName = string.Empty;
            LocalDataMgr.I.Save( LOCAL_DATA.LOST_AND_DEATH_DATA );
        }

        // The box appears only when the present list exists and has at least one entry.
        // FuncPresentBox consumes the entries one at a time.
        if ( LocalDataMgr.I.m_BaseCampData.m_PresentList != null && LocalDataMgr.I.m_BaseCampData.m_PresentList.Count > 0 )
        {
            BaseUi.m_PresentBox.AppearBox();
        }
    }

    /// <summary>
    /// Reports achievement progress on a 0–100 scale, with 100 for completed clears and unlocks.
    /// The kill values are scaled so that 500 or 1000 kills reach 100. For example, m_KillTop 250
    /// reports 50 for Kill_500 and 25 for Kill_1000, and these values are not capped here.
    /// </summary>
    public void CheckAchievement()
    {
        if( LocalDataMgr.I.m_GameData.m_EasyClear)
        {
            RankingUtility.ReportProgress( ACHIEVEMENT.Clear_Easy, 100.0f );
        }

        if ( LocalDataMgr.I.m_GameData.m_NormalClear )
        {
            RankingUtility.ReportProgress( ACHIEVEMENT.ClearNormal, 100.0f );
        }

        if ( LocalDataMgr.I.m_GameData.m_HardClear )
        {
            RankingUtility.ReportProgress( ACHIEVEMENT.ClearHard, 100.0f );
        }

        float kill500 = LocalDataMgr.I.m_RankingData.m_KillTop / 5.0f;
        RankingUtility.ReportProgress( ACHIEVEMENT.Kill_500, kill500 );

        float kill1000 = LocalDataMgr.I.m_RankingData.m_KillTop / 10.0f;
        RankingUtility.ReportProgress( ACHIEVEMENT.Kill_1000, kill1000 );

        // 全てアンロックしているか
        if( LocalDataMgr.I.m_GameData.m_UnlockAll )
        {
            RankingUtility.ReportProgress( ACHIEVEMENT.UnlockAll, 100.0f );
        }
    }

    /// <summary>
    /// The collider and the object follow the same saved flag, so the TV cannot be tapped while
    /// hidden.
    /// </summary>
    public void SetRewardTv()
    {
        bool active = LocalDataMgr.I.m_GameData.m_CanGetRewardTv;
        m_RewardTvColl.enabled = active;
        m_RewardTv.SetActive( active );
    }

    /// <summary>
    /// Clears the selection, then silently reselects the previously selected deeple if it is alive,
    /// or else the first deeple that can take orders. If there is none, the archive's selection is
    /// cleared. PushedDeeple only acts in Wait, so outside Wait the index stays -1.
    /// </summary>
    public void SetInitSelectDeeple()
    {
        SelectedDeepleButtonNo = -1;

        if( GameArchive.I.m_SelectedDeepleNo != DeepleNo.NONE && !GameArchive.I.GetSelectedDeepleParam().IsDead )
        {
            PushedDeeple( (int)GameArchive.I.m_SelectedDeepleNo - 1, true );
            return;
        }

        DeepleNo freeOrderNo = GameArchive.I.CanOrderToDeeple();

        if( freeOrderNo != DeepleNo.NONE )
        {
            PushedDeeple( (int)( freeOrderNo - 1 ), true );
        }
        else
        {
            GameArchive.I.m_SelectedDeepleNo = DeepleNo.NONE;
        }
    }

    /// <summary>
    /// Skips dead deeples. If the current HP differs from what DiveDefine.CompareHpNowAndTemp
    /// returns, it overwrites the HP with that value, logs the change and saves the deeple's data.
    /// </summary>
    private void CheckDeepleHp( DeepleNo _deepleNo )
    {
        if ( GameArchive.I.GetDeepleParamater( _deepleNo ).IsDead )
        {
            return;
        }

        if ( GameArchive.I.GetDeepleParamater( _deepleNo ).m_NowHp != DiveDefine.CompareHpNowAndTemp( _deepleNo ) )
        {
            GameArchive.I.GetDeepleParamater( _deepleNo ).m_NowHp = DiveDefine.CompareHpNowAndTemp( _deepleNo );
            Debug.Log( "中断HPが存在するので" + _deepleNo.ToString() + "のHPを" + DiveDefine.CompareHpNowAndTemp( _deepleNo ) + "に変更しました。" );

            LocalDataMgr.I.SaveDeepleData( _deepleNo, true, false );
        }
    }

    /// <summary>
    /// Spawns one crystal prefab per stored base crystal point, each at a random local position
    /// inside m_CrystalLimitVect. A count of 0 spawns none. StartMineCrystal lowers the stored
    /// count, so mined crystals are not respawned.
    /// </summary>
    private void GenerateCrystal()
    {
        for ( int i = 0; i < LocalDataMgr.I.m_GameData.m_BaseCrystalPoint; i++ )
        {
            Vector2 vect = Vector2.zero;
            vect.x = Random.Range( -m_CrystalLimitVect.x, m_CrystalLimitVect.x );
            vect.y = Random.Range( -m_CrystalLimitVect.y, m_CrystalLimitVect.y );

            GameObject crystal = Instantiate( m_CrystalPrefab, m_CrystralParent.transform, false );

            crystal.transform.localPosition = vect;
        }
    }

    /// <summary>
    /// Handles a tap on deeple button _deepleButtonNo (0-based) and only acts in Wait. A dead
    /// deeple clears the selection and falls through to the hire flow. A living one becomes
    /// selected: its backpack is loaded, its info is shown and the previous card is deselected. It
    /// is also marked lost if it is off a level-1 stage, is endless diving, has a challenge stage
    /// index of 0 or more, has looked at the map, or IsLost is set. Only when none of these hold
    /// does the camera follow it and its card get highlighted. The pop-up opens in every living
    /// case.
    /// </summary>
    public void PushedDeeple(int _deepleButtonNo, bool _noSe = false )
    {
        if ( !IsCurrentState( State.Wait ) )
        {
            return;
        }

        DeepleParamater deepleParam = new DeepleParamater();
        deepleParam = GameArchive.I.GetDeepleParamater( (DeepleNo)( _deepleButtonNo + 1 ) );

        if( deepleParam.IsDead )
        {
            if( SelectedDeepleButtonNo != -1 && SelectedDeepleButtonNo != _deepleButtonNo )
            {
                m_Base_Ui.BaseDeeples[ SelectedDeepleButtonNo ].RcvNoSelect();
            }

            BaseUi.BaseDeepleInfo.SetDeepleInfo( null );
            SelectedDeepleButtonNo = -1;
            TriggerHireButton();
        }
        else
        {
            if ( !_noSe )
            {
                SoundMgr.I.PlaySe( SeType.Button_Act );
            }

            GameArchive.I.m_SelectedDeepleNo = (DeepleNo)( _deepleButtonNo + 1 );

            BackPackManager.I.SetCurrentBackPack();

            m_Base_Ui.BaseDeepleInfo.SetDeepleInfo( deepleParam );

            if ( SelectedDeepleButtonNo != -1 && SelectedDeepleButtonNo != _deepleButtonNo )
            {
                m_Base_Ui.BaseDeeples[ SelectedDeepleButtonNo ].RcvNoSelect();
            }

            SelectedDeepleButtonNo = _deepleButtonNo;
            Entity_StageParam.Param stageParam = MasterData.I.GetStageParamFromId( deepleParam.m_CurrentStage );

            if ( stageParam.Level != 1 || deepleParam.m_IsEndlessDive || deepleParam.m_ChallengeStageArrayNo > -1 || deepleParam.m_LookedMap )
            {
                m_DeepleController.m_IsLostDeeple = true;
            }
            else if( deepleParam.IsLost )
            {
                m_DeepleController.m_IsLostDeeple = true;
            }
            else
            {
                m_DeepleController.m_IsLostDeeple = false;
                m_CameraFollow.m_TargetTransf = I.BaseUi.BaseDeeples[ I.SelectedDeepleButtonNo ].transform;
                
                m_Base_Ui.BaseDeeples[ SelectedDeepleButtonNo ].RcvSelect();
            }

            BaseUi.m_UiDeeplePopUp.OpenPopUp( _deepleButtonNo );
        }
        
    }

    /// <summary>
    /// Dispatches a tap in Wait according to which pop-up PopUpState reports as open. Branches that
    /// cannot proceed, such as too few crystals or the default case, return without feedback. The
    /// exception is a deeple that already cleared the main dive, which hears the no-action sound.
    /// </summary>
    public void RcvTap()
    {
        if ( !IsCurrentState( State.Wait ) )
        {
            return;
        }

        switch ( PopUpState.I.m_NowState )
        {
            case PopUpState.State.PopDive:
                {
                    if ( GameArchive.I.GetSelectedDeepleParam().m_ClearedMainDive )
                    {
                        SoundMgr.I.PlaySe( SeType.Button_NoAct );
                    }
                    else
                    {
                        // A deeple with no difficulty chosen yet goes to difficulty selection
                        // first. Otherwise the dive flow starts directly.
                        if( GameArchive.I.GetSelectedDeepleParam().m_MyDifficulty == DIFFICULTY.None )
                        {
                            ChangeState( State.SelectDifficulty );
                        }
                        else
                        {
                            ChangeState( State.WcallDiveIn );
                        }
                    }
                }
                break;
            case PopUpState.State.PopHire:
                TriggerHireButton();
                break;
            case PopUpState.State.PopMoveBase:
                SoundMgr.I.PlaySe( SeType.OpenPanel );
                ChangeState( State.MoveBase );
                break;
            case PopUpState.State.PopSetBackPack:
                SoundMgr.I.PlaySe( SeType.OpenBag );
                ChangeState( State.SettingBackPack );
                break;
            case PopUpState.State.PopShopping:
                SoundMgr.I.PlaySe( SeType.OpenPanel );
                ChangeState( State.Shopping );
                break;
            case PopUpState.State.PopSkillMaster:
                // The state changes only when the skill master accepts the purchase request.
                bool setSkill = m_Base_Ui.m_UiSkillMasterFlow.PushedBuySkillButton();
                if( setSkill )
                {
                    SoundMgr.I.PlaySe( SeType.OpenPanel );
                    ChangeState( State.LearnSkill );
                }
                break;
            case PopUpState.State.PopMemoryMachine:
                SoundMgr.I.PlaySe( SeType.MemoryStart );
                ChangeState( State.MemoryMachine );
                break;
            case PopUpState.State.PopCraftMan:
                SoundMgr.I.PlaySe( SeType.OpenPanel );
                ChangeState( State.CraftMan );
                break;
            case PopUpState.State.Crystal:
                // The crystal pop-up is hidden after switching to MineCrystal. EndMineCrystal
                // later reads PopUpState.I.m_NowObj as the crystal that was mined.
                ChangeState( State.MineCrystal );
                PopUpState.I.Hide( PopUpState.State.Crystal );
                break;

            case PopUpState.State.EndlessDive:
                ChangeState( State.EndlessDIve );
                break;

            case PopUpState.State.AddStorage:
                ChangeState( State.AddStorage );
                break;

            case PopUpState.State.Ranking:
                ChangeState( State.Ranking );
                break;

            case PopUpState.State.RewardTV:
                ChangeState( State.RewardTv );
                break;

            case PopUpState.State.Simulator:
                ChangeState( State.Simulator );
                break;

            case PopUpState.State.UnlockItem:
                // Affordability uses >=, so exactly the cost is enough. For example, 5 crystals
                // against a cost of 5 unlocks.
                if ( LocalDataMgr.I.m_GameData.m_HaveCrystal >= m_UnlockItemCost )
                {
                    SoundMgr.I.PlaySe( SeType.UnlockFanfare );
                    ChangeState( State.UnlockItem );
                }
                else
                {
                    return;
                }
                break;

            case PopUpState.State.UnlockSkill:
                if( LocalDataMgr.I.m_GameData.m_HaveCrystal >= m_UnlockSkillCost )
                {
                    SoundMgr.I.PlaySe( SeType.UnlockFanfare );
                    ChangeState( State.UnlockSkill );
                }
                else
                {
                    return;
                }
                break;
            case PopUpState.State.PresentBox:
                FuncPresentBox();
                break;
            default:
                return;
        }

    }

    /// <summary>
    /// Opens the first present, so the list must have at least one entry. Only the Dep reward type
    /// grants anything and shows a message. Every other type is still removed without reward. Both
    /// base camp and game data are saved, then the stats UI is refreshed.
    /// </summary>
    public void FuncPresentBox()
    {
        BaseUi.m_PresentBox.VisibleBox( false );

        BaseUi.m_PresentOpenEffect.gameObject.SetActive( true );
        BaseUi.m_PresentOpenEffect.Play();
        SoundMgr.I.PlaySe( SeType.GetWonder );

        int rewardValue = LocalDataMgr.I.m_BaseCampData.m_PresentList[ 0 ].m_RewardValue;

        string telop = string.Empty;
        switch ( LocalDataMgr.I.m_BaseCampData.m_PresentList[ 0 ].m_RewardType )
        {
            case REACH_REWARD.Dep:
                GameArchive.I.AddDep( rewardValue );
                BaseUi.m_GetSomethingInBase.GetDep( rewardValue );
                SoundMgr.I.PlaySe( SeType.Button_Buy );
                if ( GameArchive.I.RegionIsJapan() )
                {
                    telop = rewardValue + "Depを獲得!!";
                }
                else
                {
                    telop = "Got " + rewardValue + "Dep!!";
                }
                break;
            default:
                break;
        }

        if(telop != string.Empty)
        {
            CommonDialog.I.AddText( telop, 4 );
        }

        LocalDataMgr.I.m_BaseCampData.m_PresentList.RemoveAt( 0 );
        LocalDataMgr.I.Save( LOCAL_DATA.BASECAMP_DATA );
        LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );
        BaseUi.m_UiBaseStats.SetAllStats();
    }

    /// <summary>
    /// Plays the button sound and enters the dive state. Unlike most handlers, it does not check
    /// the current state.
    /// </summary>
    public void TriggerPrepare()
    {
        SoundMgr.I.PlaySe( SeType.Button_Act );

        ChangeState( State.dive );
    }

    /// <summary>
    /// Only acts in Wait. The panel sound plays even when no deeple is dead, but Hire is entered
    /// only if at least one deeple is dead.
    /// </summary>
    public void TriggerHireButton()
    {
        if ( !IsCurrentState( State.Wait ) )
        {
            return;
        }

        SoundMgr.I.PlaySe( SeType.OpenPanel );

        if ( LocalDataMgr.I.m_Deeple01.IsDead || LocalDataMgr.I.m_Deeple02.IsDead || LocalDataMgr.I.m_Deeple02.IsDead || LocalDataMgr.I.m_Deeple03.IsDead )
        {
            ChangeState( State.Hire );
        }
    }

    /// <summary>
    /// Layer chosen in RcvSelectedMoveBase and read later by ChangeBase, either right away or after
    /// PushedEscape.
    /// </summary>
    int m_PushedMoveBaseNum;

    public void RcvMoveBase()
    {
        ChangeState( State.MoveBase );
    }

    /// <summary>
    /// Cancels moving the selected deeple's card and returns to Wait. It assumes a deeple is
    /// selected, since SelectedDeepleButtonNo is used as an index.
    /// </summary>
    public void RcvCloseMoveLayerPanel()
    {
        if ( IsCurrentState( State.MoveBase ) )
        {
            SoundMgr.I.PlaySe( SeType.ClosePanel );
            m_Base_Ui.BaseDeeples[ SelectedDeepleButtonNo ].CanselMoveBase();
            ChangeState( State.Wait );
        }
    }

    /// <summary>
    /// Stores the chosen layer. A deeple standing on a level-1 stage moves immediately. Any other
    /// level enters MoveBaseWcalling instead.
    /// </summary>
    public void RcvSelectedMoveBase( int _layerNum )
    {
        if ( IsCurrentState( State.MoveBase ) )
        {
            m_PushedMoveBaseNum = _layerNum;

            int level = MasterData.I.GetStageParamFromId( GameArchive.I.GetSelectedDeepleParam().m_CurrentStage ).Level;

            if( level == 1 )
            {
                ChangeBase();
            }
            else
            {
                ChangeState( State.MoveBaseWcalling );
            }
        }
    }

    /// <summary>
    /// Puts the selected deeple on the level-1 stage of the stored layer and saves it. It then
    /// clears the lost flag, refreshes and highlights the card and info panel, and returns to Wait.
    /// </summary>
    private void ChangeBase()
    {
        SoundMgr.I.PlaySe( SeType.Elevator );

        uint stageId = (uint)MasterData.I.GetStageParamFromLayer( m_PushedMoveBaseNum, 1 ).Id;
        GameArchive.I.GetSelectedDeepleParam().m_CurrentStage = stageId;
        LocalDataMgr.I.SaveDeepleData( GameArchive.I.m_SelectedDeepleNo, true, true );
        m_DeepleController.m_IsLostDeeple = false;

        BaseUi.BaseDeeples[ SelectedDeepleButtonNo ].SetDeepleInfo( GameArchive.I.GetSelectedDeepleParam() );
        m_Base_Ui.BaseDeeples[ SelectedDeepleButtonNo ].RcvSelect();
        m_Base_Ui.BaseDeepleInfo.SetDeepleInfo( GameArchive.I.GetSelectedDeepleParam() );

        ChangeState( State.Wait );
    }

    /// <summary>
    /// Empties the selected deeple's backpack item list and saves, then moves it with ChangeBase,
    /// which saves once more.
    /// </summary>
    public void PushedEscape()
    {
        GameArchive.I.GetBackPackData( GameArchive.I.m_SelectedDeepleNo ).m_ItemList.Clear();
        LocalDataMgr.I.SaveDeepleData( GameArchive.I.m_SelectedDeepleNo, true, true );
        ChangeBase();
    }

    /// <summary>
    /// Returns to layer selection without moving.
    /// </summary>
    public void PushedCanselEscape()
    {
        ChangeState( State.MoveBase );
    }

    public void PushedBackPackButton()
    {
        if ( !IsCurrentState( State.Wait ) )
        {
            return;
        }

        ChangeState( State.SettingBackPack );
    }

    public void PushedCanselSetBackpack()
    {
        if ( IsCurrentState( State.SettingBackPack ) )
        {
            ChangeState( State.Wait );
        }
    }

    /// <summary>
    /// Only acts in SettingBackPack. It rebuilds both lists from the toggles, one element of
    /// quantity 1 per button, replaces the current backpack and the storage wholesale, sorts both,
    /// and returns to Wait.
    /// </summary>
    public void PushedSaveSetBackPack()
    {
        if ( !IsCurrentState( State.SettingBackPack ) )
        {
            return;
        }

        List<BackpackElement> storageList = new List<BackpackElement>();
        List<BackpackElement> backPackList = new List<BackpackElement>();

        for ( int i = 0; i < m_ItemButtonList.Count; i++ )
        {
            if ( m_ItemButtonList[ i ].m_IsOn )
            {
                backPackList.Add( new BackpackElement( m_ItemButtonList[ i ].m_Id, 1 ) );
            }
            else
            {
                storageList.Add( new BackpackElement( m_ItemButtonList[ i ].m_Id, 1 ) );
            }
        }

        BackPackManager.I.m_CurrentBackPack.m_ItemList = backPackList;
        StorageMgr.I.MyStaroge.m_ItemList = storageList;

        BackPackManager.I.SortBackPack( GameArchive.I.m_SelectedDeepleNo );
        StorageMgr.I.SortStorageItem();

        ChangeState( State.Wait );
    }

    /// <summary>
    /// Rebuilds the item grid for the selected deeple. If the button prefab fails to load, it logs
    /// an error and leaves the old buttons in place. Otherwise it destroys the existing buttons,
    /// points the current backpack at the selected deeple's data, and adds backpack items toggled
    /// on followed by storage items toggled off.
    /// </summary>
    public void SetStragePanel()
    {
        string path = ResourcePath.GetPath( ResourcePath.RESOURCE_TYPE.Prefab_BaseItemButton );
        GameObject prefab = LoadResource.LoadAt<GameObject>( path );

        if ( !prefab )
        {
            Debug.LogError( "アイテムのPrefabリソースがありません" );
            return;
        }

        foreach ( Transform child in m_StorageItemParent.transform )
        {
            Destroy( child.gameObject );
        }

        m_ItemButtonList.Clear();
        BackPackManager.I.m_CurrentBackPack = GameArchive.I.GetBackPackData( GameArchive.I.m_SelectedDeepleNo );

        for ( int i = 0; i < BackPackManager.I.m_CurrentBackPack.m_ItemList.Count; i++ )
        {
            GameObject buttonObj = GameObject.Instantiate( prefab, m_StorageItemParent.transform, false );
            UiButtonStorageItem itemButton = buttonObj.GetComponent<UiButtonStorageItem>();

            itemButton.SetStorageButton( BackPackManager.I.m_CurrentBackPack.m_ItemList[ i ].ItemId, 1, true );

            m_ItemButtonList.Add( itemButton );
        }

        for ( int i = 0; i < StorageMgr.I.MyStaroge.m_ItemList.Count; i++ )
        {
            GameObject buttonObj = GameObject.Instantiate( prefab, m_StorageItemParent.transform, false );
            UiButtonStorageItem itemButton = buttonObj.GetComponent<UiButtonStorageItem>();

            itemButton.SetStorageButton( StorageMgr.I.MyStaroge.m_ItemList[ i ].ItemId, 1, false );

            m_ItemButtonList.Add( itemButton );
        }
    }

    /// <summary>
    /// Counts buttons toggled into the backpack. Together with CountStorangeNow, it always adds up
    /// to m_ItemButtonList.Count.
    /// </summary>
    public uint CountBackPackNow()
    {
        uint count = 0;
        for ( int i = 0 ; i < m_ItemButtonList.Count ; i++ )
        {
            if ( m_ItemButtonList[ i ].m_IsOn )
            {
                count++;
            }
        }

        return count;
    }

    public uint CountStorangeNow()
    {
        uint count = 0;
        for ( int i = 0 ; i < m_ItemButtonList.Count ; i++ )
        {
            if ( !m_ItemButtonList[ i ].m_IsOn )
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Only acts in Wait. It plays the panel sound and opens skill setting.
    /// </summary>
    public void PushedSkillButton()
    {
        if ( !IsCurrentState( State.Wait ) )
        {
            return;
        }
        SoundMgr.I.PlaySe( SeType.OpenPanel );
        DeepleParamater dp = GameArchive.I.GetSelectedDeepleParam();

        ChangeState( State.SettingSkill );
    }

    /// <summary>
    /// Closing requires both this flow to be in SettingSkill and UiSetSkill to be in its own Wait
    /// state, so taps during a skill sub-step are ignored.
    /// </summary>
    public void PushedCanselSetSkill()
    {
        if ( !IsCurrentState( State.SettingSkill ) )
        {
            return;
        }

        if ( !UiSetSkill.I.IsCurrentState( UiSetSkill.SetSkillState.Wait ) )
        {
            return;
        }

        SoundMgr.I.PlaySe( SeType.ClosePanel );

        ChangeState( State.Wait );
    }

    public void PushedStats()
    {
        if ( !IsCurrentState( State.Wait ) )
        {
            return;
        }

        SoundMgr.I.PlaySe( SeType.OpenPanel );

        ChangeState( State.Stats );
    }

    /// <summary>
    /// In Ranking, this only closes the ranking status and stays in Ranking, because the Stats
    /// check that follows returns early.
    /// </summary>
    public void PushedCanselStats()
    {
        if ( IsCurrentState( State.Ranking ) )
        {
            BaseUi.m_UiRanking.CloseStatus();
        }

        if ( !IsCurrentState( State.Stats ) )
        {
            return;
        }

        SoundMgr.I.PlaySe( SeType.ClosePanel );

        BaseUi.m_DeepleStatusUi.ClosePanel();

        ChangeState( State.Wait );
    }

    /// <summary>
    /// Opens the shop only from Wait, without a sound, unlike the pop-up path in RcvTap.
    /// </summary>
    public void PushedShopButton()
    {
        if ( IsCurrentState( State.Wait ) )
        {
            ChangeState( State.Shopping );
        }
    }

    public void PushCancelMemoryMachine()
    {
        if ( !IsCurrentState( State.MemoryMachine ) )
        {
            return;
        }

        ChangeState( State.Wait );
    }

    /// <summary>
    /// Grants one crystal and saves the reduced base crystal count at once, so the crystal is not
    /// respawned even if the scene is left mid-animation. It then plays the mining animation on the
    /// selected card, which requires a valid SelectedDeepleButtonNo.
    /// </summary>
    public void StartMineCrystal()
    {
        GameArchive.I.AddCrystal( 1 );

        LocalDataMgr.I.m_GameData.m_BaseCrystalPoint--;
        LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );

        BaseUi.BaseDeeples[ SelectedDeepleButtonNo ].PlayAnim( BaseDeeple.State.Mine );
    }
 
    /// <summary>
    /// Plays the break effect at the pop-up's current object, the mined crystal, then destroys that
    /// object, updates the crystal counter and returns to Wait.
    /// </summary>
    public void EndMineCrystal()
    {
        m_BreakCrystalEffect.transform.position = PopUpState.I.m_NowObj.transform.position;
        m_BreakCrystalEffect.Play();

        BaseUi.m_GetSomethingInBase.SetTarget( BaseUi.BaseDeeples[ SelectedDeepleButtonNo ].transform );
        BaseUi.m_GetSomethingInBase.GetCrystal();
        BaseUi.m_UiBaseStats.SetCrystalText();

        Destroy( PopUpState.I.m_NowObj );
        ChangeState( State.Wait );
    }

    /// <summary>
    /// Looks up the shop master entry for the next level, the current level plus 1. A null entry
    /// means every item is unlocked: the offer is hidden, its text is set to "---", and the
    /// all-unlocked check runs. Otherwise the icon, the cost text (for example "x 5" for
    /// NeedCrystal 5) and the unlock UI are set for that entry.
    /// </summary>
    private void SetUnlockItem()
    {
        uint id = 0;

        Entity_ShopMasterParam.Param param = MasterData.I.GetShopMasterParamFromLevel( LocalDataMgr.I.m_BaseCampData.m_LevelShopMaster + 1 );

        if ( param == null )
        {
            // 全てのアイテムを開放済みなら描画をオフにし、以降の処理を行わない
            m_UnlockItemImage.enabled = false;
            m_UnlockItemColl.enabled = false;
            m_UnlockItemValueText.text = "---";
            m_UnlockedItemAll = true;

            // 全解放判定
            if ( !LocalDataMgr.I.m_GameData.m_UnlockAll && m_UnlockedSkillAll )
            {
                LocalDataMgr.I.m_GameData.m_UnlockAll = true;
                LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );
            }

            return;
        }
        m_UnlockItemImage.enabled = true;
        m_UnlockItemColl.enabled = true;

        // パラメータから開放する情報を参照
        id = (uint)param.UnlockItemId;
        m_UnlockItemCost = param.NeedCrystal;

        // 画像セット
        m_UnlockItemImage.sprite = ItemDefine.GetItemIconSprite( id );

        // コスト情報をセット
        m_UnlockItemValueText.text = "x " + m_UnlockItemCost.ToString();
        
        // UIにセット
        BaseUi.m_ItemUnlockUi.SetUnlockItem( id );
    }

    /// <summary>
    /// Raises the shop level and saves before deducting m_UnlockItemCost. The offer itself is not
    /// refreshed here; EndUnlockItem does that by calling SetUnlockItem for the new next level.
    /// </summary>
    public void RcvUnlockItem()
    {
        // セーブして知識レベルを上げる
        LocalDataMgr.I.m_BaseCampData.m_LevelShopMaster++;
        LocalDataMgr.I.Save( LOCAL_DATA.BASECAMP_DATA );

        // コストを消費する
        GameArchive.I.AddCrystal( -m_UnlockItemCost );
        LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );
        BaseUi.m_UiBaseStats.SetCrystalText();

        // UIを変更
        BaseUi.m_ItemUnlockUi.OpenLevelUpShop();
    }

    /// <summary>
    /// Loads the next item offer, or hides it if none remain, then returns to Wait.
    /// </summary>
    public void EndUnlockItem()
    {
        SetUnlockItem();
        ChangeState( State.Wait );
    }

    /// <summary>
    /// Skill counterpart of SetUnlockItem. It looks up the skill master entry for the current level
    /// plus 1 and hides the offer when none exists.
    /// </summary>
    private void SetUnlockSkill()
    {
        int id = 0;

        Entity_SkillMasterParam.Param param = MasterData.I.GetSkillMasterParamFromLevel( LocalDataMgr.I.m_BaseCampData.m_LevelSkillMaster + 1 );

        if ( param == null )
        {
            // 全てのスキルを開放済みなら描画をオフにし、以降の処理を行わない
            m_UnlockItemSkill.enabled = false;
            m_UnlockSkillColl.enabled = false;
            m_UnlockSkillValueText.text = "---";
            m_UnlockedSkillAll = true;

            // 全解放判定
            if( !LocalDataMgr.I.m_GameData.m_UnlockAll && m_UnlockedItemAll )
            {
                LocalDataMgr.I.m_GameData.m_UnlockAll = true;
                LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );
            }

            return;
        }
        m_UnlockItemSkill.enabled = true;
        m_UnlockSkillColl.enabled = true;

        // パラメータから開放する情報を参照
        id = param.UnlockSkillId;
        m_UnlockSkillCost = param.NeedCrystal;

        // 画像セット
        m_UnlockItemSkill.sprite = SkillDefine.GetSkillSprite( id );

        // コスト情報をセット
        m_UnlockSkillValueText.text = "x " + m_UnlockSkillCost.ToString();
        
        // UIにセット
        BaseUi.m_SkillUnlockUi.SetUnlockSkill( id );
    }

    /// <summary>
    /// Raises the skill level and saves, then deducts m_UnlockSkillCost, which RcvTap already
    /// checked against the crystals owned.
    /// </summary>
    public void RcvUnlockSkill()
    {
        // セーブして知識レベルを上げる
        LocalDataMgr.I.m_BaseCampData.m_LevelSkillMaster++;
        LocalDataMgr.I.Save( LOCAL_DATA.BASECAMP_DATA );

        // コストを消費する
        GameArchive.I.AddCrystal( -m_UnlockSkillCost );
        LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );
        BaseUi.m_UiBaseStats.SetCrystalText();

        // UIを変更
        BaseUi.m_SkillUnlockUi.OpenLevelUpSkill();
    }

    /// <summary>
    /// Loads the next skill offer, or hides it if none remain, then returns to Wait.
    /// </summary>
    public void EndUnlockSkill()
    {
        SetUnlockSkill();
        ChangeState( State.Wait );
    }

    /// <summary>
    /// Only acts in Wait. It opens the settings panel before switching to SettingOther.
    /// </summary>
    public void PushedSettingButton()
    {
        if ( !IsCurrentState( State.Wait ) )
        {
            return;
        }

        BaseUi.m_SettingUi.OpenSettingPanel();
        ChangeState( State.SettingOther );
    }
}

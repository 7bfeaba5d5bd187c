/*
 * Runs the dive map screen. It loads or randomly builds a grid of stages for the current layer, or
 * for the endless dive. It draws stage icons, connecting lines, the player and other divers on
 * that grid, and enables only the stages the player can reach next. A choice, whether tapped or
 * resumed from save, passes through the Prepare state. The choice resolves the stage type, may
 * reveal a hidden stage and may roll a boss, and tweens the player's sprite to that stage.
 * DoAction then moves to the dive scene or opens a camp, shop or treasure panel, whose OK handlers
 * rebuild the map with SetMap and return to Wait.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;
using Color = UnityEngine.Color;

/// <summary>
/// マップに潜入する為に行うステージ選択
/// 攻略すべきステージを選択
/// </summary>
public class DiveMapUi : StateObjectBase<DiveMapUi, DiveMapUi.State>
{
    /// <summary>
    /// Percent chance, from 0 to 100, that a column pair on rows after the first opens both cells
    /// instead of one.
    /// </summary>
    private float DOUBLE_STAGE_RATE = 50;
    /// <summary>
    /// Percent chance that a stage next to a treasure on the row above is kept as a danger dive; a
    /// roll above 80 cancels it, so about 20% are not.
    /// </summary>
    private int TREASURE_NEXT_DANGER_RATE = 80;
    /// <summary>
    /// Percent chance that a danger dive picked by GetRandomStageType becomes a hidden nightmare
    /// dive instead.
    /// </summary>
    private int DANGER_MUTATE_DEATH_RATE = 10;

    /// <summary>
    /// マップデータ
    /// マスが増えると横
    /// 行が増えると下へ行く
    /// </summary>
    private int[,] m_Mapdata;
    /// <summary>
    /// Type of the stage being entered, set in RcvSelectedStage and read by PlaySeNextStage and
    /// DoAction; SetMap resets it.
    /// </summary>
    private DiveStageType m_ChallengeStageType;
    /// <summary>
    /// Layer index for normal dives, taken from the stage master data in SetMap; it stays 0 in
    /// endless mode and indexes the saved map list.
    /// </summary>
    private int m_Layer;
    /// <summary>
    /// True when the player stands on the map's final row, so the next move goes to the last dive
    /// icon instead of a grid cell.
    /// </summary>
    private bool m_isLastLevel;
    /// <summary>
    /// Copied from the selected diver's parameters on every SetMap, so it switches persistence
    /// between the endless map and the per-layer map list.
    /// </summary>
    private bool m_isEndlessDive;
    [SerializeField] private Image m_BackGroundImage;
    /// <summary>
    /// Background tint: index 0 for normal layers, index 1 for the endless dive.
    /// </summary>
    [SerializeField] private Color[] m_BackGroundColor = new Color[2];
    [SerializeField] private RawImage m_MapImage;
    [SerializeField] private GameObject m_PrefabStageIcon;
    [SerializeField] private Text m_LayerName;
    [SerializeField] private GameObject m_WayObj;
    [SerializeField] private Transform m_IconParent;
    [SerializeField] private Transform m_WayParent;
    [SerializeField] private ParticleSystem m_OpenSecretEffect;
    [SerializeField] private RectTransform m_CurrentBaseRect;
    [SerializeField] private RectTransform m_LastDiveRect;
    [SerializeField] private DeepleSpriteSetter m_DeepleSpriteSetter;
    [SerializeField] private DeepleSpriteSetter[] m_OtherDeepleSpriteSetter;
    [SerializeField] private RectTransform m_ContentRect;
    [SerializeField] private GameObject m_DeathCaveNameObj;
    /// <summary>
    /// Y anchor per map row, indexed by the first index of m_Mapdata; the last row's entry also
    /// places the last dive icon.
    /// </summary>
    [SerializeField] private float[] m_StageIconPosY;
    /// <summary>
    /// X anchor per map column, indexed by the second index of m_Mapdata.
    /// </summary>
    [SerializeField] private float[] m_StageIconPosX;
    /// <summary>
    /// Sprites indexed by the integer value of a stage type; hidden cells (100 or more) never index
    /// it directly and use m_SecretSprite instead.
    /// </summary>
    [SerializeField] private Sprite[] m_TypeSprite;
    [SerializeField] private Sprite m_SecretSprite;
    [SerializeField] private CanvasScaler m_canvasScaler;

    /// <summary>
    /// Duration in seconds of the tween that moves the player to the chosen stage; revealing a
    /// hidden stage lowers it to 2 seconds for this instance.
    /// </summary>
    private float m_MoveTime = 2.5f;
    /// <summary>
    /// Set by SetMap to the other-diver sprite drawn as lost, so CheckRescue can stand it back up.
    /// </summary>
    private RectTransform m_LostDeepleRect;

    /// <summary>
    /// Single live instance; Awake assigns it and removes later duplicates.
    /// </summary>
    public static DiveMapUi I { get; private set; }

    public enum State
    {
        None,
        Wait,
        Prepare,
        Action,
        Skill,
        Stats,

        MapTutorial,
    }

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;

        // States are added in the same order as the State enum's members, from None through
        // MapTutorial.
        stateList.Add(new StateMapNone(this));
        stateList.Add(new StateMapWait(this));
        stateList.Add(new StateMapPrepare(this));
        stateList.Add(new StateMapAction(this));
        stateList.Add(new StateMapSkill(this));
        stateList.Add(new StateMapStats(this));

        stateList.Add(new StateMapTutorial(this));

        stateMachine = new StateMachine<DiveMapUi>();

        ChangeState(State.None);
    }


    // Use this for initialization
    public void Start()
    {
        // Frame rate is capped at 30 and the time scale is reset to 1, so the map runs at normal
        // speed whatever the previous scene left behind.
        Application.targetFrameRate = 30;
        SelnobexTime.SetTimeScale(1.0f);

        //このシーンに入ったら、DeepleParamaterのDiveSimulatorでは無いようにしておく
        GameArchive.I.m_IsDivingSimulator = false;
        // The map must be built before any state change, since RcvSelectedStage reads m_Mapdata,
        // m_isLastLevel and the icon positions set here.
        SetMap();

        //チュートリアルするならチュートリアルから
        //終わったらRcvEndTutorial()で復帰
        if (LocalDataMgr.I.m_TutorialData.m_Map == false)
        {
            ChangeState(State.MapTutorial);
        }
        else
        {
            ChangeState(State.Wait);

            //挑戦先のステージが選択済みの場合は、自動で移動を開始するように
            if (GameArchive.I.GetSelectedDeepleParam().m_ChallengeStageArrayNo != -1)
            {
                // A stored column other than -1 means a stage was already chosen, so the move
                // resumes automatically with no icon tap; UpdateStageAfterSelect writes -1 back
                // once a stage is done.
                RcvSelectedStage();
            }
        }

        SoundMgr.I.PlayBgm(BgmType.Map);
    }

    /// <summary>
    /// Called when the map tutorial ends; it does the same Wait-then-resume step that Start does
    /// when the tutorial is already done.
    /// </summary>
    public void RcvEndTutorial()
    {
        ChangeState(State.Wait);

        if (GameArchive.I.GetSelectedDeepleParam().m_ChallengeStageArrayNo != -1)
        {
            RcvSelectedStage();
        }
    }



    /// <summary>
    /// 拠点ボタンを押した時のリアクション
    /// </summary>
    public void PushedCancelButton()
    {
        if (!IsCurrentState(State.Wait))
            return;

        // Switching to None before the scene change stops any other button handler, all of which
        // check the current state, from acting during the transition.
        ChangeState(State.None);

        SoundMgr.I.PlaySe(SeType.Button_Cancel);
        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
    }

    /// <summary>
    /// ステージアイコンを選択した時のリアクション
    /// </summary>
    public void RcvSelectedStage(StageIcon _stageIcon = null)
    {
        // Accepts input only in Wait, so a second tap during the tween or in a panel is ignored.
        if (!IsCurrentState(State.Wait))
            return;

        ChangeState(State.Prepare);

        DeepleParamater l_deepleInfo = GameArchive.I.GetDeepleParamater(GameArchive.I.m_SelectedDeepleNo);
        int l_level = 0;

        // The row the player will enter equals the current stage's level: in endless mode it comes
        // from the endless stage counter, otherwise from master data looked up by stage id.
        if (m_isEndlessDive)
            l_level = EndlessDefine.LevelInEndless(l_deepleInfo.m_CurrentEndlessStage);
        else
        {
            //DeepleParamの現在のステージからLevelを逆引きして計算する
            Entity_StageParam.Param l_stageParamFromId = MasterData.I.GetStageParamFromId(l_deepleInfo.m_CurrentStage);
            l_level = l_stageParamFromId.Level;
        }

        Vector2 l_nextStagePos = Vector2.zero;

        //選択したアイコンの列を挑戦先として記録
        if (_stageIcon != null)
        {
            // Records the tapped column so that an interrupted move can resume through the auto
            // path, and so that UpdateStageAfterSelect can later copy it to the previous column.
            l_deepleInfo.m_ChallengeStageArrayNo = _stageIcon.m_ArrayXNo;
        }

        //最終階層なら深淵アイコンへ、それ以外は挑戦先のアイコンの位置へ
        if (m_isLastLevel)
        {
            l_nextStagePos = m_LastDiveRect.anchoredPosition;
        }
        else
        {
            // The destination is the cell at the challenge column on row l_level; for example,
            // column 2 on level 4 uses m_StageIconPosX[2] and m_StageIconPosY[4].
            l_nextStagePos = new Vector2(this.m_StageIconPosX[l_deepleInfo.m_ChallengeStageArrayNo], this.m_StageIconPosY[l_level]);
        }

        //アイコン指定なし（選択済みのステージへ自動で移動）
        if (_stageIcon == null)
        {
            // On the final row every choice is treated as a danger dive, whatever the grid holds.
            if (m_isLastLevel)
            {
                m_ChallengeStageType = DiveStageType.DangerDive;
            }
            else
            {
                // The resumed path reads the cell as stored; it does not strip a hidden flag or
                // roll for a boss, which only the tapped path does.
                m_ChallengeStageType = (DiveStageType)this.m_Mapdata[l_level, l_deepleInfo.m_ChallengeStageArrayNo];

                //イージーでは大宝箱は小宝箱になる
                if (m_ChallengeStageType == DiveStageType.BigTreasure && l_deepleInfo.m_MyDifficulty == DIFFICULTY.Easy)
                {
                    m_ChallengeStageType = DiveStageType.Treasure;
                }
            }

			PlaySeNextStage();

            // SetUpdate(true) makes the DOTween tween run on unscaled time, so the move finishes
            // even if the time scale is changed meanwhile.
            m_DeepleSpriteSetter.GetComponent<RectTransform>().DOAnchorPos(l_nextStagePos, m_MoveTime).SetUpdate(true).OnComplete(() =>
            {
                ChangeState(State.Action);
                DoAction();
            });
        }
        else
        {
            bool is_open_secret = false;
            // Cells of 100 or more are hidden; subtracting 100 restores the real type, so 104
            // becomes type 4, and the icon is given that type's sprite.
            if (m_Mapdata[_stageIcon.m_LevelNo, _stageIcon.m_ArrayXNo] >= 100)
            {
                m_Mapdata[_stageIcon.m_LevelNo, _stageIcon.m_ArrayXNo] -= 100;       //隠しフラグを引いて元のタイプに戻す
                is_open_secret = true;    //隠しフラグを持っていたらtrueに
                //アイコンのスプライトを上書き
                Sprite revial_sprite = m_TypeSprite[m_Mapdata[_stageIcon.m_LevelNo, _stageIcon.m_ArrayXNo]]; //タイプスプライトの取得
                bool is_nightmare = m_Mapdata[_stageIcon.m_LevelNo, _stageIcon.m_ArrayXNo] == (int)DiveStageType.NightmareDive;             //死線ステージかどうかの判定
                _stageIcon.OpenSecretSprite(revial_sprite, is_nightmare);
            }

            if(m_isLastLevel)
            {
                m_ChallengeStageType = DiveStageType.DangerDive;
            }
            else
            {
                m_ChallengeStageType = (DiveStageType)this.m_Mapdata[_stageIcon.m_LevelNo, _stageIcon.m_ArrayXNo];

                //イージーでは大宝箱は小宝箱になる
                if (m_ChallengeStageType == DiveStageType.BigTreasure && l_deepleInfo.m_MyDifficulty == DIFFICULTY.Easy)
                {
                    m_ChallengeStageType = DiveStageType.Treasure;
                }

                // Only normal and danger dives can bring a boss; treasure, camp, merchant and
                // nightmare stages skip the roll.
                if(
                   m_ChallengeStageType == DiveStageType.dive
                   || m_ChallengeStageType == DiveStageType.DangerDive
                )
                {
                    bool is_boss_come = false;
                    if(l_deepleInfo.m_BossIsCommin) ///このステージでボスが来てるなら
                    {
                        is_boss_come = true;
                    }
                    else if(!GameArchive.I.GetSelectedDeepleParam().m_BossIsCommin)
                    {
                        // Roll is from 0 to 100; in endless mode it is halved, so 30 becomes 15,
                        // which doubles the chance of passing RateComeBoss.
                        float l_bossRand = Random.Range(0f, 100f);

                        //エンドレスは出現率2倍、浅い階層ではボスは出ない
                        if (GameArchive.I.GetSelectedDeepleParam().m_IsEndlessDive)
                        {
                            l_bossRand /= 2f;
                        }
                        else if (m_Layer <= CommonDefine.MinLayerNoComeBoss)
                        {
                            // In shallow layers the roll is set to 101, above the 0 to 100 range,
                            // so no rate inside that range lets a boss appear.
                            l_bossRand = 101f;
                        }

                        if (l_bossRand <= CommonDefine.RateComeBoss)
                        {
                            is_boss_come = true;
                            LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, true);
                        }
                    }

                    //ボス出現フラグを立てる
                    if (is_boss_come)
                    {
                        // The flag lives on the selected diver's parameters, so later stages keep
                        // it through the first branch above without rolling again.
                        GameArchive.I.GetSelectedDeepleParam().m_BossIsCommin = true;
                    }

                    //強制ボスステージ
                    if (GameArchive.I.m_AllBossAttack)
                    {
                        GameArchive.I.GetSelectedDeepleParam().m_BossIsCommin = true;
                    }
                }
            }

            // Saves the diver after the boss flag and the challenge column are set, before the map
            // changes below.
            LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo);

            if (is_open_secret)
            {
                // A revealed secret changes m_Mapdata, so the grid is saved where it came from: on
                // the diver for endless, or in the per-layer map list otherwise.
                if (m_isEndlessDive)
                {
                    GameArchive.I.GetSelectedDeepleParam().m_EndlessMap = m_Mapdata;
                    LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, false);
                }
                else
                {
                    LocalDataMgr.I.m_MapDataList.m_MapDataList[m_Layer] = m_Mapdata;
                    LocalDataMgr.I.Save(LOCAL_DATA.MAP_DATA_LIST);
                }
            }

			// The sound is chosen from m_ChallengeStageType, so it must come after the type is
			// resolved above.
			PlaySeNextStage();

			if (is_open_secret)
            {
                //秘密を見つけた場合の演出

                //エフェクトを見つけたステージの位置へ移動
                m_OpenSecretEffect.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_StageIconPosX[_stageIcon.m_ArrayXNo], m_StageIconPosY[_stageIcon.m_LevelNo]);

                //秘密を見つけたエフェクト再生 + 移動時間の上書き
                m_OpenSecretEffect.Play();
                // Shortens the move from 2.5 to 2 seconds; the field is not reset, so later moves
                // in this scene also take 2 seconds.
                m_MoveTime = 2.0f;
            }


            // When the tween ends the stage action runs, and the state becomes Action, which the
            // camp and treasure OK handlers require.
            m_DeepleSpriteSetter.GetComponent<RectTransform>().DOAnchorPos(l_nextStagePos, m_MoveTime).SetUpdate(true).OnComplete(() =>
            {
                DoAction();
                ChangeState(State.Action);
            });
        }
    }

	/// <summary>
	/// Dive stages stop the map BGM before their sound, since they leave for the dive scene; other
	/// stages keep it playing.
	/// </summary>
	private void PlaySeNextStage()
	{

		switch (m_ChallengeStageType)
		{
			case (DiveStageType.dive):
				SoundMgr.I.StopBgm();
                SoundMgr.I.PlaySe(SeType.NextStageDive);
				break;
			case (DiveStageType.DangerDive):
				SoundMgr.I.StopBgm();
				SoundMgr.I.PlaySe(SeType.NextStageDive);
				break;
			case (DiveStageType.NightmareDive):
				SoundMgr.I.StopBgm();
				SoundMgr.I.PlaySe(SeType.NextDeathDive);
				break;
			case (DiveStageType.Treasure):
				SoundMgr.I.PlaySe(SeType.NextTreasure);
				break;
			case (DiveStageType.BigTreasure):
				SoundMgr.I.PlaySe(SeType.NextTreasure);
				break;
			// Any type not listed, including Merchant and Camp, plays the merchant sound.
			default:
				SoundMgr.I.PlaySe(SeType.NextMerchant);
				break;
		}

	}

	/// <summary>
	/// スキルボタンを押したときのリアクション
	/// </summary>
	public void PushedSkillButton()
    {
        if (!IsCurrentState(State.Wait))
            return;

        SoundMgr.I.PlaySe(SeType.OpenPanel);
        ChangeState(State.Skill);
    }

    /// <summary>
    /// Closing the skill panel needs both this screen in Skill and the skill UI back in its own
    /// Wait state, so a sub-step in progress blocks the close.
    /// </summary>
    public void PushedCanselSetSkill()
    {
        if (!IsCurrentState(State.Skill))
            return;

        if (!UiSetSkill.I.IsCurrentState(UiSetSkill.SetSkillState.Wait))
            return;

        SoundMgr.I.PlaySe(SeType.ClosePanel);
        ChangeState(State.Wait);
    }

    public void PushedStats()
    {
        if (!IsCurrentState(State.Wait))
            return;

        SoundMgr.I.PlaySe(SeType.OpenPanel);
        ChangeState(State.Stats);
    }

    /// <summary>
    /// ステータスを閉じる
    /// </summary>
    public void PushedCanselStats()
    {
        if (!IsCurrentState(State.Stats))
            return;

        SoundMgr.I.PlaySe(SeType.ClosePanel);
        ChangeState(State.Wait);
    }

    /// <summary>
    /// キャンプ画面でOK押したときのリアクション
    /// </summary>
    public void PushedOkInCamp()
    {
        // Handled only in Action, the state set when the move tween ends.
        if (!IsCurrentState(State.Action))
            return;

        SoundMgr.I.PlaySe(SeType.Button_Act);
        MapBinder.I.m_UiCamp.ClosePanel();
        SetMap();   ///更新処理で次のステージに移動出来るようにしておく
        ChangeState(State.Wait);
    }

    /// <summary>
    /// 宝箱画面でOK押したときのリアクション
    /// </summary>
    public void PushedOkInTreasure()
    {
        if (!IsCurrentState(State.Action))
            return;

        SoundMgr.I.PlaySe(SeType.Button_Act);
        MapBinder.I.m_UiTreasure.CloseTreasureStage();
        SetMap();
        ChangeState(State.Wait);
    }

    public void PushedOkInBigTreasure()
    {
        if (!IsCurrentState(State.Action))
            return;

        SoundMgr.I.PlaySe(SeType.Button_Act);
        MapBinder.I.m_UiBigTreasure.CloseTreasureStage();
        SetMap();

        ChangeState(State.Wait);
    }

    /// <summary>
    /// ステージに応じた出来事
    /// </summary>
    public void DoAction()
    {
        // Dive types store a dive type and leave for the dive scene; Camp, Treasure and
        // BigTreasure open a panel and wait for their OK handlers. Merchant advances the stage
        // counters itself through UpdateStageAfterSelect before opening the shop.
        switch (m_ChallengeStageType)
        {
            case DiveStageType.dive:
            default:
                GameArchive.I.m_CurrentDiveType = DIVE_TYPE.NORMAL;
                SceneSelecter.I.ChangeScene(SCENE.DIVE);
                break;
            case DiveStageType.DangerDive:
                GameArchive.I.m_CurrentDiveType = DIVE_TYPE.DANGER;
                SceneSelecter.I.ChangeScene(SCENE.DIVE);
                break;
            case DiveStageType.NightmareDive:
                GameArchive.I.m_CurrentDiveType = DIVE_TYPE.NIGHTMARE;
                // Nightmare dives pass extra scene-change arguments that the other dive types do
                // not.
                SceneSelecter.I.ChangeScene(SCENE.DIVE, 1f, true);
                break;
            case DiveStageType.Merchant:
                // Non-dive stages first check whether a lost diver on the same stage is rescued.
                CheckRescue();
                UpdateStageAfterSelect();
                SoundMgr.I.PlaySe(SeType.OpenPanel);
                MapBinder.I.m_InMapShopFlow.OpenShoping();
                break;
            case DiveStageType.Camp:
                CheckRescue();
                SoundMgr.I.PlaySe(SeType.OpenPanel);
                MapBinder.I.m_UiCamp.SetCampAndOpenPanel();
                break;
            case DiveStageType.Treasure:
                CheckRescue();
                SoundMgr.I.PlaySe(SeType.OpenPanel);
                MapBinder.I.m_UiTreasure.SetAndStart();
                break;
            case DiveStageType.BigTreasure:
                CheckRescue();
                SoundMgr.I.PlaySe(SeType.OpenPanel);
                MapBinder.I.m_UiBigTreasure.SetAndStart();
                break;
        }
    }

	/// <summary>
	/// 移動しきった時点で発動するようにする(ダイブシーンで遷移する場合は呼ばないようにする)
	/// </summary>
	public void UpdateStageAfterSelect ()
    {
        // Commits the finished stage: the chosen column becomes the previous column, which SetMap
        // uses to place the player and enable its neighbours. The stage counter for the current
        // mode goes up by one, and the challenge column is cleared.
        GameArchive.I.GetSelectedDeepleParam().m_PreStageArrayXNo = GameArchive.I.GetSelectedDeepleParam().m_ChallengeStageArrayNo;

        //エンドレスの場合
        if (m_isEndlessDive)
        {
            GameArchive.I.GetSelectedDeepleParam().m_CurrentEndlessStage++;
        }
        else
        {
            GameArchive.I.GetSelectedDeepleParam().m_CurrentStage++;
        }

        // -1 marks that no stage is chosen, so Start and RcvEndTutorial will not auto-resume a
        // move.
        GameArchive.I.GetSelectedDeepleParam().m_ChallengeStageArrayNo = -1;


        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo);

    }

    /// <summary>
    /// 挑戦中の大宝箱を小宝箱に変えてマップを更新する
    /// </summary>
    public void ChangeTreasureFromBig()
    {
        // Finds the current row the same way RcvSelectedStage does, then overwrites the challenged
        // cell with Treasure and saves the grid in the store for the current mode.
        DeepleParamater l_deepleInfo = GameArchive.I.GetDeepleParamater(GameArchive.I.m_SelectedDeepleNo);

        //現在が今どの階層にいるか
        int l_level = 0;
        if (m_isEndlessDive)
            l_level = EndlessDefine.LevelInEndless(l_deepleInfo.m_CurrentEndlessStage);
        else
        {
            //深層データベースからレベルを求める
            Entity_StageParam.Param l_stageParamFromId = MasterData.I.GetStageParamFromId(l_deepleInfo.m_CurrentStage);
            l_level = l_stageParamFromId.Level;
        }

        //大宝箱を小宝箱にする
        m_Mapdata[l_level, l_deepleInfo.m_ChallengeStageArrayNo] = (int)DiveStageType.Treasure;
        if (m_isEndlessDive)
        {
            GameArchive.I.GetSelectedDeepleParam().m_EndlessMap = m_Mapdata;
            LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, false);
        }
        else
        {
            LocalDataMgr.I.m_MapDataList.m_MapDataList[m_Layer] = m_Mapdata;
            LocalDataMgr.I.Save(LOCAL_DATA.MAP_DATA_LIST);
        }

    }


    /// <summary>
    /// 失踪者の救出チェック
    /// </summary>
    private void CheckRescue()
    {
        // Rescues the lost diver when the selected diver reaches the same stage. It is skipped in
        // endless mode, when no diver is lost, and when the lost diver's difficulty is above the
        // selected diver's m_DummyMyDifficulty.
        DeepleParamater deepleParam = GameArchive.I.GetSelectedDeepleParam();
        //エンドレス時は救出のチェックはしないよう

        if (deepleParam.m_IsEndlessDive)
            return;

        DeepleParamater lostParam = GameArchive.I.GetLostDeepleParamater();
        if (lostParam == null)
            return;
        if (deepleParam.m_DummyMyDifficulty < lostParam.m_MyDifficulty)
            return;

        // Matching is by stage id only, not by column.
        if (deepleParam.m_CurrentStage == lostParam.m_CurrentStage)
        {
            DeepleNo lostNo = GameArchive.I.LostDeepleNo;
            lostParam.IsLost = false;
            LocalDataMgr.I.SaveDeepleData(lostNo, true, true);

            string mes = string.Empty;
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                mes = lostParam.m_Name + "を救出！";
            }
            else
            {
                mes = "Rescued " + lostParam.m_Name + "!";
            }

            //画像を戻して救出
            CommonDialog.I.AddText(mes, 3f);
            // Undoes the -90 degree tilt and the 150 downward shift that SetMap applied to the
            // lost diver's sprite.
            m_LostDeepleRect.transform.rotation = Quaternion.Euler(0, 0, 0);
            m_LostDeepleRect.anchoredPosition += new Vector2(0, 150);
        }
    }

    /// <summary>
    /// ランダムなマップを一階層分生成
    /// </summary>
    /// <returns>The dive map array.</returns>
    /// <param name="_layerNo">何階層目を生成するか</param>
    public int[,] GenerateDiveMapArray(int _layerNo)
    {
        //エンドレスの場合はエンドレス定数から
        //levelを取得
        int level;
        // Row count for the grid: a fixed constant in endless mode, otherwise the number of levels
        // in the requested layer.
        if (m_isEndlessDive)
        {
            level = EndlessDefine.STAGE_NUM_ENDLESS;
        }
        else
        {
            level = GameArchive.I.GetLevelNumInLayer(_layerNo);
        }

        //格ステージの中間フェーズ
        int middleDiveNo = level / 2;

        //横のマスの数
        int WidthMass = 6;

        //大宝箱を引き当てたか
        bool hasBigTreasure = false;

        //難易度と階層から大宝箱の出現率を求める
        int difficultyNo = (int)GameArchive.I.GetSelectedDeepleParam().m_MyDifficulty;
        float difficultyRate = CommonDefine.GetBtreasureRateFromDifficulty[difficultyNo];
        // Chance grows linearly with the layer number and shrinks with the difficulty divisor; for
        // example layer 3, a layer rate of 5 and a divisor of 2 gives 7.5.
        float bigTreasureRate = _layerNo * CommonDefine.BIG_TREASURE_LAYER_RATE / difficultyRate;
        int deepleLevel = GameArchive.I.GetSelectedDeepleParam().m_Level;
        // Divers at level 1 and Easy difficulty never get a big treasure on a freshly generated
        // map.
        if (deepleLevel > 1 && GameArchive.I.GetSelectedDeepleParam().m_MyDifficulty != DIFFICULTY.Easy && Random.Range(0f, 100f) <= bigTreasureRate)
        {
            Debug.Log("お宝発見！");
            hasBigTreasure = true;
        }

        // One extra row is allocated; row `level` is never written by the loop, so it stays all
        // zeros. That keeps SetMap's child lookup at height + 1 from reaching past the grid, and
        // its index, GetLength(0) - 1, places the last dive icon.
        int[,] resultArray = new int [level + 1,WidthMass];

        for (int height = 0; height < level ; height++)
        {
            // Row 0 is the start row under the base and holds no stages.
            if (height == 0)
            {
                for (int width = 0; width < WidthMass; width++)
                {
                    resultArray [height, width] = (int)DiveStageType.None;
                }
            }
            else
            {
                //大宝箱は最後の行に置く
                if (hasBigTreasure && height == level - 1)
                {
                    // The big treasure is placed before the column pairs are filled; the pair
                    // logic below never overwrites it, either by breaking out or by
                    // GetRandomStageType returning BigTreasure for that cell.
                    int randToBTreasure = Random.Range(0, WidthMass);
                    resultArray[height, randToBTreasure] = (int)DiveStageType.BigTreasure;
                }
                // Columns are handled in pairs (0,1), (2,3) and (4,5), so each row has at least
                // one stage in every pair.
                for (int width = 0; width < WidthMass; width+=2)
                {
                    int l_stageCount = 1;
                    // Row 1 always opens a single cell per pair; later rows open both with
                    // DOUBLE_STAGE_RATE percent chance.
                    if(height != 1 && Random.Range(0f, 100f) <= DOUBLE_STAGE_RATE)
                    {
                        l_stageCount = 2;
                    }

                    switch (l_stageCount)
                    {
                        //1つのみ
                        case 1:
                        default:
                            //左右どちらを開くか
                            int leftOrRight = Random.Range(0, 2);
                            // Random.Range with ints excludes the maximum, so this picks 0 (open
                            // left, clear right) or 1 (open right, clear left).
                            if(leftOrRight == 0)
                            {
                                // If the cell to clear holds the big treasure, the pair is left as
                                // is: the treasure stays and the other cell is not filled.
                                if (resultArray[height, width + 1] == (int)DiveStageType.BigTreasure)
                                    break;
                                resultArray[height, width+1] = (int)DiveStageType.None;
                                resultArray[height, width] = GetRandomStageType(resultArray, height, width, middleDiveNo);
                            }
                            else
                            {
                                if (resultArray[height, width] == (int)DiveStageType.BigTreasure)
                                    break;
                                resultArray[height, width] = (int)DiveStageType.None;
                                resultArray[height, width+1] = GetRandomStageType(resultArray, height, width+1, middleDiveNo);
                            }
                            break;

                        //二つの場合
                        case 2:
                            // Both cells are drawn independently, so a pair can hold two stages of
                            // the same type.
                            resultArray [height, width] = GetRandomStageType (resultArray, height, width, middleDiveNo);
                            resultArray [height, width + 1] = GetRandomStageType (resultArray, height, width + 1, middleDiveNo);
                            break;
                    }
                }
            }
        }

		return resultArray;
	}

    /// <summary>
    /// タイプをランダムに選択してintで返す
    /// int 0,1,2で〜
    /// </summary>
    /// <returns>The random stage type.</returns>
    int GetRandomStageType(int[,] _array, int _level, int _retsu, int _middleDiveNo)
    {
        // Row 1 always gets plain dives, so the first choice from the base is never a special
        // stage.
        if(_level == 1)
        {
            return (int)DiveStageType.dive;
        }
        else
        {
            //大宝箱はそのまま
            if (_array[_level, _retsu] == (int)DiveStageType.BigTreasure)
            {
                // A big treasure already placed in this cell is kept, so filling the cell cannot
                // replace it.
                return (int)DiveStageType.BigTreasure;
            }

            bool preIsTreasure = false;
            //全てのエリアの3層目以降から
            if(
               _level >= 3
               //最後には行かない
               && _level != _array.Length - 1
            )
            {
                //前が宝箱かどうか
                preIsTreasure = CheckPreStage(_array, _level, _retsu, DiveStageType.Treasure);
            }
            //のうち、80％は危険ステージにする
            if (preIsTreasure && Random.Range(0f, 100f) > TREASURE_NEXT_DANGER_RATE)
            {
                // A cell next to an earlier treasure becomes a danger dive unless a roll over
                // TREASURE_NEXT_DANGER_RATE cancels it.
                preIsTreasure = false;
            }


            int intType = 0;
            //危険ステージにするなら
            if (preIsTreasure)
            {
                intType = (int)DiveStageType.DangerDive;
            }
            //中間地点なら
            else if (_level == _middleDiveNo)
            {
                intType = (int)DiveStageType.dive;
            }
            else
            {
                // Int Random.Range excludes its maximum, so with N stage type values this draws
                // from 1 to N - 3; 0 and the highest values are never drawn here.
                intType = Random.Range(1, System.Enum.GetValues(typeof(DiveStageType)).Length - 2);

                //ダイブ以外のステージが前と重なったら通常ダイブにする
                DiveStageType changeDiveType = (DiveStageType)intType;
                if (
                    changeDiveType != DiveStageType.dive
                    && changeDiveType != DiveStageType.DangerDive
                    && changeDiveType != DiveStageType.NightmareDive
                )
                {
                    // A special stage that matches a neighbour on the row above becomes a plain
                    // dive, which prevents runs of the same stage; dive types may repeat.
                    if (CheckPreStage(_array, _level, _retsu, changeDiveType))
                    {
                        intType = (int)DiveStageType.dive;
                    }
                }
            }

            //危険ステージが出る場合,10%の確率で死線に変わる！！
            if (intType == (int)DiveStageType.DangerDive && Random.Range(0f, 100f) <= DANGER_MUTATE_DEATH_RATE)
            {
                //死線
                intType = (int)DiveStageType.NightmareDive;
                //隠し扉
                intType += 100;

                // A danger dive turned into a nightmare dive is always hidden (+100) and returns
                // before the normal secret roll.
                return intType;
            }

            //隠し扉になる確率
            bool b_secret = Random.Range(0f, 100f) < CommonDefine.STAGE_TYPE_SECRET_RATE;
            //隠し扉なら、数字に100足して後で100引くようにする
            if (b_secret)
            {
                // Adding 100 hides the type; SetMap shows the secret sprite for values of 100 or
                // more, and RcvSelectedStage subtracts 100 when the cell is chosen.
                intType += 100;
            }

            return intType;
        }
    }

    /// <summary>
    /// 描画中のステージの指定の場所から一つ手前のステージの隣接するステージタイプを確認し、
    /// 同じステージがあればtrue
    /// 無い場合はfalse
    /// を返す
    /// </summary>
    /// <returns><c>true</c>, if pre stage was checked, <c>false</c> otherwise.</returns>
    /// <param name="_array">Array.</param>
    /// <param name="_level">Level.</param>
    /// <param name="_retsu">Retsu.</param>
    /// <param name="_checkStageType">Check stage type.</param>
    public bool CheckPreStage(int[,] _array, int _level, int _retsu, DiveStageType _checkStageType)
    {
        // Checks the up to three cells on the row above that touch this column: column 3 checks 2,
        // 3 and 4; column 0 skips -1; column 5 or more skips the right neighbour. The values are
        // compared raw, so a hidden neighbour (100 or more) never matches a plain type.
        for (int i = -1; i <= 1; i++)
        {
            //左端
            if (_retsu == 0 && i == -1)
                continue;
            //右端
            if (_retsu >= 5 && i == 1)
                continue;
            
            if (_array[_level-1, _retsu+i] == (int)_checkStageType)
            {
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// Rebuilds the whole map view from saved state: it picks or generates the grid, draws icons
    /// and lines, and places the player and other divers. It then enables the next choices, so it
    /// is called on Start and after each camp or treasure panel closes.
    /// </summary>
    public void SetMap()
    {
        if (GameArchive.I.m_SelectedDeepleNo == DeepleNo.NONE)
        {
            // Without a selected diver there is no map to show, so the scene returns to the base
            // camp.
            SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
            return;
        }

        //表示中アイコン一応削除
        foreach (Transform child in m_IconParent.transform)
        {
            // Destroy takes effect at the end of the frame, so old icons and lines are still
            // children while the new ones are added this frame.
            Destroy(child.gameObject);
        }

        //Lineも一応削除
        foreach (Transform child in m_WayParent.transform)
        {
            Destroy(child.gameObject);
        }


        m_ChallengeStageType = DiveStageType.None;

        // レベルと階層初期化
        m_Layer = 0;
        m_isLastLevel = false;
        int level = 0;

        MapBinder.I.m_UiBaseStats.SetAllStats();
        DeepleParamater param = GameArchive.I.GetSelectedDeepleParam();
        // Endless mode is read fresh on each call, and the map source, persistence and display
        // below all branch on it.
        m_isEndlessDive = param.m_IsEndlessDive;

        //深層データベースからレベルを求める
        Entity_StageParam.Param l_stageParamFromId = MasterData.I.GetStageParamFromId(param.m_CurrentStage);

        if (m_isEndlessDive)
        {
            // The endless stage counter is raised to at least 1 before the level is derived from
            // it.
            if (param.m_CurrentEndlessStage <= 0)
                param.m_CurrentEndlessStage = 1;

            level = EndlessDefine.LevelInEndless(param.m_CurrentEndlessStage);
        }
        else
        {
            level = l_stageParamFromId.Level;
            m_Layer = l_stageParamFromId.Layer;
        }

        // Divers in the same layer, used both to decide whether a saved map is reused and to draw
        // the other divers.
        List<DivingData> list = GameArchive.I.GetDivingDataFromLayerNo(l_stageParamFromId.Layer);

        // マップ生成化読み込み（エンドレス用ならエンドレス用生成する）
        if (!m_isEndlessDive)
        {
            m_LayerName.text = CommonDefine.GetLayerName(l_stageParamFromId.Layer);

            //情報が足りないだけだったら
            //マスを足して互換性を保つ
            if(LocalDataMgr.I.m_MapDataList.m_MapDataList.Count <= l_stageParamFromId.Layer)
            {
                // The saved list is padded with empty grids up to the needed index; for example a
                // count of 2 and layer 4 adds 3 entries (indices 2, 3 and 4).
                int missingCount = l_stageParamFromId.Layer - LocalDataMgr.I.m_MapDataList.m_MapDataList.Count + 1;
                for(int i = 0; i < missingCount; ++i)
                {
                    LocalDataMgr.I.m_MapDataList.m_MapDataList.Add(new int[0,0]);
                }
            }

            bool regenerate = false;
            // A stored grid is reused only when this layer has divers and the grid has rows; a
            // padded empty grid or an empty layer leads to a new map.
            if (list.Count > 0)
            {
                m_Mapdata = LocalDataMgr.I.m_MapDataList.m_MapDataList[l_stageParamFromId.Layer];
                if (m_Mapdata.GetLength(0) <= 0)
                {
                    regenerate = true;
                }
            }
            else
            {
                regenerate = true;
            }

            //マップデータが無いか壊れている場合は新規に作る
            if (regenerate)
            {
                m_Mapdata = GenerateDiveMapArray(l_stageParamFromId.Layer);
                LocalDataMgr.I.m_MapDataList.m_MapDataList[l_stageParamFromId.Layer] = m_Mapdata;
                LocalDataMgr.I.Save(LOCAL_DATA.MAP_DATA_LIST);
            }


            GameArchive.I.GetSelectedDeepleParam().m_LookedMap = true;
            LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo);
        }
        else
        {
            // The endless map is generated once and kept on the diver until something clears
            // m_EndlessMap.
            if (param.m_EndlessMap == null)
                m_Mapdata = GenerateDiveMapArray(l_stageParamFromId.Layer);
            else
                m_Mapdata = param.m_EndlessMap;

            param.m_EndlessMap = m_Mapdata;
            LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, true);

            m_DeathCaveNameObj.SetActive(true);		//エンドレス
            m_LayerName.text = param.m_DeepScore + "m";
        }

        //レベルと階層再初期化
        if (m_isEndlessDive)
        {
            // For endless mode the stage data is replaced here so the background pattern follows
            // the endless stage; the layer lookup and the map generation above still used the
            // normal stage id.
            l_stageParamFromId = EndlessDefine.ConvertEndlessLevelForLayerData(param.m_CurrentEndlessStage);
        }

        //テクスチャを差し替え
        string path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Texture_Bg_Pat) + l_stageParamFromId.BgPattern;
        var mapTexture = LoadResource.LoadAt<Texture>(path);
        if (mapTexture)
        {
            m_MapImage.texture = mapTexture;
        }
        else
        {
            Debug.LogError("ステージ背景のテクスチャがありません");
        }

        //背景色を変える
        if (m_isEndlessDive)
            m_BackGroundImage.color = m_BackGroundColor[1];
        else
            m_BackGroundImage.color = m_BackGroundColor[0];

        // Icon controllers are kept by [row, column] so the reachable ones can be enabled at the
        // end of this method.
        StageIcon[,] stageIconArr = new StageIcon[m_Mapdata.GetLength(0), m_Mapdata.GetLength(1)];

        // アイコン生成
        for (int height = 1; height < m_Mapdata.GetLength(0); height++)
        {
            for (int retsu = 0; retsu < m_Mapdata.GetLength(1); retsu++)
            {
                //0以外は処理
                if (m_Mapdata[height, retsu] != 0)
                {
                    GameObject ico = Instantiate(m_PrefabStageIcon, m_IconParent, false);
                    ico.GetComponent<RectTransform>().anchoredPosition = new Vector2(this.m_StageIconPosX[retsu], this.m_StageIconPosY[height]);

                    StageIcon stageIconCtrler = ico.GetComponent<StageIcon>();
                    stageIconArr[height, retsu] = stageIconCtrler;
                    int stageTypeInt = m_Mapdata[height, retsu];
                    Sprite stageTypeSprite;
                    //隠しステージフラグが立っていたら、SecretSpriteを与えてやる
                    if (stageTypeInt >= 100)
                    {
                        // Hidden cells show the secret sprite; their real type appears only when
                        // RcvSelectedStage reveals them.
                        stageTypeSprite = this.m_SecretSprite;
                    }
                    else
                    {
                        stageTypeSprite = this.m_TypeSprite[stageTypeInt];
                    }

                    if (stageIconCtrler != null)
                    {
                        //大宝箱の表示
                        if (m_Mapdata[height, retsu] == (int)DiveStageType.BigTreasure)
                        {
                            //イージーでは小宝箱として表示する
                            if(param.m_MyDifficulty == DIFFICULTY.Easy)
                            {
                                // On Easy a big treasure is shown and registered as a normal
                                // treasure, matching RcvSelectedStage, which also downgrades it.
                                stageTypeSprite = m_TypeSprite[(int)DiveStageType.Treasure];
                                stageIconCtrler.SetStageIcon(DiveStageType.Treasure, height, retsu, stageTypeSprite);
                            }
                            else
                            {
                                stageIconCtrler.SetStageIcon((DiveStageType)m_Mapdata[height, retsu], height, retsu, stageTypeSprite);
                                // Outside Easy, only a visible big treasure gets the enlarged 130
                                // by 130 icon; a hidden one holds a value of 100 or more and keeps
                                // normal size.
                                stageIconCtrler.GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
                            }
                        }
                        else
                        {
                            stageIconCtrler.SetStageIcon((DiveStageType)m_Mapdata[height, retsu], height, retsu, stageTypeSprite);
                        }
                    }

                }
            }
        }

        // 子へのライン
        for (int height = 1; height < m_Mapdata.GetLength(0); height++)
        {
            for (int retsu = 0; retsu < m_Mapdata.GetLength(1); retsu++)
            {
                //0以外は処理
                if (m_Mapdata[height, retsu] != 0)
                {
                    //子レベル
                    int childLevel = height + 1;

                    //子を調べる
                    for (int i = -1; i < 2; i++)
                    {
                        //子列
                        int childRetu = retsu + i;

                        // Each stage links to non-empty cells in the next row at columns -1, 0 and
                        // +1, skipping columns outside the grid.
                        if (childRetu < 0 || childRetu >= m_Mapdata.GetLength(1))
                        {
                            continue;
                        }


                        //子のステージタイプが0でない
                        if (m_Mapdata[childLevel, childRetu] != 0)
                        {
                            // Lines run between icon anchor points, so a row index here must have
                            // an entry in m_StageIconPosY.
                            Vector2 stagePos = new Vector2(this.m_StageIconPosX[retsu], this.m_StageIconPosY[height]);
                            Vector2 childPos = new Vector2(this.m_StageIconPosX[childRetu], this.m_StageIconPosY[childLevel]);

                            GenerateWayObj(stagePos, childPos);
                        }
                    }
                }
            }
        }

        // 第二層への道
        for (int retu = 0; retu < m_Mapdata.GetLength(1); retu++)
        {
            //0以外は処理
            if (m_Mapdata[1, retu] != 0)
            {
                Vector2 stagePos = new Vector2(this.m_StageIconPosX[retu], this.m_StageIconPosY[1]);
                // Every row 1 stage is linked to the base position under the first choice.
                GenerateWayObj(m_CurrentBaseRect.anchoredPosition, stagePos);
            }
        }


        // ボスまでの道のり
        // 深淵決定用アイコン位置
        m_LastDiveRect.anchoredPosition = new Vector2(0, this.m_StageIconPosY[m_Mapdata.GetLength(0) - 1]);

        Vector2 contentSize = m_ContentRect.sizeDelta;
        // Content height is set from the last dive icon's y; for example y = -3000 gives 3400,
        // which leaves 400 units below the last icon.
        contentSize.y = -(m_LastDiveRect.anchoredPosition.y - 400);
        m_ContentRect.sizeDelta = contentSize;

        //危険(深淵)ステージに
        StageIcon stageIconCrt = m_LastDiveRect.GetComponent<StageIcon>();
        // The last dive icon sits on the grid's last row at column 0 with the danger dive sprite;
        // RcvSelectedStage treats it as a danger dive.
        stageIconCrt.SetStageIcon(DiveStageType.DangerDive, m_Mapdata.GetLength(0) - 1, 0, m_TypeSprite[(int)DiveStageType.DangerDive]);


        for (int retu = 0; retu < m_Mapdata.GetLength(1); retu++)
        {
            //0以外は処理
            if (m_Mapdata[m_Mapdata.GetLength(0) - 2, retu] != 0)
            {
                Vector2 stagePos = new Vector2(this.m_StageIconPosX[retu], this.m_StageIconPosY[m_Mapdata.GetLength(0) - 2]);
                this.GenerateWayObj(stagePos, m_LastDiveRect.anchoredPosition);
            }
        }

        // 自分の表示
        m_DeepleSpriteSetter.SetSprite(param.m_LooksArray, param.m_BackPackColor);

        RectTransform deepleRect = m_DeepleSpriteSetter.GetComponent<RectTransform>();

        if (level == 1)
        {
            // At level 1 the player stands at the base (zero); otherwise it stands on the previous
            // row at the column it last cleared.
            deepleRect.anchoredPosition = Vector2.zero;
        }
        else
        {
            deepleRect.anchoredPosition = new Vector2(this.m_StageIconPosX[param.m_PreStageArrayXNo], this.m_StageIconPosY[level - 1]);
        }


        //初期化時にスクロールさせる（Y座標。プレイヤーがいる階層までプレイヤー座標に移動させる）
        Vector2 position = m_ContentRect.anchoredPosition;
        // Scrolls so the player's row is in view; for example a player at y = -1200 gives 1200,
        // minus 400 gives 800. The result is then kept between 0 and the content height minus the
        // reference screen height.
        position.y = deepleRect.anchoredPosition.y / -1;
        if (deepleRect.anchoredPosition.y < -400) //見栄え用に調整したが実質AnchoredPostionの-400座標に移動さているに過ぎない
        {
            position.y -= 400;
        }
        position.y = Mathf.Clamp(position.y, 0, contentSize.y - m_canvasScaler.referenceResolution.y);
        m_ContentRect.anchoredPosition = position;

        // 他のディプル
        int setCnt = 0;

        //自分以外のアイコンは消しておく
        m_OtherDeepleSpriteSetter[0].gameObject.SetActive(false);
        // Both other-diver slots are hidden first, so only divers shown by the loop below appear.
        m_OtherDeepleSpriteSetter[1].gameObject.SetActive(false);

        if (!m_isEndlessDive)
        {
            for (int i = 0; i < list.Count; i++)
            {
                //自分なら次へ
                if (list[i].m_DeepleNo == GameArchive.I.m_SelectedDeepleNo)
                    continue;

				//自分より難易度が高いディプルは表示しない
                if(GameArchive.I.GetSelectedDeepleParam().m_MyDifficulty < list[i].m_MyDifficulty)
                    continue;

                DeepleParamater otherParam = GameArchive.I.GetDeepleParamater(list[i].m_DeepleNo);

                // 表示
                m_OtherDeepleSpriteSetter[setCnt].gameObject.SetActive(true);
                m_OtherDeepleSpriteSetter[setCnt].SetSprite(otherParam.m_LooksArray, otherParam.m_BackPackColor);

                Vector2 pos;
                // Other divers are placed like the player: at the base on level 1, otherwise on
                // their previous row and stored column.
                if (list[i].m_CurrrentLevel == 1)
                {
                    pos = Vector2.zero;
                }
                else
                {
                    pos = new Vector2(this.m_StageIconPosX[list[i].m_ArrayNo], this.m_StageIconPosY[list[i].m_CurrrentLevel - 1]);
                }

                m_OtherDeepleSpriteSetter[setCnt].GetComponent<RectTransform>().anchoredPosition = pos;


                ///失踪中のディプルは倒れた表示にする
                if (list[i].isLost)
                {
                    m_LostDeepleRect = m_OtherDeepleSpriteSetter[setCnt].GetComponent<RectTransform>();
                    // Lost deeples are drawn lying down and shifted 150 down. CheckRescue undoes
                    // both when they are rescued.
                    m_OtherDeepleSpriteSetter[setCnt].transform.rotation = Quaternion.Euler(0, 0, -90);

                    m_LostDeepleRect.anchoredPosition += new Vector2(0, -150);
                }

                setCnt++;
            }
        }

        // Enables only reachable stages: every row 1 stage at the start, the last dive icon on the
        // final row, otherwise stages next to the previous column.
        if (level == 1)
        {
            //第一層は初期化時に第二層を選択できるようにするパート
            for (int retu = 0; retu < m_Mapdata.GetLength(1); retu++)
            {
                if (m_Mapdata[1, retu] != 0)
                {
                    stageIconArr[1, retu].ActivateButton();
                }
            }
        }

        else if (level == m_Mapdata.GetLength(0) - 1)
        {
            m_LastDiveRect.GetComponent<StageIcon>().ActivateButton();
            // Marks the final row so RcvSelectedStage moves to the last dive icon and forces a
            // danger dive.
            m_isLastLevel = true;
        }
        else
        {
            for (int i = -1; i < 2; i++)
            {

                // Checks the previous column and its two neighbours; for example previous column 0
                // enables columns 0 and 1 if they are non-empty.
                int posRetu = param.m_PreStageArrayXNo + i;

                if (posRetu < 0 || posRetu >= m_Mapdata.GetLength(1))
                    continue;

                if (m_Mapdata[level, posRetu] != 0)
                {
                    stageIconArr[level, posRetu].ActivateButton();
                }
            }
        }
    }


    /// <summary>
    /// 目的へのラインのオブジェクトを生成して、位置変更
    /// </summary>
    /// <returns>The way object.</returns>
    /// <param name="_myPos">My position.</param>
    /// <param name="_nextPos">Next position.</param>
    private void GenerateWayObj(Vector2 _myPos, Vector2 _nextPos)
    {
        // 中央の座標
        Vector2 wayPos = Vector2.Lerp(_myPos, _nextPos, 0.5f);

        // ゲームオブジェクトの角度を計算
        float vecX = _myPos.x - _nextPos.x;
        // The offset runs from the next point back to this one; with this at (0,0) and next at
        // (200,0) it is (-200,0), giving 180 degrees.
        float vecY = _myPos.y - _nextPos.y;
        float rad = Mathf.Atan2(vecY, vecX);
        // Adding 90 degrees turns the line's vertical axis onto the segment; the example above
        // ends at 270 degrees.
        float zDeg = rad * Mathf.Rad2Deg + 90;

        //ラインの長さを求める
        float distance = Vector2.Distance(_myPos, _nextPos);

        //ゲームオブジェクトを生成
        GameObject wayObj = Instantiate(m_WayObj, m_WayParent, false);
        // Each line is a new child of m_WayParent, so SetMap's clearing loop removes it on the
        // next rebuild.
        RectTransform rect = wayObj.GetComponent<RectTransform>();

        //ラインに長さを代入
        rect.sizeDelta = new Vector2(32, distance*2 - 200f);
        // Height is twice the distance minus 200, so 300 units apart gives 400, and the line is
        // centred on the midpoint.
        rect.anchoredPosition = wayPos;
        rect.rotation = Quaternion.Euler(0, 0, zDeg);
    }
}

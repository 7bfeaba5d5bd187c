/*
 * Drives one dive scene as a state machine: Start registers fifteen state objects, creates the
 * machine and enters INIT, and the public Pushed/Rcv methods are UI and event callbacks that check
 * the current state and call ChangeState. The state classes below put their side effects in Enter,
 * Execute and Exit, mostly global time scale changes, BGM and sound, and opening or closing UI
 * panels. Time scale is shared state: the backpack, tutorial, reward-escape and pause states
 * freeze it at 0, and it is set back to 1 either in a state's Exit or by the caller before it
 * returns to DIVING. The ad flow, scene exits and the item menu also share m_NextSceneIsBase and
 * m_SelectedItemButton, so those values must be set before the calls that read them.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ゲーム全体のフロー(状態遷移)を管理するクラス
/// </summary>
public class DiveMainFlow : StateObjectBase<DiveMainFlow, DiveFlowState>
{
    public static DiveMainFlow I { get; private set; }

    [SerializeField]
    [Header("UiBinder")]
    private UiClassBinder m_Ui;

    // 選択されたのアイテムボタン
    private DiveItemButton m_SelectedItemButton;

    /// <summary>
    /// 次のシーンが拠点シーンか
    /// </summary>
    public bool m_NextSceneIsBase = false;
    

    /// <summary>
    /// ゲームスタート
    /// </summary>
    private void Awake()
    {
        // Keeps a single instance in I; a second copy destroys only this component and returns
        // before overwriting I, so the first instance stays registered.
        if (I != null)
        {
            Destroy(this);

            return;
        }

        I = this;
    }

    public UiClassBinder DiveUi
    {
        get { return m_Ui; }
    }

    /// <summary>
    /// The order matters: every state object is added to stateList and the machine is created
    /// before ChangeState(INIT), which is the last step.
    /// </summary>
    void Start()
    {
        // Resets both time values to 1 so that a slow or frozen time scale from earlier play does
        // not carry into this run.
        Application.targetFrameRate = 60;

        // ゲームスタート時に初期化
        SelnobexTime.SetTimeRate(1.0f);
        SelnobexTime.SetTimeScale(1.0f);

        // ステート生成
        stateList.Add(new StateDiveNone(this));
        // Each state gets this flow as its Owner, which the states use to reach DiveUi, StateTimer
        // and ChangeState.
        stateList.Add(new StateDiveInit(this));
        stateList.Add(new StateDiveIntro(this));
        stateList.Add(new StateDiveing(this));
        stateList.Add(new StateDiveGoal(this));
        stateList.Add(new StateDiveResult(this));
        stateList.Add(new StateDiveGameover(this));
        stateList.Add(new StateDiveBackpack(this));
        stateList.Add(new StateDiveSelectItemAct(this));
        stateList.Add(new StateDiveTutorial(this));
        stateList.Add(new StateDiveShowingAd(this));
        stateList.Add(new StateDiveRewardEscape(this));

        // The simulator states share this same list and machine; StateDiveInit chooses
        // IntroSimulator instead of INTRO when GameArchive marks a simulator dive.
        stateList.Add(new StateSimulatorIntro(this));   // シミュレーター-イントロ
        stateList.Add(new StateSimulatorResult(this));  // シミュレーター-クリア演出
        stateList.Add(new StateSimulatorPause(this));   // シミュレーター-ポーズ

        // ステートマシーン生成
        stateMachine = new StateMachine<DiveMainFlow>();

        // 初期化処理を行う
        ChangeState(DiveFlowState.INIT);
    }

    public void StartGameOver()
    {
        ChangeState(DiveFlowState.GAMEOVER);
    }

    // イントロアニメが終わった時に呼ばれる
    public void RcvEndIntroAnim()
    {
        // The dive tutorial runs only while LocalDataMgr's tutorial flag is false; both the flow
        // and the tutorial UI are switched, and RcvEndTutorial later moves on to DIVING.
        if (!LocalDataMgr.I.m_TutorialData.m_Dive)
        {
            ChangeState(DiveFlowState.TUTORIAL);
            DiveTutorialUi.I.ChangeState(DiveTutorialUi.State.DiveMain);
        }
        else
        {
            ChangeState(DiveFlowState.DIVING);
        }
    }

    // 現在のステートの取得
    public State<DiveMainFlow> GetDiveMainState()
    {
        return stateMachine.CurrentState;
    }

    // ステート遷移メソッド
    public void ChangeDiveMainFlow(DiveFlowState _state)
    {
        ChangeState(_state);
    }

    // チュートリアル終わった時に呼ばれる
    public void RcvEndTutorial()
    {
        ChangeState(DiveFlowState.DIVING);
    }
    #region バックパック・アイテム関連

    /// <summary>
    /// While items are blocked, the no-action sound plays in any state and nothing else happens.
    /// </summary>
    public void PushedBackpackButton()
    {
        // バックパックが開けない状態ならここで終了
        if (DiveManager.I.m_IsPreventItem)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }

        // ゲームプレイ中
        if (IsCurrentState(DiveFlowState.DIVING))
        {
            // もしアイテムが一つでも入ってたら
            if (BackPackManager.I.m_CurrentBackPack.m_ItemList.Count > 0)
            {
                // バックパック開ける
                SoundMgr.I.PlaySe(SeType.OpenBag);
                // Entering BACKPACK freezes time at 0 in StateDiveBackpack.Enter; its Exit only
                // closes the panel, so the methods that go back to DIVING reset the time scale
                // themselves.
                ChangeState(DiveFlowState.BACKPACK);
            }
            else
            {// ないなら音鳴らして終わり

                SoundMgr.I.PlaySe(SeType.Button_NoAct);
            }
        }
    }

    //  バックパック閉じる
    public void PushedCloseBackpack()
    {
        // バッグを閉じる音
        SoundMgr.I.PlaySe(SeType.CloseBag);

        // いきなり動いたらかっこ悪いからここで時間を元に戻す
        SelnobexTime.SetTimeScale(1.0f);

        ChangeState(DiveFlowState.DIVING);
    }

    /// <summary>
    /// Only active in BACKPACK. The button is stored so that PushedUseItem and PushedDropItem,
    /// which read its item id and list index, act on this item; they rely on a selection having
    /// been made first. Time is still 0 here because SELECT_ITEM_ACT does not change it.
    /// </summary>
    public void RcvPushedItemButton(DiveItemButton _pushedButton)
    {
        if (IsCurrentState(DiveFlowState.BACKPACK))
        {
            SoundMgr.I.PlaySe(SeType.Button_Act);
            m_SelectedItemButton = _pushedButton;
            m_Ui.m_UiSelectItemAct.SetItemInfo(_pushedButton.m_MyItemId);
            ChangeState(DiveFlowState.SELECT_ITEM_ACT);
        }
    }

    /// <summary>
    /// Order: resets time, looks up the item's master data by id, removes one from the backpack
    /// slot, applies the effect from the item's ResultType, value, time and prefab name, then
    /// refreshes the backpack display.
    /// </summary>
    public void PushedUseItem()
    {

        // いきなり動いたらかっこ悪いからここで時間を元に戻す
        SelnobexTime.SetTimeScale(1.0f);

        // アイテム取得
        Entity_ItemParam.Param item = MasterData.I.GetItemParamFromId(m_SelectedItemButton.m_MyItemId);

        // アイテムリストから1つ削除
        BackPackManager.I.DeleteItemFromBackpack(m_SelectedItemButton.m_ItemListNo, 1);

        // 取得したアイテムの効果を発動
        SkillAndItemActivater.I.UseItemOrSkill((RESULT_TYPE)item.ResultType, item.EffectValue, item.EffectTime, item.PrefabName);

        DiveManager.I.UpdateBackPackInfo();

        // If the flow is in NONE by the time the effect and the refresh have run, it stays there
        // instead of being forced back to DIVING.
        if (!IsCurrentState(DiveFlowState.NONE))
        {
            ChangeState(DiveFlowState.DIVING);
        }
    }

    // アイテムを捨てる
    public void PushedDropItem()
    {
        SoundMgr.I.PlaySe(SeType.ThrowDownItem);

        // いきなり動いたらかっこ悪いからここで時間を元に戻す
        SelnobexTime.SetTimeScale(1.0f);

        // アイテムリストから1つ削除
        BackPackManager.I.DeleteItemFromBackpack(m_SelectedItemButton.m_ItemListNo, 1);
        // Dropping removes one unit from the selected slot without applying any effect.
        DiveManager.I.UpdateBackPackInfo();

        // ダイブ状態へ
        ChangeState(DiveFlowState.DIVING);
    }

    // アイテム選択画面をキャンセル
    public void PushedCanselInSelectItem()
    {
        // [バグフィックス]キャンセル音をしっかりと含める(バックパックの項目にした)　deeple3-1767
        SoundMgr.I.PlaySe(SeType.CloseBag);
        SoundMgr.I.PlaySe(SeType.Button_Cancel);

        // Returning to BACKPACK runs its Enter again, which refreshes the backpack, keeps time at
        // 0 and reopens the panel.
        ChangeState(DiveFlowState.BACKPACK);
    }
    #endregion

    // ポーズの表示
    public void PushedSimulatorPause()
    {
        // Pause can only be opened from active play, so menus, intros and results cannot be paused
        // over.
        if (!IsCurrentState(DiveFlowState.DIVING))
        {
            return;
        }

        ChangeState(DiveFlowState.SimulatorPause);
    }

    // シミュレーター -ポーズから リトライ
    public void PushedRetry()
    {
        if (!IsCurrentState(DiveFlowState.SimulatorPause))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Act);

        // NONE is entered before the scene reload so the flow leaves the pause state (whose Exit
        // resets time to 1) and is no longer DIVING, which makes EnemyCommonParam.RcvDamage ignore
        // hits during the change.
        ChangeState(DiveFlowState.NONE);
        RetrySimulator();

    }

    // シミュレーター -ポーズから メインに戻る
    public void PushedResume()
    {
        if (!IsCurrentState(DiveFlowState.SimulatorPause))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Act);

        ChangeState(DiveFlowState.DIVING);
    }

    // シミュレーター -ポーズから やめる
    public void PushedQuit()
    {
        if (!IsCurrentState(DiveFlowState.SimulatorPause))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Act);

        // As with retry, the flow goes to NONE first so gameplay checks for DIVING fail while the
        // ad or the scene change is running.
        ChangeState(DiveFlowState.NONE);
        QuitSimulator();
    }

    // シミュレーター を　やめる
    public void QuitSimulator()
    {
        // With ads enabled, the target scene is stored first because RcvWatchedAd reads it in the
        // callback; the flow then waits in ShowingAd, an empty state. Without ads the base camp
        // scene loads at once.
        if (DiveManager.I.m_ViewAd)
        {
            m_NextSceneIsBase = true;
            AdMobInterstitial.I.Show(RcvWatchedAd);
            ChangeState(DiveFlowState.ShowingAd);
        }
        else
        {
            SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
        }

    }

    // シミュレーター を　リトライ
    public void RetrySimulator()
    {
        SceneSelecter.I.ChangeScene(SCENE.DIVE);
    }

    // 広告見られたとき
    public void RcvWatchedAd()
    {
        // Resets the dive counter kept for interstitial ads and saves it before loading the scene
        // chosen by m_NextSceneIsBase: true gives BASE_CAMP, false gives DiveMap.
        LocalDataMgr.I.m_GameData.m_CountDiveForInterStitial = 0;
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

        if (m_NextSceneIsBase)
        {
            SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
        }
        else
        {
            SceneSelecter.I.ChangeScene(SCENE.DiveMap);
        }
    }

    // ダウンタイマーから次のシーンを決めた時に呼ばれる
    public void RcvSelectedNextScene(bool _nextIsBase)
    {
        // Same pattern as QuitSimulator, but the caller's choice decides the scene, for example
        // false leads to DiveMap either directly or through RcvWatchedAd.
        if (DiveManager.I.m_ViewAd)
        {
            m_NextSceneIsBase = _nextIsBase;
            AdMobInterstitial.I.Show(RcvWatchedAd);
            ChangeState(DiveFlowState.ShowingAd);
        }
        else
        {
            if (_nextIsBase)
            {
                SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
            }
            else
            {
                SceneSelecter.I.ChangeScene(SCENE.DiveMap);
            }
        }
    }

}


/// <summary>
/// ダイブの開始前状態
/// </summary>
public class StateDiveNone : State<DiveMainFlow>
{
    /// <summary>
    /// Holds no behaviour; the flow is parked here during scene exits so that no gameplay state is
    /// active.
    /// </summary>
    public StateDiveNone(DiveMainFlow owner)
        : base(owner)
    {

    }

    public override void Enter()
    {

    }

    public override void Execute()
    {

    }

    public override void Exit()
    {

    }
}

/// <summary>
/// ダイブ前の準備中
/// </summary>
public class StateDiveInit : State<DiveMainFlow>
{
    public StateDiveInit(DiveMainFlow owner)
        : base(owner)
    {

    }

    /// <summary>
    /// Sets up the dive data and forces a garbage collection before play begins. ChangeState is
    /// called from inside Enter, so INIT passes straight on to the intro state that matches the
    /// dive kind.
    /// </summary>
    public override void Enter()
    {
        // 初期化処理を行う
        DiveManager.I.SetDiveInfo();

        //  ゴミがたまって重くなるので掃除
        System.GC.Collect();

        // シミュレーターかどうかで分岐
        if (GameArchive.I.m_IsDivingSimulator)
        {
            Owner.ChangeState(DiveFlowState.IntroSimulator);
        }
        else
        {
            Owner.ChangeState(DiveFlowState.INTRO);
        }

    }

    public override void Execute()
    {

    }

    public override void Exit()
    {

    }
}

/// <summary>
/// ダイブ前のイントロ演出中
/// </summary>
public class StateDiveIntro : State<DiveMainFlow>
{
    public StateDiveIntro(DiveMainFlow owner)
        : base(owner)
    {

    }

    /// <summary>
    /// Sets the intro text from the current layer, level and the stage's StartDeep value, starts
    /// the intro animation, turns the light off and chooses the BGM. Later code relies on
    /// RcvEndIntroAnim being called when the animation ends.
    /// </summary>
    public override void Enter()
    {
        // 階層テキストを設定して演出呼ぶ
        //  何層くらいからスタートするか

        Entity_StageParam.Param stageParams = MasterData.I.GetStageParamFromId(GameArchive.I.GetSelectedDeepleParam().m_CurrentStage);
        int diveStart = stageParams.StartDeep;
        Owner.DiveUi.DiveIntro.SetIntroText(DiveManager.I.GetDeepLayer(), DiveManager.I.GetDeepLevel(), diveStart);
        Owner.DiveUi.DiveIntro.AnimStart();

        // 電球を消してから演出再生
        DeepleLight.I.LightOpenOrClose(false);

        // 現在が最終階層層かどうか
        bool isLastLayer = false;
        // メインの最終階層なら
        if (DiveManager.I.GetDiveMode() == DIVE_MODE.MAIN)
        {
            // The final-layer test depends on the mode: MAIN compares the layer with
            // LAST_LAYER_NO, while any other mode compares the level with STAGE_NUM_ENDLESS.
            if (DiveManager.I.GetDeepLayer() == CommonDefine.LAST_LAYER_NO)
            {
                isLastLayer = true;
            }
        }
        // エンドレスで
        else
        {
            // 最終階層なら
            if (DiveManager.I.GetDeepLevel() == EndlessDefine.STAGE_NUM_ENDLESS)
            {
                isLastLayer = true;
            }
        }

        // 最終レイヤーならこちら
        if (isLastLayer)
        {
            // (#1799対応)最終レイヤーはダンスBGMにしない
            SoundMgr.I.PlayBgm(BgmType.TheLastStage);
        }
        else
        {
            // Dive types not listed here fall through to default and use the normal dive BGM.
            switch (GameArchive.I.m_CurrentDiveType)
            {
                case DIVE_TYPE.NORMAL:
                default:
                    {
                        // 音楽再生
                        SoundMgr.I.PlayBgm(BgmType.Dive);
                        break;
                    }

                case DIVE_TYPE.DANGER:
                    {
                        // 音楽再生
                        SoundMgr.I.PlayBgm(BgmType.DangerDive);
                        break;
                    }

                case DIVE_TYPE.NIGHTMARE:
                    {
                        // 音楽再生
                        SoundMgr.I.PlayBgm(BgmType.DeathDive);
                        break;
                    }
            }
        }

        // 環境音再生
        SoundMgr.I.PlayEnvSe(EnvSoundType.Dive, 0.5f);
    }

    public override void Execute()
    {

    }

    /// <summary>
    /// Normal enemy spawning begins only when the intro is left, so no enemies appear while it
    /// plays.
    /// </summary>
    public override void Exit()
    {
        // 通常のエネミー出現させる
        EnemyManager.I.SpawnCycle(true);
    }
}

/// <summary>
/// プレイ中
/// </summary>
public class StateDiveing : State<DiveMainFlow>
{
    public StateDiveing(DiveMainFlow owner)
        : base(owner)
    {

    }

    public override void Enter()
    {

    }

    /// <summary>
    /// Runs on each Execute while diving; the timer text is updated only in simulator dives.
    /// </summary>
    public override void Execute()
    {
        // 深さのゲージを進める
        DiveManager.I.UpdateDeepMater();

        if (GameArchive.I.m_IsDivingSimulator)
        {
            // タイマーのテキストを更新する
            DiveManager.I.UpdateTimer();
        }
    }

    public override void Exit()
    {

    }
}

/// <summary>
/// ゴールに到達した時
/// </summary>
public class StateDiveGoal : State<DiveMainFlow>
{
    public StateDiveGoal(DiveMainFlow owner)
        : base(owner)
    {

    }

    /// <summary>
    /// Spawning is turned off with false and time is slowed to 0.4, which persists into RESULT
    /// because neither state resets it. The result UI flow starts before the switch to RESULT.
    /// </summary>
    public override void Enter()
    {
        // 敵全滅
        EnemyManager.I.SpawnCycle(false);

        // ライトオン
        DeepleLight.I.LightOpenOrClose(true);

        // 少しだけ演出タイム
        SelnobexTime.SetTimeScale(0.4f);

        Owner.DiveUi.m_UiDiveResult.StartResultFlow();
        Owner.ChangeState(DiveFlowState.RESULT);
    }

    public override void Execute()
    {

    }

    public override void Exit()
    {
    }
}

public class StateDiveResult : State<DiveMainFlow>
{
    public StateDiveResult(DiveMainFlow owner)
        : base(owner)
    {

    }

    /// <summary>
    /// Stops the dive BGM so the goal fanfare plays on its own.
    /// </summary>
    public override void Enter()
    {
        // BGMを止める
        SoundMgr.I.StopBgm();
        SoundMgr.I.PlaySe(SeType.GoalFanfare);
    }

    public override void Execute()
    {
    }

    public override void Exit()
    {
    }
}

// ゲームオーバーの演出中
public class StateDiveGameover : State<DiveMainFlow>
{
    public StateDiveGameover(DiveMainFlow owner)
        : base(owner)
    {

    }

    // ゲームオーバーの演出開始
    public override void Enter()
    {
        // BGMを止める
        SoundMgr.I.StopBgm();

        // 死亡ボイスを鳴らす
        DiveManager.I.PlayDeathVoice();

        // ジングルを鳴らす
        SoundMgr.I.PlaySe(SeType.LostJingle);

        // 演出の為に時間をスロー化する
        SelnobexTime.SetTimeScale(0.2f);
    }

    // ゲームオーバーの演出中
    public override void Execute()
    {
        // Waits until StateTimer reaches 4.0 so the slowed death effect can play, then leaves
        // through the ad path or straight to base camp; both paths set base camp as the
        // destination.
        if (Owner.StateTimer < 4.0f)
        {
            return;
        }

        if (DiveManager.I.m_ViewAd)
        {
            Owner.m_NextSceneIsBase = true;
            AdMobInterstitial.I.Show(Owner.RcvWatchedAd);
            Owner.ChangeState(DiveFlowState.ShowingAd);
        }
        else
        {
            // 拠点シーンに遷移
            SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
            Owner.ChangeState(DiveFlowState.NONE);
        }


        // ステージランダム生成行動を止める(MainCanvas仕様)
        DiveManager.I.ForceKillBossAct();
    }

    // ゲームオーバーの演出が終了したら
    public override void Exit()
    {

    }
}

/// <summary>
/// バックパック表示中
/// </summary>
public class StateDiveBackpack : State<DiveMainFlow>
{
    public StateDiveBackpack(DiveMainFlow owner)
        : base(owner)
    {

    }

    /// <summary>
    /// Refreshes the backpack contents before freezing time at 0 and opening the panel, so the
    /// panel shows current items.
    /// </summary>
    public override void Enter()
    {
        // バックパック更新
        BackPackManager.I.UpdateBackPack();

        // 全ての行動を停止する
        SelnobexTime.SetTimeScale(0);

        // バックパックを開く
        Owner.DiveUi.BackPack.OpenBackpack();

    }

    public override void Execute()
    {

    }

    public override void Exit()
    {
        // バックパックを閉じる
        Owner.DiveUi.BackPack.CloseBackpack();
    }
}

/// <summary>
/// 選択したアイテムの選択画面
/// </summary>
public class StateDiveSelectItemAct : State<DiveMainFlow>
{
    public StateDiveSelectItemAct(DiveMainFlow owner)
        : base(owner)
    {
    }

    public override void Enter()
    {
        // Shows the item action panel. StateDiveBackpack's Exit has already closed the backpack
        // panel, and time stays at 0 while this state is active.
        Owner.DiveUi.m_UiSelectItemAct.Visible(true);
    }

    public override void Execute()
    {
    }

    public override void Exit()
    {
        Owner.DiveUi.m_UiSelectItemAct.Visible(false);
    }
}

/// <summary>
/// 最初のチュートリアル
/// </summary>
public class StateDiveTutorial : State<DiveMainFlow>
{
    public StateDiveTutorial(DiveMainFlow owner)
        : base(owner)
    {

    }

    /// <summary>
    /// Freezes time for the tutorial; Exit restores it to 1, so any exit from this state resumes
    /// play.
    /// </summary>
    public override void Enter()
    {
        // 全ての行動を停止する
        SelnobexTime.SetTimeScale(0);
    }

    public override void Execute()
    {
    }

    public override void Exit()
    {
        // 全ての行動を再開する
        SelnobexTime.SetTimeScale(1);
    }
}

public class StateDiveShowingAd : State<DiveMainFlow>
{
    public StateDiveShowingAd(DiveMainFlow owner)
        : base(owner)
    {
    }

    /// <summary>
    /// Empty on purpose: this state only parks the flow while the interstitial plays, until
    /// RcvWatchedAd changes the scene.
    /// </summary>
    public override void Enter()
    {
    }

    public override void Execute()
    {

    }

    public override void Exit()
    {

    }

}


public class StateDiveRewardEscape : State<DiveMainFlow>
{
    public StateDiveRewardEscape(DiveMainFlow owner)
        : base(owner)
    {
    }

    /// <summary>
    /// Opens the reward-escape panel and freezes time; Exit does not restore the time scale, so
    /// whatever leaves this state must reset it.
    /// </summary>
    public override void Enter()
    {
        UiRewardEscape.I.OpenMainPanel();
        SelnobexTime.SetTimeScale(0);
    }

    public override void Execute()
    {

    }

    public override void Exit()
    {

    }

}



#region シミュレーター

//　シミュレーター最初のレディーが始まるまでの準備時間
public class StateSimulatorIntro : State<DiveMainFlow>
{
    public StateSimulatorIntro(DiveMainFlow owner)
       : base(owner)
    {

    }


    /// <summary>
    /// Stops any BGM and environment sound still playing, then starts the simulator intro UI.
    /// </summary>
    public override void Enter()
    {

        // なっていた音声があるなら止める
        SoundMgr.I.StopBgm();
        SoundMgr.I.StopEnv();

        // UIImage滑りこんでくる->レディーゴーみたい

        Owner.DiveUi.m_UiSimulatorIntro.IntroStart();

    }

    public override void Execute()
    {
       
    }


    public override void Exit()
    {

    }

}

//クリア時のアニメーション

public class StateSimulatorResult : State<DiveMainFlow>
{
    public StateSimulatorResult(DiveMainFlow owner)
       : base(owner)
    {

    }

    public override void Enter()
    {
        // [1760] SEが鳴らないのでここで
        SelnobexTime.SetTimeScale(0.4f);

       UiResultSimulator.I.StartResult();
    }

    public override void Execute()
    {

    }


    public override void Exit()
    {
        

    }
}

//　ポーズ中
public class StateSimulatorPause : State<DiveMainFlow>
{
    public StateSimulatorPause(DiveMainFlow owner)
       : base(owner)
    {

    }


    /// <summary>
    /// Freezes time and opens the pause panel; Exit restores time to 1 and closes the panel, so
    /// Resume, Retry and Quit all leave play running at normal speed.
    /// </summary>
    public override void Enter()
    {
        SelnobexTime.SetTimeScale(0);
        UiSimulatorPause.I.OpenMainPanel();
    }

    public override void Execute()
    {

    }


    public override void Exit()
    {
        SelnobexTime.SetTimeScale(1);

        UiSimulatorPause.I.CloseMainPanel();
    }
}


#endregion

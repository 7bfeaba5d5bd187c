/*
 * Runs the result screen after a simulator run, as a state object whose State enum gates every
 * button handler. SetSimulatorResult truncates the run time, adds stock Dep for the mode, and
 * records and saves a new best time. It must run before StartResult's animation reaches
 * PlayResultEnd, which reads m_IsHighScore. StartResult plays an unscaled-time DOTween sequence
 * that chains into PlayResultEnd, which fades the buttons in and enters Wait. From Wait the player
 * can retry, open the leaderboard, quit (with a confirmation panel when stock Dep remains) or
 * watch a rewarded ad, whose end callback waits one frame and then banks the stock only if the
 * reward callback fired.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// リザルトUI管理
/// </summary>
public class UiResultSimulator : StateObjectBase<UiResultSimulator, UiResultSimulator.State>
{

    /// <summary>
    /// 各状態の定義
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Idle state: every button handler below returns early here, and in Direct and Watching
        /// too, since each one checks for Wait, WcallWatch or WcallQuit.
        /// </summary>
        None,
        /// <summary>
        /// Set by StartResult for the whole intro animation, so buttons pressed during it are
        /// ignored.
        /// </summary>
        Direct,
        /// <summary>
        /// The hub state, entered at the end of PlayResultEnd and on returning from either panel or
        /// from the ad flow.
        /// </summary>
        Wait,
        /// <summary>
        /// Wcall panel is open; entered by PushWcallOpen and left by CancelWcallWatch or
        /// PushedWatchButton.
        /// </summary>
        WcallWatch,
        /// <summary>
        /// Set by PushedWatchButton while the ad plays; AfterWatchedVideo returns to Wait without
        /// checking for it.
        /// </summary>
        Watching,
        /// <summary>
        /// Quit confirmation panel is open; QuitSimulator only enters it when stock Dep is above
        /// zero.
        /// </summary>
        WcallQuit
    }

    [SerializeField]
    private GameObject m_MainPanel;              //メインパネル
    /// <summary>
    /// Enabled in the sequence's OnStart and faded to 0.8 alpha; nothing in this class disables it
    /// again.
    /// </summary>
    [SerializeField]
    private Image m_Filter;                      //フィルター
    [SerializeField]
    private Text m_ResultTitleText;              //リザルトタイトル文字
    [SerializeField]
    private Text m_ResultTimeText;               //リザルト時間表示
    [SerializeField]
    private CanvasGroup m_ButtonsCanvas;         //ボタンのキャンバスグループ
    /// <summary>
    /// Scaled to zero by StartResult and grown back only when m_IsHighScore is true.
    /// </summary>
    [SerializeField]
    private Transform m_HighscoreTransf;         //ハイスコア
    [SerializeField]
    private Transform m_WcallPanel;              //Wコールパネル
    /// <summary>
    /// Hidden after a successful reward claim, and nothing here shows it again.
    /// </summary>
    [SerializeField]
    private GameObject m_WcallWatchButton;       //Wコール視聴ボタン
    /// <summary>
    /// Both stock texts show GameArchive.I.StockDep; this one adds an "x " prefix, and both are
    /// refreshed after every add or reset.
    /// </summary>
    [SerializeField]
    private Text m_StockDepText;                 //ストックしたデップテキスト
    [SerializeField]
    private Text m_StockImageDepText;            //ストックしたデップテキスト
    /// <summary>
    /// Slid to anchored X -30 at the start of the result sequence.
    /// </summary>
    [SerializeField]
    private RectTransform m_StockPanel;          //ストックパネルの矩形
    [SerializeField]
    private Transform m_WcallQuitPanel;          //Wコール終了確認パネル

    /// <summary>
    /// Written by SetSimulatorResult and read later by PlayResultEnd's OnStart.
    /// </summary>
    bool m_IsHighScore;                  //ハイスコアを出したかどうか
    /// <summary>
    /// Set true by GetDepFunc, which is passed as the ad reward callback; AfterWatchedVideo reads
    /// it and clears it.
    /// </summary>
    bool m_GetDep;                       //Depを獲得したかどうか

    //単例
    public static UiResultSimulator I { get; private set; }

    void Awake()
    {
        if (null != I)
        {
            Destroy(this);
            return;
        }
        I = this;
    }

    /// <summary>
    /// States are added in the same order as the State enum members, then the machine is created
    /// and put in None.
    /// </summary>
    void Start()
    {
        //各状態をリストに追加していく
        stateList.Add(new StateSimResultNone(this));
        stateList.Add(new StateSimResultDirect(this));
        stateList.Add(new StateSimResultWait(this));
        stateList.Add(new StateSimResultWcallWatch(this));
        stateList.Add(new StateSimResultWatching(this));
        stateList.Add(new StateSimResultWcallQuit(this));

        stateMachine = new StateMachine<UiResultSimulator>();
        ChangeState(State.None);
    }

    /// <summary>
    /// メインパネルの設定(表示するかしないか)
    /// </summary>
    public void VisibleMainPanel(bool _act)
    {
        m_MainPanel.SetActive(_act);
    }

    /// <summary>
    /// リザルトのシミュレーター結果の表示
    /// </summary>
    public void SetSimulatorResult()
    {
        // Keeps two decimals by truncating, not rounding: 12.3456 becomes 1234.56, floors to 1234,
        // and divides back to 12.34.
        float timer = DiveManager.I.GetSimulatorTImer;
        // 小数点以下3桁から下を切り捨て
        timer *= 100;
        timer = Mathf.Floor( timer );
        timer /= 100;

        // 現在のタイマーを表示
        UiSimulator.I.UpdateTimerText();               
        // The shown time and the high score check below both use the truncated value, not the raw
        // timer.
        m_ResultTimeText.text = timer.ToString();

        // Coin50 earns 50 stock Dep; every other mode earns 30. AddStockDep adds to the stock
        // already held, and the texts below show the new total.
        int addStockDep = 30;
        if ( GameArchive.I.m_CurrentSimulatorMode == SIMULATOR_MODE.Coin50 )
        {
            addStockDep = 50;
        }
        else
        {
            addStockDep = 30;
        }
        GameArchive.I.AddStockDep(addStockDep);           //Depストック増やす

        // ストックデップテキストのアップデート
        m_StockDepText.text = "x " + GameArchive.I.StockDep.ToString();
        m_StockImageDepText.text = GameArchive.I.StockDep.ToString();

        //ハイスコア判定
        m_IsHighScore = false;
        // The default label shares the Coin30 branch, so any mode other than Coin50 is judged
        // against the short record. A lower time wins, and because the test is strict, equalling
        // the record is not a new high score.
        switch ( GameArchive.I.m_CurrentSimulatorMode )
        {
            //タイムをタイトルに表示させ、ハイスコアも登録
            case SIMULATOR_MODE.Coin30:
            default:
                m_ResultTitleText.text = "- 30 -\nRESULT";
                if ( timer < LocalDataMgr.I.m_RankingData.m_SimulaterHighScoreShort )
                {
                    m_IsHighScore = true;
                    LocalDataMgr.I.m_RankingData.m_SimulaterHighScoreShort = timer;
                }
                break;
            case SIMULATOR_MODE.Coin50:
                m_ResultTitleText.text = "- 50 -\nRESULT";
                if ( timer < LocalDataMgr.I.m_RankingData.m_SimulaterHighScoreMid )
                {
                    m_IsHighScore = true;
                    LocalDataMgr.I.m_RankingData.m_SimulaterHighScoreMid = timer;
                }
                break;
        }

        //ハイスコアを出していたらセーブを行っておく
        if ( m_IsHighScore )
        {
            // Saving and reporting only happen when a record changed; Coin30 reports to the
            // CoinShort board and the else branch to CoinMid.
            LocalDataMgr.I.Save(LOCAL_DATA.RANKING_DATA);
            if ( GameArchive.I.m_CurrentSimulatorMode == SIMULATOR_MODE.Coin30 )
            {
                RankingUtility.ReportScoreFromType( LEADERBOARD.CoinShort );
            }
            else
            {
                RankingUtility.ReportScoreFromType( LEADERBOARD.CoinMid );
            }
        }
    }

    /// <summary>
    /// ランキング表示
    /// </summary>
    public void ShowLeaderBoard()
    {
        // Only works from Wait, so it can't fire during the intro animation or while a panel is
        // open.
        if ( !IsCurrentState(State.Wait) )
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.Button_Act);
        RankingUtility.ShowLeaderboardUI();
    }

    /// <summary>
    /// リザルト開始
    /// </summary>
    public void StartResult()
    {
        // Entering Direct first blocks the Wait-only buttons until PlayResultEnd switches back.
        ChangeState(State.Direct);
        SoundMgr.I.StopBgm(1f);
        SoundMgr.I.PlaySe(SeType.HireLegendary);
        //大きさ、表示を後から表示されるようにする。
        m_ResultTitleText.transform.localScale = new Vector3(10,10,10);
        m_ResultTimeText.transform.localScale = new Vector3(10,10,10);
        m_HighscoreTransf.localScale = Vector3.zero;
        m_ResultTitleText.gameObject.SetActive( false );
        m_ResultTimeText.gameObject.SetActive( false );
        // Buttons are invisible and can't be clicked until PlayResultEnd fades them in and sets
        // interactable.
        m_ButtonsCanvas.alpha = 0;
        m_ButtonsCanvas.interactable = false;
        //ディレイでリザルトを表示させる
        VisibleMainPanel(true);

        // SetUpdate(true) runs the sequence on unscaled time, independent of Time.timeScale.
        // Timeline: 0.3 s filter fade, 0.5 s wait, 0.5 s title scale, 0.5 s wait, 0.5 s time
        // scale, 1 s wait, so PlayResultEnd starts after about 3.3 s.
        Sequence seq = DOTween.Sequence()
            .SetUpdate(true)
            .OnStart(()=>
            {
                m_Filter.enabled = true;
                m_StockPanel.DOAnchorPosX(-30f,0.3f).SetUpdate( true );
            })
            .Append(m_Filter.DOFade(0.8f,0.3f).SetUpdate(true))
            .AppendInterval(0.5f)
            .AppendCallback(()=>
            {
                m_ResultTitleText.gameObject.SetActive( true );
            })
            .Append( m_ResultTitleText.transform.DOScale( 1, 0.5f ).SetEase( Ease.InQuart ).SetUpdate( true ) )
            .AppendCallback( ()=>
            {
                SoundMgr.I.PlaySe(SeType.BossFootStep);
            })
            .AppendInterval(0.5f)
            .AppendCallback(()=>
            {
                m_ResultTimeText.gameObject.SetActive( true );
            })
            .Append( m_ResultTimeText.transform.DOScale( 1, 0.5f ).SetEase( Ease.InQuart ).SetUpdate( true ) )
            .AppendCallback( ()=>
            {
                SoundMgr.I.PlaySe(SeType.BossFootStep);
            })
            .AppendInterval(1f)
            .AppendCallback(()=>
            {
                // Chains into the second stage, which ends in Wait.
                PlayResultEnd();
            });
    }

    /// <summary>
    /// リザルト終了
    /// </summary>
    private void PlayResultEnd()
    {
        // OnStart shows the high score badge only when m_IsHighScore is set. After a 1 s wait and
        // a 0.5 s button fade, the Reward BGM starts, the buttons become interactable and the
        // state moves to Wait.
        Sequence seq = DOTween.Sequence()
            .SetUpdate(true)
            .OnStart(()=>
            {
                // ハイスコアの可否
                if ( m_IsHighScore )
                {
                    SoundMgr.I.PlaySe(SeType.HideDeeple);                      //ハイスコアの音楽を鳴らして
                    m_HighscoreTransf.gameObject.SetActive( true);             //有効に
                    // 表示してから、アニメーションを行う
                    m_HighscoreTransf.DOScale( 1, 1f ).SetUpdate( true ).SetEase( Ease.OutElastic )                           //最初にバーん出す
                    .OnComplete(()=>
                    {
                        // SetLoops(-1) repeats the punch without end, and nothing in this class
                        // kills it.
                        m_HighscoreTransf.DOPunchScale( Vector3.one * 0.1f, 0.3f, 2 ).SetUpdate( true ).SetLoops( -1 ); //後はループで揺らす
                    });
                }
            })
            .AppendInterval(1f)
            .Append( m_ButtonsCanvas.DOFade(1,0.5f).SetUpdate( true ) )
            .AppendCallback(()=>
            {
                SoundMgr.I.PlayBgm(BgmType.Reward);          //最後にリワードの音楽
                m_ButtonsCanvas.interactable = true;
                ChangeState(State.Wait);
            });
    }

    /// <summary>
    /// Depを獲得する
    /// </summary>
    void DoGetDep()
    {
        // Moves the whole stock into real Dep and saves GAME_DATA straight away.
        SoundMgr.I.PlaySe(SeType.Button_Buy);
        GameArchive.I.AddDep( GameArchive.I.StockDep );   //ストックを実際に加算する
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
        
        // The message is built before ResetStockDep because it reads StockDep; built after the
        // reset it would show the zeroed stock.
        string str = string.Empty;
        if ( GameArchive.I.RegionIsJapan() )
        {
            str = GameArchive.I.StockDep + " Depを獲得!";
        }
        else
        {
            str = "Got " + GameArchive.I.StockDep + " Dep";
        }

        GameArchive.I.ResetStockDep();                    //ストックしたのをリセットする

        // Refreshes both stock texts to the value after the reset.
        m_StockDepText.text = "x " + GameArchive.I.StockDep.ToString();
        m_StockImageDepText.text = GameArchive.I.StockDep.ToString();

        CommonDialog.I.AddText(str, 3.0f);
    }

    /// <summary>
    /// 終了ボタンが押されたら
    /// </summary>
    public void QuitSimulator()
    {
        // Wait only. With no stock Dep left it quits at once; otherwise it opens the confirmation
        // panel and waits for PushOkWacllQuit or PushBackWcallQuit.
        if ( !IsCurrentState(State.Wait) )
        {
            return;
        }
        if (GameArchive.I.StockDep <= 0)
        {
            ChangeState(State.None);
            SoundMgr.I.PlaySe(SeType.Button_Act);
            DiveMainFlow.I.QuitSimulator();
        }
        else
        {
            ChangeState(State.WcallQuit);
            SoundMgr.I.PlaySe(SeType.OpenPanel);
            UITweener.OpenUiUnscaledTime(m_WcallQuitPanel, 0);
        }
    }

    /// <summary>
    /// Wコールを終了ボタンを押した
    /// </summary>
    public void PushOkWacllQuit()
    {
        // Confirms the quit from WcallQuit; it goes to None and leaves without calling DoGetDep.
        if ( !IsCurrentState(State.WcallQuit) )
        {
            return;
        }
        ChangeState(State.None);
        SoundMgr.I.PlaySe(SeType.Button_Act);
        DiveMainFlow.I.QuitSimulator();
    }

    /// <summary>
    /// Wコールを終了をやめた
    /// </summary>
    public void PushBackWcallQuit()
    {
        if ( !IsCurrentState(State.WcallQuit) )
        {
            return;
        }
        // Goes back to Wait and closes the confirmation panel, so the other Wait buttons work
        // again.
        ChangeState(State.Wait);
        SoundMgr.I.PlaySe(SeType.ClosePanel);
        UITweener.CloseUiUnscaledTime( m_WcallQuitPanel, 0 );
    }

    /// <summary>
    /// リトライボタンを押した
    /// </summary>
    public void PushedRetry()
    {
        // Goes to None before asking DiveMainFlow to restart, so no other result button can act
        // during the retry.
        if ( !IsCurrentState(State.Wait) )
        {
            return;
        }
        ChangeState(State.None);
        SoundMgr.I.PlaySe(SeType.Button_Act);
        DiveMainFlow.I.RetrySimulator();
    }

    /// <summary>
    /// Wコール添えて終了ボタンが押されたら
    /// </summary>
    public void PushWcallOpen()
    {
        // Wait only; moves to WcallWatch, where only CancelWcallWatch and PushedWatchButton
        // respond.
        if ( !IsCurrentState(State.Wait) )
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.OpenPanel);
        ChangeState(State.WcallWatch);
        //Wコールパネルを表示させる　
        UITweener.OpenUiUnscaledTime(m_WcallPanel, 0);
    }

    /// <summary>
    /// Wコールをキャンセルする
    /// </summary>
    public void CancelWcallWatch()
    {
        // Returns to Wait and closes the Wcall panel.
        if ( !IsCurrentState(State.WcallWatch) )
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.ClosePanel);
        ChangeState(State.Wait);
        //Wコールパネルを閉じる
        UITweener.CloseUiUnscaledTime(m_WcallPanel, 0);
    }

    /// <summary>
    /// デップを獲得できるようにする
    /// </summary>
    public void GetDepFunc()
    {
        // Passed to AdMobReward.I.Show as the reward callback; AfterWatchedVideo only banks stock
        // when this flag is set.
        m_GetDep = true;
    }

    /// <summary>
    /// デップを獲得できなかった
    /// </summary>
    public void RcvNoReward()
    {
        // Clears the flag, so AfterWatchedVideo takes the failure branch.
        m_GetDep = false;
    }

    /// <summary>
    /// Wコールで動画を見る
    /// </summary>
    public void PushedWatchButton()
    {
        if ( !IsCurrentState(State.WcallWatch) )
        {
            return;
        }
        // Moves from WcallWatch to Watching and closes the panel before the ad is shown.
        SoundMgr.I.PlaySe(SeType.Button_Act);
        ChangeState(State.Watching);
        UITweener.CloseUiUnscaledTime(m_WcallPanel, 0);

        //コールバック関数を渡して終了
        AdMobReward.I.SetEndRewardedHandler(CallBackReward);
        // The end handler is registered before Show; the reward callback only sets m_GetDep, and
        // the end handler then decides the outcome.
        AdMobReward.I.Show(GetDepFunc, null);
    }

    /// <summary>
    /// Wコールで動画を視聴していたら
    /// </summary>
    public void AfterWatchedVideo()
    {
        // On success the flag is cleared, the watch button is hidden and the stock is banked
        // through DoGetDep. On failure a region-dependent message is shown for 3 s. Both branches
        // end in Wait.
        if ( m_GetDep )
        {
            m_GetDep = false;
            m_WcallWatchButton.SetActive( false );
            DoGetDep();
            ChangeState(State.Wait);
        }
        else
        {
            string str = string.Empty;
            if ( GameArchive.I.RegionCode == REGION.JAPANESE )
            {
                str = "報酬を受け取れませんでした。";
            }
            else
            {
                str = "Could not receive the rewards.";
            }
            CommonDialog.I.AddText(str,3.0f);
            ChangeState(State.Wait);
            UITweener.CloseUiUnscaledTime(m_WcallPanel, 0);
        }
    }

    /// <summary>
    /// 報酬動画見終わったら呼ばれるコールバック
    /// </summary>
    public void CallBackReward()
    {
        // Defers the result handling through a coroutine instead of calling AfterWatchedVideo
        // directly.
        StartCoroutine(DelayAfterReward());
    }

    private IEnumerator DelayAfterReward()
    {
        // Waits one frame, so AfterWatchedVideo runs on the next frame after the end callback.
        yield return null;
        AfterWatchedVideo();
    }

    #region stateConfig

    /// <summary>
    /// ダイブリザルト：何もしていない
    /// </summary>
    public class StateSimResultNone : global::State<UiResultSimulator>
    {
        /// <summary>
        /// All six nested state classes have empty Enter, Execute and Exit; they only mark which
        /// State is current, and the outer class's handlers hold all the behaviour.
        /// </summary>
        public StateSimResultNone(UiResultSimulator owner)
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
    /// ダイブリザルト：演出中
    /// </summary>
    public class StateSimResultDirect : global::State<UiResultSimulator>
    {
        public StateSimResultDirect(UiResultSimulator owner)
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
    /// ダイブリザルト：待機中
    /// </summary>
    public class StateSimResultWait : global::State<UiResultSimulator>
    {
        public StateSimResultWait(UiResultSimulator owner)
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
    /// ダイブリザルト：広告視聴選択中
    /// </summary>
    public class StateSimResultWcallWatch : global::State<UiResultSimulator>
    {
        public StateSimResultWcallWatch(UiResultSimulator owner)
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
    /// ダイブリザルト：広告視聴中
    /// </summary>
    public class StateSimResultWatching : global::State<UiResultSimulator>
    {
        public StateSimResultWatching(UiResultSimulator owner)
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
    /// ダイブリザルト：終了確認中
    /// </summary>
    public class StateSimResultWcallQuit : global::State<UiResultSimulator>
    {
        public StateSimResultWcallQuit(UiResultSimulator owner)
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

    #endregion

}

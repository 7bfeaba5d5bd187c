/*
 * Offers an escape in exchange for a rewarded ad, using three states. OpenMainPanel (from None)
 * moves to Wait, opens the panel and fades a black filter in, and the buttons follow. Watching the
 * video closes the panel without cancelling, moves to Watching and shows the ad. The end callback
 * waits one frame, then either calls DiveManager.I.FuncRewardEscape or shows a failure message and
 * cancels the escape through DiveManager.I.RcvCancelEscape. If no ad is ready, the panel is
 * reopened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// リワード脱出UI
/// </summary>
public class UiRewardEscape : StateObjectBase<UiRewardEscape, UiRewardEscape.State>
{
    /// <summary>
    /// 各状態の定義
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Panel closed; only OpenMainPanel acts in this state.
        /// </summary>
        None,
        /// <summary>
        /// Panel open; CloseMainPanel and PushedWatchVideoButton need this state.
        /// </summary>
        Wait,
        Watching,
    }

    [SerializeField]
    private Transform m_MainPanel;
    [SerializeField]
    private Image m_BlackFilter;
    [SerializeField]
    private CanvasGroup m_ButtonsCanvas;

    /// <summary>
    /// Reset to false just before each ad is shown and set true only by EndWatchReward, so a stale
    /// success from an earlier ad can't carry over.
    /// </summary>
    private bool m_GotReward = false;           //リワード獲得された

    // 単例
    public static UiRewardEscape I { get; private set; }

    void Awake()
    {
        if ( null != I )
        {
            Destroy(this);
            return;
        }
        I = this;
    }

    void Start()
    {
        //各状態をリストに追加していく
        stateList.Add(new StateRewardEscapeNone(this));
        stateList.Add(new StateRewardEscapeWait(this));
        stateList.Add(new StateRewardEscapeWatching(this));

        stateMachine = new StateMachine<UiRewardEscape>();
        ChangeState(State.None);
    }

    /// <summary>
    /// メインパネルを開く
    /// </summary>
    public void OpenMainPanel()
    {
        // Only opens from None, so a repeated open call while the panel is up is ignored.
        if ( !IsCurrentState( State.None ) )
        {
            return;
        }
        ChangeState( State.Wait );
        UITweener.OpenUiUnscaledTime( m_MainPanel, 0 );
        // Killing the filter tweens first stops a pending close fade, whose OnComplete would
        // otherwise disable the filter after it is reopened; the color then restarts from
        // transparent black before fading to 0.8.
        m_BlackFilter.DOKill();
        m_BlackFilter.color = new Vector4(0,0,0,0);
        m_BlackFilter.enabled = true;
        m_BlackFilter.DOFade( 0.8f, 0.3f ).SetUpdate( true ).OnComplete( ()=>
        {
            ButtonVisible( true );
        });
    }

    /// <summary>
    /// メインパネルを閉じる
    /// </summary>
    public void CloseMainPanel( bool _cancelEscape )
    {
        // Only closes from Wait. With _cancelEscape it moves to None and notifies DiveManager;
        // without it the state stays Wait, and the caller is expected to change it.
        if ( !IsCurrentState( State.Wait ) )
        {
            return;
        }
        if ( _cancelEscape )
        {
            ChangeState( State.None );
            DiveManager.I.RcvCancelEscape();
        }
        ButtonVisible( false );
        UITweener.CloseUiUnscaledTime( m_MainPanel, 0 );
        m_BlackFilter.DOKill();
        m_BlackFilter.DOFade( 0, 0.3f ).SetUpdate( true ).OnComplete( ()=>
        {
            m_BlackFilter.enabled = false;
        });
    }

    /// <summary>
    /// ボタン表示切替
    /// </summary>
    /// <param name="_visible">Visible.</param>
    private void ButtonVisible( bool _visible )
    {
        // On show the buttons become interactable only after the 0.3 s fade ends; on hide they
        // stop being interactable at once, before the fade.
        if ( _visible )
        {
            m_ButtonsCanvas.DOFade( 1, 0.3f ).SetUpdate( true ).OnComplete(()=>
            {
                m_ButtonsCanvas.interactable = true;
            });
        }
        else
        {
            m_ButtonsCanvas.interactable = false;
            m_ButtonsCanvas.DOFade( 0, 0.3f ).SetUpdate( true );
        }
    }

    /// <summary>
    /// リワード広告視聴ボタン押した
    /// </summary>
    public void PushedWatchVideoButton()
    {

        if ( !IsCurrentState( State.Wait ) )
        {
            return;
        }

        // Cleared before the ad so only this ad's reward callback can set it.
        m_GotReward = false;
        //パネル閉じる
        CloseMainPanel( false );

        ChangeState(State.Watching);

        //コールバック関数を渡して終了
        AdMobReward.I.SetEndRewardedHandler(CallBackReward);
        // EndWatchReward is the reward callback and NotAlreadyAd the no-ad callback;
        // CallBackReward, registered just above, runs when the ad ends.
        AdMobReward.I.Show(EndWatchReward,NotAlreadyAd);
    }

    /// <summary>
    /// 動画見終わった
    /// </summary>
    public void EndWatchReward()
    {
        m_GotReward = true;
    }

    /// <summary>
    /// 広告再生準備が出来ていない
    /// </summary>
    public void NotAlreadyAd()
    {
        //各種状態を再びwaitに戻す
        ChangeState(State.None);
        // The state is reset to None first because OpenMainPanel only opens from None.
        OpenMainPanel();
    }

    /// <summary>
    /// リワード広告再生確認をキャンセルした
    /// </summary>
    public void CancelShowReward()
    {
        // The state is set to Wait first because CloseMainPanel returns early otherwise; closing
        // with cancel then moves to None and calls RcvCancelEscape.
        ChangeState(State.Wait);
        CloseMainPanel(true);
    }

    /// <summary>
    /// 動画視聴後
    /// </summary>
    public void AfterReward()
    {
        // On success the escape is handed to DiveManager and the state is left at Watching here;
        // on failure the message is shown and the escape is cancelled.
        if ( m_GotReward )
        {
            //獲得の処理
            DiveManager.I.FuncRewardEscape();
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
                str = "Could not receive the reward.";
            }
            CommonDialog.I.AddText(str,3.0f);
            //獲得できなかった場合待機状態へ
            CancelShowReward();
        }
    }

    /// <summary>
    /// 報酬動画見終わったら呼ばれるコールバック
    /// </summary>
    public void CallBackReward()
    {
        StartCoroutine(DelayAfterReward());
    }

    private IEnumerator DelayAfterReward()
    {
        // Waits one frame before handling the result.
        yield return null;
        AfterReward();
    }

}

#region stateConfig

/// <summary>
/// ダイブリタイア：何もしていない
/// </summary>
public class StateRewardEscapeNone : State<UiRewardEscape>
{
    /// <summary>
    /// The three state classes are top-level and have empty bodies; they only mark the current
    /// state for IsCurrentState checks.
    /// </summary>
    public StateRewardEscapeNone(UiRewardEscape owner)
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
/// ダイブリタイア：待機中
/// </summary>
public class StateRewardEscapeWait : State<UiRewardEscape>
{
    public StateRewardEscapeWait(UiRewardEscape owner)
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
/// ダイブリタイア：広告視聴中
/// </summary>
public class StateRewardEscapeWatching : State<UiRewardEscape>
{
    public StateRewardEscapeWatching(UiRewardEscape owner)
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

/*
 * Runs a two-state review request panel as a scene-wide singleton. OpenPanel shows the panel only
 * from None and only when a store URL exists; otherwise it sends BaseMainFlow straight to Wait,
 * just as closing would. The three buttons each record a choice in GameArchive.I.NowReviewState,
 * clear the request flag and close through ClosePanel, which hands control back to BaseMainFlow.
 * The filter fades use unscaled time, so they still play when the time scale is zero.
 */
using UnityEngine;
using DG.Tweening;

public class UiPleaseReview : StateObjectBase<UiPleaseReview ,UiPleaseReview.State >
{
    #region シングルトン
    public static UiPleaseReview I { get; private set; } = null;
    #endregion シングルトン

    [SerializeField]
    private UnityEngine.UI.Image m_CancelFilter = null;

    [SerializeField]
    private Transform m_MainPanel = null;               // レビュー依頼メインパネル

    private string m_Url = string.Empty;

    /// <summary>
    /// A second instance removes this component and leaves the first one registered.
    /// </summary>
    void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    void Start()
    {
        // 各ステート登録
        stateList.Add(new StateReviewNone(this));  // 非表示
        // States are added in the same order as the State enum: None, then Wait.
        stateList.Add(new StateReviewWait(this));  // 表示中
        // ステートマシン生成
        stateMachine = new StateMachine<UiPleaseReview>();
        ChangeState(State.None);
    }

    public void OpenPanel()
    {
        // フラグだけ解除して返しとく状態かえない　ChangeState呼ばない
        ResetFlag();
        // The request flag is cleared before this guard, so a call made while the panel is open
        // still resets it.
        if (!IsCurrentState(State.None)) return;
        // ストアへのURL探し　空っぽならそもそも表示しないようにする
        m_Url = CommonDefine.STORE_URL_ANDROID;
        // With no URL the panel is never shown, and the base flow moves on as if the panel had
        // been closed.
        if (m_Url == string.Empty)
        {
            BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
            BaseMainFlow.I.SetInitSelectDeeple();   // デープル選択画面に行くまでの遷移先を教えとく
            return;
        }
        ChangeState( State.Wait);
        SoundMgr.I.PlaySe(SeType.OpenPanel, 1f, 1.0f, 0);
        m_CancelFilter.enabled = true;
        m_CancelFilter.DOFade(0.8f, 0.5f).SetUpdate(true);
        UITweener.OpenUiUnscaledTime( m_MainPanel ,0f );
    }

    public void ClosePanel()
    {
        // Acts only from Wait, so repeated presses close the panel once; the filter is disabled
        // only after its fade ends.
        if (!IsCurrentState(State.Wait)) return;
        SoundMgr.I.PlaySe(SeType.ClosePanel, 1f, 1.0f, 0);
        m_CancelFilter.DOFade(0f, 0.5f).SetUpdate(true).OnComplete(() =>
        {
            // フィルターを非表示にする
            m_CancelFilter.enabled = false;
        });
        UITweener.CloseUiUnscaledTime( m_MainPanel ,0f );

        // 初期化
        ChangeState(State.None);

        // 次の動作にいきとく
        BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
        BaseMainFlow.I.SetInitSelectDeeple();   // デープル選択画面に行くまでの遷移先を教えとく
    }

    /// <summary>
    /// Each button handler requires Wait. PushReview and PushNever both store Never, and PushLater
    /// stores Later.
    /// </summary>
    public void PushReview()
    {
        if (!IsCurrentState(State.Wait)) return;
        // 褒めました
        GameArchive.I.NowReviewState = REVIEW_STATE.Never;
        // ストア開く
        if (m_Url != string.Empty)
        {
            Application.OpenURL( m_Url );
        }
        ResetFlag();
        ClosePanel();
    }

    public void PushLater()
    {
        if (!IsCurrentState(State.Wait)) return;
        // あとでまた聞く
        GameArchive.I.NowReviewState = REVIEW_STATE.Later;
        ResetFlag();
        ClosePanel();
    }
    public void PushNever()
    {
        if (!IsCurrentState(State.Wait)) return;
        // もういってほしくない
        GameArchive.I.NowReviewState = REVIEW_STATE.Never;

        ResetFlag();
        ClosePanel();
    }

    private void ResetFlag()
    {
        GameArchive.I.m_IsPleaseReview = false;
    }

    #region ステートの定義
    // ステート
    public enum State
    {
        None,
        Wait,
    }
    /// <summary>
    /// 非表示　特に何もしない
    /// </summary>
    public class StateReviewNone : State<UiPleaseReview>
    {
        /// <summary>
        /// Neither state class does any work of its own; the panel's behaviour lives in the methods
        /// that check the current state.
        /// </summary>
        public StateReviewNone(UiPleaseReview owner) : base(owner) { }
        // 初期化
        public override void Enter()
        {

        }

        // 処理
        public override void Execute()
        {

        }

        // 終了処理
        public override void Exit()
        {

        }
    }

    /// <summary>
    /// 表示中
    /// </summary>
    public class StateReviewWait : State<UiPleaseReview>
    {
        public StateReviewWait(UiPleaseReview owner) : base(owner) { }
        // 初期化
        public override void Enter()
        {

        }

        // 処理
        public override void Execute()
        {

        }

        // 終了処理
        public override void Exit()
        {

        }
    }
    #endregion ステートの定義
}

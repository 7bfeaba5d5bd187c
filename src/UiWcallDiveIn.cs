using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

///
/// DIVE IN Panel
/// 何故か？ 決定ボタンが、離れた問題関係だったので急遽作った画面
/// 
public class UiWcallDiveIn : StateObjectBase<UiWcallDiveIn, UiWcallDiveIn.State>
{

    public enum State
    {
        None,
        Wait
    }
    ///＝＝＝＝＝＝ UnityObjectをほうりこむとこ ＝＝＝＝＝＝＝＝＝＝＝
    [SerializeField] private Transform m_MainPanel;  // パネル表示用
    [SerializeField] private Image m_CancelFilter;   // タップ透過用
    

    /// シングルトン化
    public static UiWcallDiveIn I { get; private set; }
    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;

        /// ステートの登録
        stateList.Add(new StateUiWcallDiveInNone(this));
        // States are added in the order of the State enum before the first ChangeState.
        stateList.Add(new StateUiWcallDiveInWait(this));
        stateMachine = new StateMachine<UiWcallDiveIn>();

        // 最初は待機状態
        ChangeState(State.None);
    }


    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝
    ///     方転換操作
    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝

    // 画面を開く
    public void OpenMainPanel()
    {
        if (!IsCurrentState(State.None)) return;
        ChangeState(State.Wait);

        SoundMgr.I.PlaySe(SeType.OpenPanel);
        m_CancelFilter.enabled = true;
        UITweener.OpenUiUnscaledTime(m_MainPanel, 0);
    }


    /// 画面を閉じる
    public void CloseMainPanel(bool _goDIve=false)
    {
        // Only an open panel closes; its own state returns to None before BaseMainFlow is told
        // where to go next.
        if (!IsCurrentState(State.Wait)) return;

        SoundMgr.I.PlaySe(SeType.ClosePanel);
        m_CancelFilter.enabled = false;
        UITweener.CloseUiUnscaledTime(m_MainPanel, 0);
        ChangeState(State.None);

        /// ダイブインの場合はダイブフローへ移行する
        if ( _goDIve )
        {
            // true comes from the dive button and starts the dive flow; the default false sends
            // the main flow back to Wait.
            BaseMainFlow.I.ChangeState(BaseMainFlow.State.dive);
        }
        // 違うばあいは待機状態へ
        else
        {
            BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
        }


    }


    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    ///          ボタンとか
    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝

    /// DIVE IN ボタンを押した
    public void PushedDiveButton()
    {
        // The SE plays only while the panel is open, right before it closes toward the dive.
        if (!IsCurrentState(State.Wait)) return;
        SoundMgr.I.PlaySe(SeType.NextTreasure);
        CloseMainPanel(true);
    }

}



//=================================================================================================
//=================================================================================================
// 待機
public class StateUiWcallDiveInNone : State<UiWcallDiveIn>
{
    public StateUiWcallDiveInNone(UiWcallDiveIn owner) : base(owner) { }
    public override void Enter() { }
    public override void Execute() { }
    public override void Exit() { }
}

// 入る
public class StateUiWcallDiveInWait : State<UiWcallDiveIn>
{
    public StateUiWcallDiveInWait(UiWcallDiveIn owner) : base(owner) { }
    public override void Enter() { }
    public override void Execute() { }
    public override void Exit() { }
}

/*
 * Runs the three base tutorial panels as a state machine that BaseMainFlow sets. Entering
 * GameStart, DeepleCtrl or RescueDeeple shows that panel and fades its CanvasGroup in.
 * PushedOkButton switches back to None, and each tutorial state's Exit fades its panel out. When
 * the fade-out completes, the matching flag in LocalDataMgr's tutorial data is set and saved, the
 * panel is hidden and BaseMainFlow goes to Wait. StateBaseSetBase reads those flags, so a finished
 * tutorial isn't picked again.
 */
using UnityEngine;
using DG.Tweening;

public class BaseTutorial : StateObjectBase<BaseTutorial, BaseTutorial.State>
{
    public GameObject m_BaseTutoarilObj;
    public CanvasGroup m_BaseTutoarilCanvas;
    public GameObject m_CtrlDplObj;
    public CanvasGroup m_CtrlDplCanvas;
    public GameObject m_RescueDplObj;
    public CanvasGroup m_RescueDplCanvas;
    public enum State
    {
        None,
        GameStart,
        DeepleCtrl,
        RescueDeeple
    }
    public static BaseTutorial I { get; private set; }
    /// <summary>
    /// Keeps one instance in I; a later duplicate removes only this component, not its GameObject,
    /// and returns before it can overwrite I.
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
    private void Start()
    {
        // Added in the same order as the State enum members, so keep the two in step when adding a
        // tutorial.
        stateList.Add(new StateBaseTutorialNone(this));
        stateList.Add(new StateBaseTutorialGameStart(this));
        stateList.Add(new StateBaseTutorialCtrlDeeple(this));
        stateList.Add(new StateBaseTutorialRescueDeeple(this));
        stateMachine = new StateMachine<BaseTutorial>();
        ChangeState(State.None);
    }
    /// <summary>
    /// チュートリアルの次へボタンが押されたら
    /// </summary>
    public void PushedOkButton()
    {
        // A press while no tutorial is showing is ignored.
        if(IsCurrentState(State.None))
        {
            return;
        }
        ChangeState(State.None);
    }
}
public class StateBaseTutorialNone : State<BaseTutorial>
{
    public StateBaseTutorialNone(BaseTutorial owner) : base(owner)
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
public class StateBaseTutorialGameStart : State<BaseTutorial>
{
    public StateBaseTutorialGameStart(BaseTutorial owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.m_BaseTutoarilObj.SetActive(true);
        // SetUpdate(true) runs the 0.3 s fade on unscaled time, so it still plays while
        // Time.timeScale is 0.
        Owner.m_BaseTutoarilCanvas.DOFade(1, 0.3f).SetUpdate(true);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        // The flag, the save and the hand-back to BaseMainFlow happen only in OnComplete, 0.3 s
        // later; until then BaseMainFlow stays in its Tutorial state, and if the tween is killed
        // first none of this runs.
        Owner.m_BaseTutoarilCanvas.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            LocalDataMgr.I.m_TutorialData.m_Base = true;
            LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);
            Owner.m_BaseTutoarilObj.SetActive(false);
            BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
        });
    }
}
public class StateBaseTutorialCtrlDeeple : State<BaseTutorial>
{
    public StateBaseTutorialCtrlDeeple(BaseTutorial owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.m_CtrlDplObj.SetActive(true);
        Owner.m_CtrlDplCanvas.DOFade(1, 0.3f).SetUpdate(true);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.m_CtrlDplCanvas.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            LocalDataMgr.I.m_TutorialData.m_CtrlDeepleInBase = true;
            LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);
            Owner.m_CtrlDplObj.SetActive(false);
            BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
            // Unlike GameStart, this path also calls SetInitSelectDeeple after Wait, as
            // StateBaseSetBase does on its own path to Wait.
            BaseMainFlow.I.SetInitSelectDeeple();
        });
    }
}
public class StateBaseTutorialRescueDeeple : State<BaseTutorial>
{
    public StateBaseTutorialRescueDeeple(BaseTutorial owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.m_RescueDplObj.SetActive(true);
        Owner.m_RescueDplCanvas.DOFade(1, 0.3f).SetUpdate(true);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.m_RescueDplCanvas.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            LocalDataMgr.I.m_TutorialData.m_RescueDeeple = true;
            LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);
            Owner.m_RescueDplObj.SetActive(false);
            BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
            BaseMainFlow.I.SetInitSelectDeeple();
        });
    }
}

/*
 * Runs the dive tutorial screens as a state machine owned by the singleton DiveTutorialUi. Each
 * state class fades its own panel in on Enter and out on Exit. PushedOkButton moves DiveMain to
 * DiveCtrl, and moves DiveCtrl or FirstClearStage back to None, notifying DiveMainFlow or the dive
 * result UI. Progress is persisted through LocalDataMgr: the dive flag when the control panel
 * finishes fading out, and the first-clear reward and flag when FirstClearStage is entered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DiveTutorialUi : StateObjectBase<DiveTutorialUi, DiveTutorialUi.State>
{
    public enum State
    {
        None,
        DiveMain,
        DiveCtrl,
        FirstClearStage,
    }

    public static DiveTutorialUi I { get; private set; }

    public GameObject m_DiveMainTutorialObj;
    public CanvasGroup m_DiveMainTutorialCanvas;
    public GameObject m_DiveCtrlTutorialObj;
    public CanvasGroup m_DiveCtrlTutorialCanvas;
    public GameObject m_DiveFirstClearStageObj;
    public CanvasGroup m_DiveFirstClearStageCanvas;

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
        // States are added in the same order as the State enum values: None, DiveMain, DiveCtrl,
        // FirstClearStage.
        stateList.Add(new StateDiveTutorialNone(this));
        stateList.Add(new StateDiveTutorialMain(this));
        stateList.Add(new StateDiveTutorialCtrl(this));
        stateList.Add(new StateDiveFirstClearStage(this));
        stateMachine = new StateMachine<DiveTutorialUi>();

        ChangeState(State.None);
    }

    public void PushedOkButton()
    {
        // The OK button only advances or closes a panel; it never enters DiveMain or
        // FirstClearStage.
        if (IsCurrentState(State.None))
        {
            return;
        }
        else if (IsCurrentState(State.DiveMain))
        {
            ChangeState(State.DiveCtrl);
        }
        else if (IsCurrentState(State.DiveCtrl))
        {
            // The tutorial flag is written only when the control panel's 0.3s fade-out completes,
            // so RcvEndTutorial can run before that flag is saved.
            ChangeState(State.None);

            DiveMainFlow.I.RcvEndTutorial();
        }
        else if(IsCurrentState(State.FirstClearStage))
        {
            ChangeState(State.None);

            DiveManager.I.DiveUi.m_UiDiveResult.BackFromTuto();
        }
    }
}

public class StateDiveTutorialNone : State<DiveTutorialUi>
{
    public StateDiveTutorialNone(DiveTutorialUi owner) : base(owner) { }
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
public class StateDiveTutorialMain : State<DiveTutorialUi>
{
    public StateDiveTutorialMain(DiveTutorialUi owner) : base(owner) { }
    public override void Enter()
    {
        // The object is activated before the fade, so the panel is visible while its alpha rises
        // to 1 over 0.3s in unscaled time.
        Owner.m_DiveMainTutorialObj.SetActive(true);
        Owner.m_DiveMainTutorialCanvas.DOFade(1f, 0.3f).SetUpdate(true);
    }
    public override void Execute()
    {

    }
    public override void Exit()
    {
        Owner.m_DiveMainTutorialCanvas.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            Owner.m_DiveMainTutorialObj.SetActive(false);

        });
    }
}
public class StateDiveTutorialCtrl : State<DiveTutorialUi>
{
    public StateDiveTutorialCtrl(DiveTutorialUi owner) : base(owner) { }
    public override void Enter()
    {
        Owner.m_DiveCtrlTutorialObj.SetActive(true);
        Owner.m_DiveCtrlTutorialCanvas.DOFade(1f, 0.3f).SetUpdate(true);
    }
    public override void Execute()
    {

    }
    public override void Exit()
    {
        Owner.m_DiveCtrlTutorialCanvas.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            // Leaving this state marks the dive tutorial done and saves it once the fade-out
            // finishes.
            LocalDataMgr.I.m_TutorialData.m_Dive = true;
            LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);

            Owner.m_DiveCtrlTutorialObj.SetActive(false);

        });
    }
}
public class StateDiveFirstClearStage : State<DiveTutorialUi>
{
    public StateDiveFirstClearStage(DiveTutorialUi owner) : base(owner) { }
    public override void Enter()
    {
        //報酬追加
        RewardData _rewardData = new RewardData(REACH_REWARD.Dep, 2500);

        // Creates the present list if the saved data has none, then adds a 2500 Dep reward; each
        // entry into this state appends one more reward.
        if (LocalDataMgr.I.m_BaseCampData.m_PresentList == null)
        {
            LocalDataMgr.I.m_BaseCampData.m_PresentList = new List<RewardData>();
        }
        LocalDataMgr.I.m_BaseCampData.m_PresentList.Add(_rewardData);
        LocalDataMgr.I.Save(LOCAL_DATA.BASECAMP_DATA);

        //保存
        LocalDataMgr.I.m_GameData.m_AlreadyGetFirstClearBox = true;
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

        Owner.m_DiveFirstClearStageObj.SetActive(true);
        Owner.m_DiveFirstClearStageCanvas.DOFade(1f, 0.3f).SetUpdate(true);
    }
    public override void Execute()
    {

    }
    public override void Exit()
    {
        Owner.m_DiveFirstClearStageCanvas.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            Owner.m_DiveFirstClearStageObj.SetActive(false);

        });
    }
}

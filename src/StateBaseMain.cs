/*
 * Holds the state classes that BaseMainFlow switches between. Most are thin hooks: Enter opens one
 * UI panel or sub-flow, and Exit, when it isn't empty, closes it again. StateBaseSetBase runs
 * InitBase and then picks the first pending tutorial, the review request or Wait. Wait shows the
 * deeple popup for the selected deeple. Dive moves straight on to END, which loads the dive map
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DeepleData;
using DG.Tweening;

public class StateBaseNone : State<BaseMainFlow>
{
    public StateBaseNone(BaseMainFlow owner) : base(owner)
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
public class StateBaseSetBase : State<BaseMainFlow>
{
    public StateBaseSetBase(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        // InitBase runs before any check, so the base is set up whichever branch follows.
        Owner.InitBase();
        // Branches are checked in priority order and only the first match runs: the opening
        // tutorial, then deeple control, then rescue, then the review request, else Wait.
        // BaseTutorial sets the tutorial flags when each panel finishes fading out.
        if (!LocalDataMgr.I.m_TutorialData.m_Base)
        {
            BaseTutorial.I.ChangeState(BaseTutorial.State.GameStart);
            Owner.ChangeState(BaseMainFlow.State.Tutorial);
        }
        else if (!LocalDataMgr.I.m_TutorialData.m_CtrlDeepleInBase && GameArchive.I.CanOrderToDeeple() != 0)
        {
            // Example: with m_Base true and m_CtrlDeepleInBase false, this branch runs only if
            // CanOrderToDeeple() returns nonzero; a result of 0 falls through to the rescue check.
            BaseTutorial.I.ChangeState(BaseTutorial.State.DeepleCtrl);
            Owner.ChangeState(BaseMainFlow.State.Tutorial);
        }
        else if (!LocalDataMgr.I.m_TutorialData.m_RescueDeeple && GameArchive.I.LostDeepleNo != 0)
        {
            // Needs both an unfinished rescue tutorial and a nonzero LostDeepleNo.
            BaseTutorial.I.ChangeState(BaseTutorial.State.RescueDeeple);
            Owner.ChangeState(BaseMainFlow.State.Tutorial);
        }
        else if (GameArchive.I.m_IsPleaseReview && GameArchive.I.NowReviewState == REVIEW_STATE.Later)
        {
            // Reached only when no tutorial is pending, and only if m_IsPleaseReview is set and
            // the review state is Later.
            Owner.ChangeState(BaseMainFlow.State.PleaseReview);
        }
        else
        {
            Owner.ChangeState(BaseMainFlow.State.Wait);
            Owner.SetInitSelectDeeple();
        }
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseIntro : State<BaseMainFlow>
{
    public StateBaseIntro(BaseMainFlow owner) : base(owner)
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
public class StateBaseWait : State<BaseMainFlow>
{
    public StateBaseWait(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.BaseUi.m_UiDeeplePopUp.OpenPopUp(Owner.SelectedDeepleButtonNo);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        // Leaving Wait releases the deeple controller and closes the deeple popup that Enter
        // opened.
        Owner.m_DeepleController.Release();
        Owner.BaseUi.m_UiDeeplePopUp.ClosePopUp();
    }
}
public class StateBaseDive : State<BaseMainFlow>
{
    public StateBaseDive(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        // Dive does no work of its own: it hands over to END at once, and END's Enter changes the
        // scene.
        Owner.ChangeState(BaseMainFlow.State.END);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseHire : State<BaseMainFlow>
{
    public StateBaseHire(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        // Hire drives BaseHireFlow's own state machine: Init on entry, then back to None with the
        // hire panel closed on exit.
        BaseHireFlow.I.ChangeState(BaseHireFlow.HireState.Init);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        BaseHireFlow.I.ChangeState(BaseHireFlow.HireState.None);
        BaseHireFlow.I.CloseHirePanel();
    }
}
public class StateBaseShopping : State<BaseMainFlow>
{
    public StateBaseShopping(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        // Exit is empty, so leaving Shopping doesn't close the shop from here; the same holds for
        // the other states whose Exit is empty.
        UiShoppingFlow.I.OpenShoping();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseLearnSkill : State<BaseMainFlow>
{
    public StateBaseLearnSkill(BaseMainFlow owner) : base(owner)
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
public class StateMoveBase : State<BaseMainFlow>
{
    public StateMoveBase(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        // The panel stays shown for the whole state and is hidden on Exit; StateBaseMoveWCalling
        // does the same with VisibleWcallPanel.
        Owner.BaseUi.m_UiMoveToBase.VisiblePanel(true);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.BaseUi.m_UiMoveToBase.VisiblePanel(false);
    }
}
public class StateBaseMoveWCalling : State<BaseMainFlow>
{
    public StateBaseMoveWCalling(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.BaseUi.m_UiMoveToBase.VisibleWcallPanel(true);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.BaseUi.m_UiMoveToBase.VisibleWcallPanel(false);
    }
}
public class StateBaseSetBackPack : State<BaseMainFlow>
{
    public StateBaseSetBackPack(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        // The storage panel and the text are filled before OpenPanel, so the panel opens with
        // current contents.
        Owner.SetStragePanel();
        Owner.BaseUi.m_UiSetBackPack.SetText();
        Owner.BaseUi.m_UiSetBackPack.OpenPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.BaseUi.m_UiSetBackPack.ClosePanel();
    }
}
public class StateBaseSetSkill : State<BaseMainFlow>
{
    public StateBaseSetSkill(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.BaseUi.m_UiDeeplePopUp.ClosePopUp();
        Owner.BaseUi.m_UiSetSkill.OpenPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.BaseUi.m_UiSetSkill.ClosePanel();
    }
}
public class StateBaseStats : State<BaseMainFlow>
{
    public StateBaseStats(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.BaseUi.m_UiDeeplePopUp.ClosePopUp();
        Owner.BaseUi.m_DeepleStatusUi.SetDeepleAndOpen();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseMemoryMachine : State<BaseMainFlow>
{
    public StateBaseMemoryMachine(BaseMainFlow owner) : base(owner)
    {

    }
    public override void Enter()
    {
        // The machine's contents are set before it opens, as the craftman state below does with
        // its own panel.
        Owner.BaseUi.m_UiMemoryMachine.SetMemoryMachine();
        Owner.BaseUi.m_UiMemoryMachine.OpenMachine();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseCraftman : State<BaseMainFlow>
{
    public StateBaseCraftman(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.BaseUi.m_UiCraftman.SetCraftManUi();
        Owner.BaseUi.m_UiCraftman.OpenCraftman();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {

    }
}
public class StateBaseEndlessDive : State<BaseMainFlow>
{
    public StateBaseEndlessDive(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.BaseUi.m_UiEndlessDive.OpenMainPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseMineCrystal : State<BaseMainFlow>
{
    public StateBaseMineCrystal(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        // クリスタル獲得
        Owner.StartMineCrystal();
    }
    public override void Execute()
    {
        // 演出終了時
        if (Owner.StateTimer > 1f)
        {
            // Execute polls the state timer: any call where StateTimer is above 1 calls
            // EndMineCrystal, so it repeats on each Execute unless EndMineCrystal leaves this
            // state.
            Owner.EndMineCrystal();
        }
    }
    public override void Exit()
    {
    }
}
public class StateBaseUnlockItem : State<BaseMainFlow>
{
    public StateBaseUnlockItem(BaseMainFlow owner) : base(owner)
    {

    }
    public override void Enter()
    {
        // BaseMainFlow grants the unlocked item on entry; this state has no Execute or Exit work,
        // and the skill unlock below follows the same shape.
        Owner.RcvUnlockItem();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseUnlockSkill : State<BaseMainFlow>
{
    public StateBaseUnlockSkill(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.RcvUnlockSkill();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseAddStorage : State<BaseMainFlow>
{
    public StateBaseAddStorage(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.BaseUi.m_UiAddStorage.OpenPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseRanking : State<BaseMainFlow>
{
    public StateBaseRanking(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.BaseUi.m_UiRanking.OpenPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseSettingOther : State<BaseMainFlow>
{
    public StateBaseSettingOther(BaseMainFlow owner) : base(owner)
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
public class StateBaseTutorial : State<BaseMainFlow>
{
    public StateBaseTutorial(BaseMainFlow owner) : base(owner)
    {
    }
    /// <summary>
    /// Kept empty on purpose: BaseTutorial runs the panels and moves BaseMainFlow to Wait once its
    /// fade-out completes.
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
public class StateBaseRewardTv : State<BaseMainFlow>
{
    public StateBaseRewardTv(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        UiRewardTv.I.OpenMainPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseSelectDifficulty : State<BaseMainFlow>
{
    public StateBaseSelectDifficulty(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        UiSelectDifficulty.I.OpenMainPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseWcallDive : State<BaseMainFlow>
{
    public StateBaseWcallDive(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        UiWcallDiveIn.I.OpenMainPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBasePleaseReview : State<BaseMainFlow>
{
    public StateBasePleaseReview(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        // ポップアップ表示
        UiPleaseReview.I.OpenPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseSimulator : State<BaseMainFlow>
{
    public StateBaseSimulator(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        UiBaseSimulator.I.OpenMainPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateBaseEnd : State<BaseMainFlow>
{
    public StateBaseEnd(BaseMainFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        // END's only action is loading the DiveMap scene through SceneSelecter.
        SceneSelecter.I.ChangeScene(SCENE.DiveMap);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}

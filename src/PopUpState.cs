/*
 * Shows one interaction popup at a time above the base. Each State value except None has a state
 * class whose Enter calls PopUp and whose Exit calls Hide. BaseObjTrigger switches these states as
 * the player enters and leaves trigger areas, and it stores the trigger's object in m_NowObj.
 * PopUp activates the popup object whose array index equals the state's enum value, turns on the
 * icon-follow flag in BaseMainFlow's UI and plays the open tween. Hide resets m_NowState, turns
 * the follow flag off and plays the close tween.
 */
using UnityEngine;
using DG.Tweening;

public class PopUpState : StateObjectBase<PopUpState, PopUpState.State>
{
    /// <summary>
    /// Member order matters: PopUp uses each value's integer as an index into m_PopUpObjs, and
    /// Start adds the state objects in this same order.
    /// </summary>
    public enum State
    {
        None,
        PopDive,
        PopHire,
        PopShopping,
        PopSkillMaster,
        PopMoveBase,
        PopSetBackPack,
        PopMemoryMachine,
        PopCraftMan,
        Crystal,
        UnlockItem,
        UnlockSkill,
        EndlessDive,
        AddStorage,
        Ranking,
        RewardTV,
        Simulator,
        PresentBox,
    }
    public static PopUpState I { get; private set; }
    /// <summary>
    /// Set by PopUp to the popup being shown and reset to None by Hide; it is kept apart from the
    /// state machine's own current state.
    /// </summary>
    public State m_NowState;
    /// <summary>
    /// BaseObjTrigger writes this on player entry and compares it on exit; nothing here clears it,
    /// so it still holds the last entered trigger after that popup closes.
    /// </summary>
    public GameObject m_NowObj;
    [SerializeField, Header("アイコン群の親")] private Transform m_PopIconParent;
    /// <summary>
    /// Indexed by (int)State, so slot 0 pairs with None and slot 1 with PopDive; with the default 7
    /// slots, values from PopMemoryMachine (7) upward match no slot, so the serialized length
    /// decides which states get an object.
    /// </summary>
    [SerializeField, Header("ポップアップするObj")] private GameObject[] m_PopUpObjs = new GameObject[7];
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
        // Same order as the State enum; keep the two in step when adding a popup.
        stateList.Add(new StatePopNone(this));
        stateList.Add(new StatePopDive(this));
        stateList.Add(new StatePopHire(this));
        stateList.Add(new StatePopShop(this));
        stateList.Add(new StatePopSkillMaster(this));
        stateList.Add(new StatePopMoveBase(this));
        stateList.Add(new StatePopSetBackpack(this));
        stateList.Add(new StatePopMemoryMachine(this));
        stateList.Add(new StatePopCraftman(this));
        stateList.Add(new StatePopCrystal(this));
        stateList.Add(new StatePopUnlockItem(this));
        stateList.Add(new StatePopUnlockSkill(this));
        stateList.Add(new StatePopEndlessDive(this));
        stateList.Add(new StatePopAddStorage(this));
        stateList.Add(new StatePopRanking(this));
        stateList.Add(new StatePopRewardTv(this));
        stateList.Add(new StatePopSimulator(this));
        stateList.Add(new StatePopPresentBox(this));
        stateMachine = new StateMachine<PopUpState>();
        ChangeState(State.None);
    }
    public void PopUp(State _state)
    {
        // Stops any tween still running on the icon parent before the open tween starts.
        m_PopIconParent.DOKill();
        m_NowState = _state;
        BaseMainFlow.I.BaseUi.m_PopUpIconFollow.m_Follow = true;
        // Example: PopShopping is 3, so the loop activates m_PopUpObjs[3] and deactivates every
        // other non-null slot; a value past the last index leaves every slot deactivated, and null
        // slots are skipped.
        int indexState = (int)_state;
        for (int i = 0; i < m_PopUpObjs.Length; i++)
        {
            if (!m_PopUpObjs[i])
            {
                continue;
            }
            if (indexState == i)
            {
                m_PopUpObjs[i].SetActive(true);
            }
            else
            {
                m_PopUpObjs[i].SetActive(false);
            }
        }
        UITweener.OpenUiUnscaledTime(m_PopIconParent);
    }
    public void Hide(State _state)
    {
        m_NowState = State.None;
        BaseMainFlow.I.BaseUi.m_PopUpIconFollow.m_Follow = false;
        UITweener.CloseUiUnscaledTime(m_PopIconParent);
    }
}
/// <summary>
/// None's hooks are empty, so entering None shows nothing; the previous popup is hidden by that
/// popup state's own Exit.
/// </summary>
public class StatePopNone : State<PopUpState>
{
    public StatePopNone(PopUpState owner) : base(owner)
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
/// Every popup state below has this shape: Enter calls PopUp and Exit calls Hide, each with the
/// state's own value; only that value differs between the classes.
/// </summary>
public class StatePopDive : State<PopUpState>
{
    public StatePopDive(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.PopDive);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.PopDive);
    }
}
public class StatePopHire : State<PopUpState>
{
    public StatePopHire(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.PopHire);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.PopHire);
    }
}
public class StatePopShop : State<PopUpState>
{
    public StatePopShop(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.PopShopping);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.PopShopping);
    }
}
public class StatePopSkillMaster : State<PopUpState>
{
    public StatePopSkillMaster(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.PopSkillMaster);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.PopSkillMaster);
    }
}
public class StatePopMoveBase : State<PopUpState>
{
    public StatePopMoveBase(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.PopMoveBase);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.PopMoveBase);
    }
}
public class StatePopSetBackpack : State<PopUpState>
{
    public StatePopSetBackpack(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.PopSetBackPack);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.PopSetBackPack);
    }
}
public class StatePopMemoryMachine : State<PopUpState>
{
    public StatePopMemoryMachine(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.PopMemoryMachine);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.PopMemoryMachine);
    }
}
public class StatePopCraftman : State<PopUpState>
{
    public StatePopCraftman(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.PopCraftMan);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.PopCraftMan);
    }
}
public class StatePopCrystal : State<PopUpState>
{
    public StatePopCrystal(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.Crystal);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.Crystal);
    }
}
public class StatePopUnlockItem : State<PopUpState>
{
    public StatePopUnlockItem(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.UnlockItem);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.UnlockItem);
    }
}
public class StatePopUnlockSkill : State<PopUpState>
{
    public StatePopUnlockSkill(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.UnlockSkill);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.UnlockSkill);
    }
}
public class StatePopEndlessDive : State<PopUpState>
{
    public StatePopEndlessDive(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.EndlessDive);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.EndlessDive);
    }
}
public class StatePopAddStorage : State<PopUpState>
{
    public StatePopAddStorage(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.AddStorage);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.AddStorage);
    }
}
public class StatePopRanking : State<PopUpState>
{
    public StatePopRanking(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.Ranking);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.Ranking);
    }
}
public class StatePopRewardTv : State<PopUpState>
{
    public StatePopRewardTv(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.RewardTV);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.RewardTV);
    }
}
public class StatePopSimulator : State<PopUpState>
{
    public StatePopSimulator(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.Simulator);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.Simulator);
    }
}
/// <summary>
/// PresentBox is the last enum member and the last list entry (index 17), so it shows an object
/// only if m_PopUpObjs has at least 18 slots.
/// </summary>
public class StatePopPresentBox : State<PopUpState>
{
    public StatePopPresentBox(PopUpState owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.PopUp(PopUpState.State.PresentBox);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.Hide(PopUpState.State.PresentBox);
    }
}

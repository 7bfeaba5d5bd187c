/*
 * Idle skill-shop state; its enter, update and exit steps all do nothing.
 */
using UnityEngine;

public class StateSkillMasterWait : State<UiSkillMasterFlow>
{
    public StateSkillMasterWait(UiSkillMasterFlow owner) : base(owner)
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

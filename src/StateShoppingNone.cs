/*
 * Idle shop state; its enter, update and exit steps all do nothing.
 */
using UnityEngine;

public class StateShoppingNone : State<UiShoppingFlow>
{
    public StateShoppingNone(UiShoppingFlow owner) : base(owner)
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

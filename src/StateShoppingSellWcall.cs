/*
 * Shop state whose enter, update and exit steps all do nothing, leaving every effect to the owning
 * flow.
 */
using UnityEngine;

public class StateShoppingSellWcall : State<UiShoppingFlow>
{
    public StateShoppingSellWcall(UiShoppingFlow owner) : base(owner)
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

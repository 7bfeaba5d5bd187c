/*
 * Opens the panel offering to refresh the shop's goods when entered, and closes it when left,
 * through UITweener's open and close calls.
 */
using UnityEngine;

public class StateShoppingWcallUpdateItems : State<UiShoppingFlow>
{
    public StateShoppingWcallUpdateItems(UiShoppingFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        UITweener.OpenUiUnscaledTime( Owner.m_WcallUpdateItemsPanel , 0 );
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        UITweener.CloseUiUnscaledTime( Owner.m_WcallUpdateItemsPanel , 0 );
    }
}

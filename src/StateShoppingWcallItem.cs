/*
 * Shows the purchase confirmation window through UITweener's open call and enables a back filter
 * reset to fully transparent while it is open. Leaving closes the window and disables the filter.
 */
using UnityEngine;
using DG.Tweening;

public class StateShoppingWcallItem : State<UiShoppingFlow>
{
    public StateShoppingWcallItem( UiShoppingFlow owner ) : base( owner )
    {
    }
    public override void Enter()
    {
        UITweener.OpenUiUnscaledTime( Owner.m_WcallBuyItem.transform , 0 );
        Owner.m_WcallBackFilter.color = new Vector4( 0 , 0 , 0 , 0 );
        Owner.m_WcallBackFilter.enabled = true; 
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        UITweener.CloseUiUnscaledTime( Owner.m_WcallBuyItem.transform , 0 );
        Owner.m_WcallBackFilter.enabled = false;
    }
}

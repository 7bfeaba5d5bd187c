/*
 * Main shop screen. Entering recolours prices by affordability, enables cancel and opens the main
 * panel, and leaving disables cancel and closes it. Both first kill any running panel tween, so an
 * unfinished open or close does not run against the new one.
 */
using UnityEngine;
using DG.Tweening;

public class StateShoppingWait : State<UiShoppingFlow>
{
    public StateShoppingWait(UiShoppingFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
        Owner.CheckCanBuyItem();
        Owner.m_CanselButton.enabled = true;

        Owner.m_MainPanelTrans.DOKill( false );
        UITweener.OpenUiUnscaledTime( Owner.m_MainPanelTrans , 0 );
    }

    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.m_CanselButton.enabled = false;

        Owner.m_MainPanelTrans.DOKill( false );
        UITweener.CloseUiUnscaledTime( Owner.m_MainPanelTrans , 0 );
    }
}

/*
 * Shows the sell list. Entering rebuilds the item icons, enables the cancel button and scales the
 * panel up over 0.3 s on unscaled time, then turns scrolling on and resets the list to its top.
 * Exiting scales the panel to zero, and only after that disables scrolling and hides it.
 */
using UnityEngine;
using DG.Tweening;

public class StateShoppingSellSelect : State<UiShoppingFlow>
{
    public StateShoppingSellSelect( UiShoppingFlow owner ) : base( owner )
    {
    }
    public override void Enter()
    {
        Owner.m_CanselButton.enabled = true;
        Owner.SetSellItemUI();
        Owner.m_SellMainPanel.gameObject.SetActive( true );
        // A scale-out still running from the last Exit is stopped, so its completion does not
        // hide the reopened list.
        Owner.m_SellMainPanel.DOKill( false );
        Owner.m_SellMainPanel.DOScale( 1 , 0.3f ).SetUpdate( true ).OnComplete( () =>
        {
            Owner.SetTopScrollContents( true ) ;
        }); 
    }

    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.m_CanselButton.enabled = false;
        Owner.m_SellMainPanel.DOScale( 0 , 0.3f ).SetUpdate( true ).OnComplete( () =>
        {
            Owner.SetTopScrollContents( false ) ;
            Owner.m_SellMainPanel.gameObject.SetActive( false );
        }); 
    }
}

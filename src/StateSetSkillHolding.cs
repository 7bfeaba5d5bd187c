/*
 * Drags a skill icon image with the pointer while the left mouse button stays down, over a
 * darkened filter, and hands control back through ReleaseHolding once the button is up. Enter
 * stops list scrolling, fades the filter in from fully transparent and places the image before
 * making it visible; Exit restores scrolling and hides the filter and image.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StateSetSkillHolding : State<UiSetSkill>
{
    public StateSetSkillHolding( UiSetSkill owner ) : base( owner )
    {
    }
    public override void Enter()
    {
        Owner.m_ScrolRect.enabled                   = false ;
        Owner.m_HoldFilter.color                    = new Vector4( 0, 0, 0, 0 );
        Owner.m_HoldFilter.enabled                  = true ;
        // SetUpdate(true) runs the fade on unscaled time, so it still plays while Time.timeScale
        // is zero.
        Owner.m_HoldFilter.DOFade( 0.8f , 0.3f ).SetUpdate( true );
        Owner.ChangeIconSprite();
        UpdateHoldingImage();
        Owner.m_HoldingSkillImage.alpha             = 1 ;
    }

    public override void Execute()
    {
        if( Input.GetMouseButton( 0 ) )
        {
            UpdateHoldingImage();
        }
        else
        {
            Owner.ReleaseHolding();
        }
    }
    private void UpdateHoldingImage()
    {
        // Input.mousePosition is in screen pixels; ConvertToUiPos maps it into the space that
        // anchoredPosition uses.
        var MousePos                                = Input.mousePosition ; 
        var UIpos                                   = Owner.ConvertToUiPos( MousePos );
        Owner.m_HoldingImageRect.anchoredPosition   = UIpos;
    }
    public override void Exit()
    {
        Owner.m_ScrolRect.enabled                   = true;
        Owner.m_HoldFilter.DOFade( 0 , 0.3f ).SetUpdate( true );
        Owner.m_HoldFilter.enabled                  = false ;
        Owner.m_HoldingSkillImage.alpha             = 0 ;
    }
}

/*
 * Shows the learn-skill confirmation window through UITweener's open call and enables a back
 * filter set to fully transparent. Leaving closes the window and disables the filter.
 */
using UnityEngine;

public class StateWcallSkill : State<UiSkillMasterFlow>
{
    public StateWcallSkill( UiSkillMasterFlow owner ) : base( owner )
    {
    }
    public override void Enter()
    {
        UITweener.OpenUiUnscaledTime( Owner.m_WcallLearnSkill.transform , 0 );
        Owner.m_WcallBackFilter.color = new Vector4( 0 , 0 , 0 , 0 );
        Owner.m_WcallBackFilter.enabled = true;
    }

    public override void Execute()
    {
    }
    public override void Exit()
    {
        UITweener.CloseUiUnscaledTime( Owner.m_WcallLearnSkill.transform , 0 );
        Owner.m_WcallBackFilter.enabled = false;
    }
}

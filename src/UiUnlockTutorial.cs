/*
 * Closes whichever unlock tutorial is showing: the item one while the base flow is in UnlockItem,
 * otherwise the skill one.
 */
using UnityEngine;

public class UiUnlockTutorial : MonoBehaviour
{
    public void CloseUnlockTuto()
    {
        if( BaseMainFlow.I.IsCurrentState( BaseMainFlow.State.UnlockItem ) )
        {
            BaseMainFlow.I.BaseUi.m_ItemUnlockUi.CloseTuto();
        }
        else
        {
            BaseMainFlow.I.BaseUi.m_SkillUnlockUi.CloseTuto();
        }
    }
}

/*
 * Drives PopUpState from 2D trigger areas: when a collider tagged Player enters, it switches to
 * m_TriggerState and records this object in m_NowObj; on exit it returns to None only if m_NowObj
 * is still this object, so leaving one overlapping trigger doesn't close another's popup.
 */
using UnityEngine;

public class BaseObjTrigger : MonoBehaviour
{
    public PopUpState.State m_TriggerState;
    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.tag == "Player")
        {
            PopUpState.I.ChangeState(m_TriggerState);
            PopUpState.I.m_NowObj = this.gameObject;
        }
    }
    private void OnTriggerExit2D(Collider2D _coll)
    {
        if (_coll.tag == "Player")
        {
            if (PopUpState.I.m_NowObj == null)
            {
                return;
            }
            if (PopUpState.I.m_NowObj != this.gameObject)
            {
                return;
            }
            PopUpState.I.ChangeState(PopUpState.State.None);
        }
    }
}

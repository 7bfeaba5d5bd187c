/*
 * Depth gauge: on use it measures how far the goal lies from the current depth and waits longer
 * the farther it is. It then shows that distance in a dialog, or a darkness notice during a boss
 * battle, and destroys itself.
 */
using UnityEngine;

public class ItemActCheckDeep : ItemActBase
{
    private float m_Deep;

    public override void SetParam(float _value,int _timer)
    {
        SoundMgr.I.PlaySe(SeType.ThrowDownItem);

        // Stores current depth minus goal depth.
        m_Deep = - (DiveManager.I.GetGoalDeepInStage() - DiveManager.I.GetNowDeepInStage());

        // For example, a distance of 100 gives 3 + 100/50 = 5 seconds before the message.
        float _waitTimer = 3.0f + m_Deep / 50;

        Invoke("VisibleDeep", _waitTimer);
        base.SetParam(_value, _timer);
    }

    public void VisibleDeep()
    {
        //小数点第２位を切り捨て
        m_Deep *= 10;
        // Keeps one decimal by truncation: 12.37 becomes 123.7, floors to 123, then divides back
        // to 12.3.
        m_Deep = Mathf.Floor(m_Deep);
        m_Deep = m_Deep / 10;

        string _message;
        if (!DiveManager.I.IsBossBattle)
        {
            if (GameArchive.I.RegionIsJapan())
            {
                _message = "あと" + m_Deep + "ｍくらいか・・・";
            }
            else
            {
                _message = "About " + m_Deep + "m ....";
            }
        }
        else
        {
            if (GameArchive.I.RegionIsJapan())
            {
                _message = "底は闇に包まれ距離を把握できない！";
            }
            else
            {
                _message = "The bottom is wrapped in darkness\nand can not measure the distance!";
            }
        }
        CommonDialog.I.AddText(_message,3);

        Destroy(gameObject);
    }

    public override void TimeOut()
    {
        Destroy(gameObject);
        base.TimeOut();
    }
}

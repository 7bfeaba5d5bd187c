/*
 * Shows queued pop-up messages one at a time on a panel. AddText appends a DialogData entry and
 * starts ViewLod only when the queue was empty. ViewLod shows the head entry, waits, closes the
 * panel, removes the entry and calls itself while entries remain. m_Logs is the only shared state,
 * and its head stays the on-screen message until its close tween completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public struct DialogData
{
    public string m_Log;
    public float m_Time;

    public DialogData(string _log, float _time)
    {
        m_Log = _log;
        m_Time = _time;
    }
}
/// =================================================================================================
/// <summary>
/// ウィンドウ
/// </summary>
/// =================================================================================================
public class CommonDialog : MonoBehaviour
{

    public static CommonDialog I { get; private set; }

    [SerializeField] private Text m_dialogText;
    [SerializeField] private Transform m_PanelTransf;

    private List<DialogData> m_Logs = new List<DialogData>();

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }


    /// <summary>
    /// 文字をポップアップさせる　listに複数入れていく
    /// </summary>
    public void AddText(string _text, float _visibleTime = 3.0f)
    {
        // Text equal to any queued entry, including the one on screen, is dropped.
        for (int i = 0; i < m_Logs.Count; i++)
        {
            if (m_Logs[i].m_Log == _text)
            {
                return;
            }
        }

        // A non-empty queue means a ViewLod chain is already running and will reach this entry.
        if (m_Logs.Count > 0)
        {
            m_Logs.Add(new DialogData(_text, _visibleTime));
            return;
        }

        m_Logs.Add(new DialogData(_text, _visibleTime));

        ViewLod();
    }

    /// <summary>
    /// ログ順に表示
    /// </summary>
    private void ViewLod()
    {
        m_dialogText.text = m_Logs[0].m_Log;

        m_PanelTransf.localScale = new Vector3(1f, 0f, 1f);
        m_PanelTransf.DOScaleY(1.0f, 0.5f).SetUpdate(true);
        // The delay starts with the 0.5s open tween and ignores time scale. For example,
        // AddText("A") then AddText("B", 2f): A is removed at 3.5s, then B opens and is removed at
        // 6.0s.
        DOVirtual.DelayedCall(m_Logs[0].m_Time, () =>
        {
            m_PanelTransf.DOScaleY(0f, 0.5f).SetUpdate(true).OnComplete(() =>
            {
                m_Logs.RemoveAt(0);

                if (m_Logs.Count > 0)
                {
                    ViewLod();
                }
            });
        }, true);

    }
}

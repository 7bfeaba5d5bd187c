/*
 * Animation-event target: RcvEndAnim fires the Inspector-assigned UnityEvent, so an animation
 * clip's end can trigger any callbacks wired to it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

// アニメーション終了を受け取るクラス
public class AnimEndReciever : MonoBehaviour
{
    /// アニメーションシーケンスに組み込んでもらうイベント
    [SerializeField] private UnityEvent m_Event;

    /// アニメーションイベントはコレ
    public void RcvEndAnim()
    {
        m_Event.Invoke();
    }


}

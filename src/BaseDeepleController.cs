/*
 * Each frame, reads the left mouse button as a touch and remembers where it began. While the drag
 * from that point is at least 25 pixels, the base flow is in Wait and a diver is selected, it
 * moves the selected diver along the drag direction at a fixed speed in its Walk animation. Any
 * failed condition sends the walking diver back to Idle.
 */
using UnityEngine;

/// <summary>
/// 拠点で選択中のディープルを、タッチしてドラッグした方向へ歩かせる
/// </summary>
public class BaseDeepleController : MonoBehaviour
{
    // 選択中のディープルが拠点にいない (動かせない)
    public bool m_IsLostDeeple = false;

    // 歩く速さ (1秒あたり)
    [SerializeField] private float m_Speed = 3.0f;
    // これ以上ドラッグしたら歩く (ピクセル)
    private const float MOVE_THRESHOLD = 25.0f;

    private bool m_IsTouch = false;         // 前のフレームで触れていたか
    private bool m_IsHold = false;          // 今のタッチで歩かせるか。Release で離す
    private Vector2 m_TouchStartPos;
    private BaseDeeple m_WalkingDeeple = null;

    void Update()
    {
        bool touch = Input.GetMouseButton(0);
        // 触れた瞬間
        if (touch && !m_IsTouch)
        {
            m_IsHold = true;
            m_TouchStartPos = Input.mousePosition;
        }
        m_IsTouch = touch;

        int no = BaseMainFlow.I.SelectedDeepleButtonNo;
        Vector2 move = (Vector2)Input.mousePosition - m_TouchStartPos;
        // Example: a drag of (15, 20) has length 25, which meets the threshold and walks; (15, 19)
        // is about 24.2 and stays still.
        if (!touch || !m_IsHold || m_IsLostDeeple || no < 0
            || !BaseMainFlow.I.IsCurrentState(BaseMainFlow.State.Wait) || move.magnitude < MOVE_THRESHOLD)
        {
            StopWalk();
            return;
        }

        BaseDeeple deeple = BaseMainFlow.I.BaseUi.BaseDeeples[no];
        // If the selection changes mid-drag, the old diver goes Idle before the new one starts
        // walking.
        if (m_WalkingDeeple != deeple)
        {
            StopWalk();
            m_WalkingDeeple = deeple;
            deeple.PlayAnim(BaseDeeple.State.Walk);
        }
        // normalized keeps the speed independent of the drag length; only the direction counts.
        deeple.transform.position += (Vector3)(move.normalized * m_Speed * Time.deltaTime);
    }

    /// <summary>
    /// 今のタッチを離す (指を離して触れ直すまで歩かない)
    /// </summary>
    public void Release()
    {
        m_IsHold = false;
        StopWalk();
    }

    private void StopWalk()
    {
        if (m_WalkingDeeple == null) return;
        m_WalkingDeeple.PlayAnim(BaseDeeple.State.Idle);
        m_WalkingDeeple = null;
    }
}

/*
 * Tracks one left-button press. It records the start position on the first held frame, then
 * recomputes the offset and calls OnMove on every held frame. On the first frame the button is up,
 * it records the release position and calls OnTouchOff once. Subclasses override the two hooks.
 */
using UnityEngine;

/// <summary>
/// タッチ（マウス左ボタン）の開始・移動・離したを受け取る基底クラス
/// </summary>
public class SelnobexTouchControllerBase : MonoBehaviour
{
    protected Vector2 m_TouchStartPos;      // 触れた位置
    protected Vector2 m_TouchReleasePos;    // 離した位置
    protected float m_MoveX;                // 触れた位置からの移動量
    protected float m_MoveY;

    private bool m_IsTouch;

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // 触れた瞬間
            if (!m_IsTouch)
            {
                m_IsTouch = true;
                m_TouchStartPos = Input.mousePosition;
            }

            // 触れている間
            m_MoveX = Input.mousePosition.x - m_TouchStartPos.x;
            m_MoveY = Input.mousePosition.y - m_TouchStartPos.y;
            OnMove();
        }
        else if (m_IsTouch)
        {
            // 離した
            m_IsTouch = false;
            m_TouchReleasePos = Input.mousePosition;
            OnTouchOff();
        }
    }

    public virtual void OnTouchOff()
    {
    }

    public virtual void OnMove()
    {
    }
}

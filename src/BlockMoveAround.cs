/*
 * Drives each target Transform around a square loop: every frame it steps the target along its
 * current side and, once the local position passes the U-turn distance, moves it on to the next
 * side.
 */
using UnityEngine;

public class BlockMoveAround : MonoBehaviour
{
    // 動かすオブジェクト。配列にしてある。
    [SerializeField]
    private Transform[] m_TargetTrans;

    private enum MoveSide
    {
        Up,
        Right,
        Down,
        Left,
    };

    // 動かすオブジェクトの移動方向
    [SerializeField]
    private MoveSide[] m_TargetMoveSide;

    // 動かす速度
    [SerializeField]
    private float m_Speed = 1.0f;

    // 初期位置からどの距離Uターンをするか
    [SerializeField]
    private float m_UturnDistance = 5.0f;

    // Update is called once per frame
    void Update()
    {
        // m_TargetMoveSide is indexed with the same i, so it needs at least as many entries as
        // m_TargetTrans.
        for (int i = 0; i < m_TargetTrans.Length; ++i)
        {
            // With distance 5 and a start at the origin in Up, the corners come at about (5,-5),
            // (-5,-5), (-5,5) and (5,5), then the loop repeats.
            switch (m_TargetMoveSide[i])
            {
                case MoveSide.Up:
                    // Up steps along +x, not +y; the check runs after the step, so a target
                    // overshoots the limit by up to one step of speed times world speed.
                    m_TargetTrans[i].Translate(m_Speed * SelnobexTime.GetWorldSpeed(), 0, 0);
                    if (m_TargetTrans[i].localPosition.x > m_UturnDistance)
                    {
						m_TargetMoveSide[i] = MoveSide.Right;
                    }
			        break;

                case MoveSide.Right:
                    m_TargetTrans[i].Translate(0, -m_Speed * SelnobexTime.GetWorldSpeed(), 0);
                    if (m_TargetTrans[i].localPosition.y < -m_UturnDistance)
                    {
						m_TargetMoveSide[i] = MoveSide.Down;
                    }
                    break;

                case MoveSide.Down:
                    m_TargetTrans[i].Translate(-m_Speed * SelnobexTime.GetWorldSpeed(), 0, 0);
                    if (m_TargetTrans[i].localPosition.x < -m_UturnDistance)
                    {
						m_TargetMoveSide[i] = MoveSide.Left;
                    }
                    break;

                case MoveSide.Left:
                    m_TargetTrans[i].Translate(0, m_Speed * SelnobexTime.GetWorldSpeed(), 0);
                    if ( m_TargetTrans[i].localPosition.y > m_UturnDistance)
                    {
						m_TargetMoveSide[i] = MoveSide.Up;
                    }
                    break;
            }
        }
    }
}

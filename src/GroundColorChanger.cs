/*
 * Tints a piece of ground to a given colour and can reveal its coin group. When flipping is
 * enabled, the coin reveal has a 50% chance to mirror the whole object first.
 */
using UnityEngine;

/// <summary>
/// 壁と色を同じに出来るクラス
/// </summary>
public class GroundColorChanger : MonoBehaviour
{
    [SerializeField]
    [Header("色変え対象のSprite")]
    private SpriteRenderer[] m_Sprites;

    [SerializeField]
    private GameObject m_CoinGroup;

    // コインを出す時にランダムで反転させるか
    [SerializeField]
    private bool m_CanFlip;


    public void SetColor(Color _color)
    {
        if (m_Sprites.Length <= 0)
        {
            return;
        }

        // Every listed sprite gets the same colour.
        for (int i = 0; i < m_Sprites.Length; i++)
        {
            m_Sprites[i].color = _color;
        }
    }

    // コインを持っている場合
    public void HaveCoin()
    {
        // Does nothing if no coin group is assigned.
        if (m_CoinGroup)
        {
            // ランダムで反転させる
            if (m_CanFlip && (Random.Range(0, 2) == 0))
            {
                Vector3 scale = transform.localScale;
                scale *= -1.0f;
                transform.localScale = scale;
            }

            m_CoinGroup.SetActive(true);
        }
    }
}

/*
 * Applies a deeple's looks to either UI Images or SpriteRenderers, loading one sprite per looks
 * element, and tints the backpack part with a ground color from GameArchive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// ドループの画像立ち絵呼び出し差し込み
public class DeepleSpriteSetter : MonoBehaviour
{
    [SerializeField] private Image[] m_Image;
    [SerializeField] private Image m_BackPackImage;
    [SerializeField] private SpriteRenderer[] m_SpriteR;
    [SerializeField] private SpriteRenderer m_BackPackSpriteR;

    // ずらっと画像を差し込む
    public void SetSprite( int[] _looksArray, int _backpackColorNo )
    {
        if (m_Image == null && m_SpriteR == null ) return;

        /// ゆーあいかす
        if (m_Image.Length > 0)
        {
            /// 見た目アセットを登場させる
            for (int i = 0; i < Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length; i++)
            {
                // Element i of DEEPLE_LOOKS_ELEMENT uses look number _looksArray[i], so the array
                // and m_Image need an entry for every enum value; UI images win, and the
                // SpriteRenderer branch runs only when m_Image is empty.
                m_Image[i].sprite = LoadResource.LoadAt<Sprite>(ResourcePath.GetDeepleLooksSpritePath((DEEPLE_LOOKS_ELEMENT)i, _looksArray[i]));
            }
        }
        /// すぷら
        else if ( m_SpriteR.Length > 0)
        {
            /// 見た目アセットを登場させる
            for (int i = 0; i < Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length; i++)
            {
                m_SpriteR[i].sprite = LoadResource.LoadAt<Sprite>(ResourcePath.GetDeepleLooksSpritePath((DEEPLE_LOOKS_ELEMENT)i, _looksArray[i]));
            }
        }

        /// かばん子
        if (_backpackColorNo < 1 || _backpackColorNo >= GameArchive.I.m_GroundColors.Length )
        {
            // Numbers below 1 or past the end of m_GroundColors fall back to index 7, so both 0
            // and Length become 7.
            _backpackColorNo = 7;
        }
        /// 取り出す
        if (m_BackPackImage != null)
        {
            m_BackPackImage.color = GameArchive.I.m_GroundColors[_backpackColorNo].m_Color;
        }
        if (m_BackPackSpriteR != null)
        {
            m_BackPackSpriteR.color = GameArchive.I.m_GroundColors[_backpackColorNo].m_Color;
        }

    }





}

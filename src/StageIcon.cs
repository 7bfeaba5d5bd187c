/*
 * Shows one stage on the dive map: SetStageIcon stores its level number and column index and sets
 * a sprite plus any event-specific look, OpenSecretSprite swaps in a revealed sprite, and a press
 * hands the icon to DiveMapUi.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageIcon : MonoBehaviour
{

    [SerializeField]
    private Image m_IconImage;

    public int m_LevelNo;

    public int m_ArrayXNo;



    public void SetStageIcon(DiveStageType _stageType, int _levelNo, int _arrayXNo, Sprite _stageTypeSprite)
    {
        m_LevelNo = _levelNo;

        m_ArrayXNo = _arrayXNo;

        if (m_IconImage)
        {
            m_IconImage.sprite = _stageTypeSprite;
        }

        // BigTreasureイベント専用の見た目
        if (_stageType == DiveStageType.BigTreasure)
        {
            this.gameObject.AddComponent<_2dxFX_PlasmaRainbow>();
        }
        // NightmareDiveイベント専用の見た目
        else if (_stageType == DiveStageType.NightmareDive)
        {
            // Half-way between red and black gives a dark red of (0.5, 0, 0); OpenSecretSprite
            // uses the same tint when _isDeath is true.
            m_IconImage.color = Color.Lerp(Color.red, Color.black, 0.5f);
        }
    }

    public void OpenSecretSprite(Sprite _stageTypeSprite, bool _isDeath = false)
    {
        if (m_IconImage)
        {
            m_IconImage.sprite = _stageTypeSprite;

            if (_isDeath)
            {
                m_IconImage.color = Color.Lerp(Color.red, Color.black, 0.5f);
            }
        }
    }

    // mapデータが秘密状態から通常表示に移った時に呼ばれる
    public void ActivateButton()
    {
        // Has no effect when the object carries no Button.
        Button button = GetComponent<Button>();

        if (button)
        {
            button.interactable = true;
        }
    }

    public void PushedThisButton()
    {
        // Passes the icon itself, carrying the level and column set in SetStageIcon.
        DiveMapUi.I.RcvSelectedStage(this);

    }


}

/*
 * Sets up a result card for meditation: a failure card with fixed text, or a success card showing
 * a talent's name. A success card is titled "overcome" when _delete is true and "awakening" when
 * false. The sprite is chosen by indexing m_SpriteSuccessAndFail with CARD_SPRITE values, and all
 * text is Japanese or English depending on the region.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TalentCard : MonoBehaviour
{
    #region Singleton

    #endregion Singleton

    #region Variables

    [SerializeField]
    private Image m_CardImage;

    [SerializeField]
    private Sprite[] m_SpriteSuccessAndFail;

    [SerializeField]
    private Text m_CardTitleText;

    [SerializeField]
    private Text m_CardDetailText;

    #endregion Variables

    #region Constructors

    #endregion Constructors

    #region Properties

    #endregion Properties

    #region Unity Functions

    #endregion Unity Functions

    #region Public Functions

    public void SetCardFailure()
    {
        // m_SpriteSuccessAndFail must have an entry at the index of each CARD_SPRITE value used
        // here.
        m_CardImage.sprite = m_SpriteSuccessAndFail[(int)CARD_SPRITE.FAILURE];

        if ( GameArchive.I.RegionCode == REGION.JAPANESE )
        {
            m_CardTitleText.text = "冥想失敗";
            m_CardDetailText.text = "冥想に集中出来ず、何の成果も得られなかった。";
        }
        else
        {
            m_CardTitleText.text = "MADITATION FAILED";
            m_CardDetailText.text = "He could not concentrate on meditation and he did not get the result.";
        }
    }

    public void SetCardSuccess( bool _delete, uint _talentId )
    {
        m_CardImage.sprite = m_SpriteSuccessAndFail[(int)CARD_SPRITE.SUCCESS];
        // The talent data supplies only the name shown under the title.
        Entity_TalentParam.Param param = MasterData.I.GetTalentParamFromId( _talentId );

        // _delete picks the title only; both branches show the same talent name in the detail
        // text.
        if ( _delete )
        {
            if ( GameArchive.I.RegionCode == REGION.JAPANESE )
            {
                m_CardTitleText.text = "克服";
                m_CardDetailText.text = param.NameJp;
            }
            else
            {
                m_CardTitleText.text = "OVERCOME";
                m_CardDetailText.text = param.NameEn;
            }
        }
        else
        {
            if ( GameArchive.I.RegionCode == REGION.JAPANESE )
            {
                m_CardTitleText.text = "覚醒";
                m_CardDetailText.text = param.NameJp;
            }
            else
            {
                m_CardTitleText.text = "AWAKENING";
                m_CardDetailText.text = param.NameEn;
            }
        }
    }

    #endregion Public Functions

    #region Private Functions

    #endregion Private Functions

    #region Other Definitions

    #endregion Other Definitions
}

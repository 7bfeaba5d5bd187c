/*
 * Fills a parameter-up card for a PARAMATER_UP_TYPE, using the enum's integer value as the index
 * into DeepleDefine tables. The image text always comes from the English name table, and the
 * detail comes from the Japanese or English table depending on region.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ParamUpCard : MonoBehaviour
{
    [SerializeField] 
    private Text m_ImageText;
    [SerializeField]
    private Text m_DetailText;

    public void SetParamCard(PARAMATER_UP_TYPE _type)
    {
        m_ImageText.text = DeepleDefine.PARAMATER_IMAGE_NAME_EN[(int)_type];
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            m_DetailText.text = DeepleDefine.PARAMATER_LEVEL_UP_TEXT_JP[(int)_type];
        }
        else
        {
            m_DetailText.text = DeepleDefine.PARAMATER_LEVEL_UP_TEXT_EN[(int)_type];
        }

    }
}

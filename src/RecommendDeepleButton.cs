/*
 * Fills a button from a DeepleParamater: its name, one looks sprite per looks element loaded by
 * resource path, an optional backpack tint from GameArchive's ground colors, and talent names in
 * the region's language.
 */
using UnityEngine;
using UnityEngine.UI;
using DeepleData;

public class RecommendDeepleButton : MonoBehaviour
{
    [SerializeField] private Text m_NameText = default;
    [SerializeField] private Image m_BackPackImage = default;
    [SerializeField] private Image[] m_looksImages = new Image[4];
    [SerializeField] private Text[] m_Talent = new Text[5];
    public void SetRecommmendDeepleInfo(DeepleParamater _param)
    {
        // なまえ
        m_NameText.text = _param.m_Name;
        // 見た目
        for (int i = 0; i < System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length; i++)
        {
            // Here i is the enum value, the image slot and the m_LooksArray index at once, so the
            // enum must run 0 to count−1 and both arrays need at least that many entries.
            m_looksImages[i].sprite = LoadResource.LoadAt<Sprite>(ResourcePath.GetDeepleLooksSpritePath((DEEPLE_LOOKS_ELEMENT)i,_param.m_LooksArray[i]));
        }
        // バックパック
        if(m_BackPackImage)
        {
            m_BackPackImage.color = GameArchive.I.m_GroundColors[_param.m_BackPackColor].m_Color;
        }
        // 才能
        for (int i = 0; i < m_Talent.Length; i++)
        {
            // Slots past the talent count are hidden; for example, 2 talents with 5 slots shows
            // slots 0–1 and hides 2–4.
            if(i >= _param.m_TalentList.Count)
            {
                m_Talent[i].gameObject.SetActive(false);
                continue;
            }
            Entity_TalentParam.Param talentParam = MasterData.I.GetTalentParamFromId(_param.m_TalentList[i]);
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                m_Talent[i].text = talentParam.NameJp;
            }
            else
            {
                m_Talent[i].text = talentParam.NameEn;
            }
            m_Talent[i].gameObject.SetActive(true);
        }

    }
}

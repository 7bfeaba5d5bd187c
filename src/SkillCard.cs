/*
 * Shows one skill card. SetSkillInfo fills the icon, name, detail and cooldown text from master
 * data, picking Japanese or English text by region. The other methods flip the card face up and
 * toggle its Button's interactable flag.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

/// =================================================================================================
/// <summary>
/// 獲得時に表示するスキルカード
/// </summary>
/// =================================================================================================
public class SkillCard : MonoBehaviour
{
    //---------------------
    // Inspector References
    //---------------------
    [SerializeField]
    private GameObject m_OpenObj;
    [SerializeField]
    private GameObject m_CloseObj;

    [SerializeField]
    private Image m_SkillIconImage;
    [SerializeField]
    private Text m_SkillNameText;
    [SerializeField]
    private Text m_SkillDetailText;
    [SerializeField]
    private Text m_SkillCtText;

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    public void SetSkillInfo(int _skillId)
    {
        // Full opacity is restored first, so it applies even on the early exits below.
        if (m_CanvasGroup)
        {
            m_CanvasGroup.alpha = 1f;
        }
        if (_skillId == 0)
        {
            // Id 0 hides the card; nothing in this class shows it again.
            gameObject.SetActive(false);
            return; 
        }

        var _skillParam = MasterData.I.GetSkillParamFromId(_skillId);
        // An unknown id leaves the previous contents in place.
        if (_skillParam == null) { return; }

        m_SkillIconImage.sprite = SkillDefine.GetSkillSprite(_skillId);

        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            m_SkillNameText.text = _skillParam.NameJp;
            m_SkillDetailText.text = _skillParam.DetailJp;
        }
        else
        {
            m_SkillNameText.text = _skillParam.NameEn;
            m_SkillDetailText.text = _skillParam.DetailEn;
        }

        if (_skillParam.SkillType == (int)SKILL_TYPE.Passive)//パッシブスキルの時
        {
            m_SkillCtText.text = "PASSIVE";
        }
        else
        {
            // For example, CoolTime1 of 5 gives "CT : 5".
            m_SkillCtText.text = "CT : " + _skillParam.CoolTime1;
        }
    }

    /// <summary>
    /// カードの表側を表示する
    /// </summary>
    public void VisibleOpenSide()
    {
        m_CloseObj.SetActive(false);
        m_OpenObj.SetActive(true);
    }
    /// <summary>
    /// スキルカードのボタンを2度押しできないように
    /// </summary>
    public void OffButton()
    {
        // Needs a Button on the same GameObject as this component; OnButton undoes this.
        GetComponent<Button>().interactable = false;
    }
    /// <summary>
    /// このカードを選択し終わったので押せるように
    /// </summary>
    public void OnButton()
    {
        GetComponent<Button>().interactable = true;
    }
}

/*
 * Shows the diving player's current HP, maximum HP, armor durability and an HP fill bar, all read
 * from DiveManager each time UpdateHp is called. The main panel can be shown or hidden separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHp : MonoBehaviour
{
    [SerializeField]
    private Image m_HpBarImage;

    [SerializeField]
    private Text m_NowHpText;

    [SerializeField]
    private Text m_MaxHpText;

    [SerializeField]
    private Text m_ArmorText;

    [SerializeField]
    private GameObject m_MainPanel;

    public void UpdateHp()
    {
        int nowHp = DiveManager.I.m_NowParam.Hp;
        int maxHp = DiveManager.I.m_PassiveSkilledParam.Hp;
        m_ArmorText.text = DiveManager.I.DivingPlayerParam.m_ArmorData.m_Durability.ToString();
        m_NowHpText.text = nowHp.ToString();
        m_MaxHpText.text = maxHp.ToString();

        //HPバーの割合
        float value;
        // The bar fills by the current-to-maximum ratio, e.g. 30 of 120 HP gives a fill of 0.25.
        value = (float)nowHp / maxHp;
        m_HpBarImage.fillAmount = value;

        return;
    }

    public void VisibleMainPanel(bool _act)
    {
        m_MainPanel.SetActive(_act);
    }
}

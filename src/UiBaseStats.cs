/*
 * Copies the player's saved totals from LocalDataMgr game data into five text labels, one setter
 * per label, with SetAllStats calling all five; SetTempMemory instead shows three memory counts
 * from an array the caller supplies.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBaseStats : MonoBehaviour
{
    [SerializeField]
    private Text m_DepText;

    [SerializeField]
    private Text m_CrystalText;

    [SerializeField]
    private Text m_MemoryTalentText;

    [SerializeField]
    private Text m_MemorySkillText;

    [SerializeField]
    private Text m_MemoryItemText;


    public void SetDepText()
    {
        m_DepText.text = LocalDataMgr.I.m_GameData.Dep.ToString();
    }

    public void SetCrystalText()
    {
        // Only the crystal label is null-checked; the other setters write to their Text directly.
        if (m_CrystalText)
        {
            m_CrystalText.text = LocalDataMgr.I.m_GameData.m_HaveCrystal.ToString();
        }
    }

    public void SetMemoryTalentText()
    {
        m_MemoryTalentText.text = LocalDataMgr.I.m_GameData.m_MemoryTalent.ToString();
    }

    public void SetMemorySkillText()
    {
        m_MemorySkillText.text = LocalDataMgr.I.m_GameData.m_MemorySkill.ToString();
    }

    public void SetMemoryItemText()
    {
        m_MemoryItemText.text = LocalDataMgr.I.m_GameData.m_MemoryItem.ToString();
    }


    public void SetAllStats()
    {
        this.SetDepText();
        this.SetCrystalText();

        this.SetMemoryTalentText();
        this.SetMemorySkillText();
        this.SetMemoryItemText();

    }

    public void SetTempMemory(int[] _tempMemory)
    {
        // Indexed by the DiveMemoryType values, so the array must be long enough for Talent, Skill
        // and Item; the values only reach the labels, not saved data.
        m_MemoryTalentText.text = _tempMemory[(int)DiveMemoryType.Talent].ToString();
        m_MemorySkillText.text = _tempMemory[(int)DiveMemoryType.Skill].ToString();
        m_MemoryItemText.text = _tempMemory[(int)DiveMemoryType.Item].ToString();
    }

}

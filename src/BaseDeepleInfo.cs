/*
 * Writes the selected diver's name, the level as "Lv." plus the number, and HP as current over
 * BaseParam.Hp, for example "7 / 10".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拠点で選択中のディープルの情報。null なら隠す
/// </summary>
public class BaseDeepleInfo : MonoBehaviour
{
    [SerializeField] private Text m_NameText;
    [SerializeField] private Text m_LevelText;
    [SerializeField] private Text m_HpText;

    public void SetDeepleInfo(DeepleParamater _param)
    {
        gameObject.SetActive(_param != null);
        if (_param == null) return;

        m_NameText.text = _param.m_Name;
        m_LevelText.text = "Lv." + _param.m_Level;
        m_HpText.text = _param.m_NowHp + " / " + _param.BaseParam.Hp;
    }
}

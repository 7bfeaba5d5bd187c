/*
 * Toggles two object groups in opposition: ObjSwitch(true) activates every m_OnObj entry and
 * deactivates every m_OffObj entry, and false does the reverse.
 */
using UnityEngine;

public class BaseObjSwitcher : MonoBehaviour
{
    [SerializeField] private GameObject[] m_OnObj;
    [SerializeField] private GameObject[] m_OffObj;
    public void ObjSwitch(bool _isOn)
    {
        for (int i = 0; i < m_OnObj.Length; i++)
        {
            m_OnObj[i].SetActive(_isOn);
        }
        for (int i = 0; i < m_OffObj.Length; i++)
        {
            m_OffObj[i].SetActive(!_isOn);
        }
    }
}

/*
 * Scene-wide holder of UI component references, reached through the static I. For example, the
 * shop uses m_UiBaseStats to refresh the DEP text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapBinder : MonoBehaviour
{
    public InMapShopFlow m_InMapShopFlow;
    public UiBaseStats m_UiBaseStats;
    public UiSetSkill m_UiSetSkill;
    public UiCamp      m_UiCamp;
    public UiTreasure  m_UiTreasure;
    public UiBigTreasure m_UiBigTreasure;

    public DeepleStatusUi m_DeepleStatusUi;

    public static MapBinder I { get; private set; }
    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }
}

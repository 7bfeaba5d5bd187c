/*
 * Shows the base-selection panel. Each child button of m_ButtonsParent, in hierarchy order, stands
 * for one layer. SetLayerToggles writes the current-location label and shows only the buttons from
 * the current layer up to the furthest layer reached. VisiblePanel refreshes those toggles before
 * it opens or closes the panel. The W-call panel is toggled on its own, without a refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UiMoveToBase : MonoBehaviour
{
    [SerializeField]
    Button[] m_SelectBaseButton;

    [SerializeField, Header("拠点選択ボタンの親")]
    GameObject m_ButtonsParent;

    [SerializeField, Header("現在地Text")]
    Text m_CurrentStageText;

    /// <summary> 
    /// 表示するパネル
    /// </summary>
    [SerializeField, Header("表示するパネル")]
    Transform m_PanelTrans;

    /// <summary>
    /// Wコーリング用のパネル
    /// </summary>
    [SerializeField, Header("Wコーリング用のパネル")]
    Transform m_WCallPanelTrans;


    [SerializeField]
    Image m_CancelImage;

    private void Start()
    {
        // Buttons are collected in hierarchy order, inactive ones too, so child i stands for layer i.
        m_SelectBaseButton = m_ButtonsParent.GetComponentsInChildren<Button>(true);
    }

    /// <summary>
    /// 表示レイヤートグルの設定
    /// </summary>
    public void SetLayerToggles()
    {
        // Collects the buttons here too if the array is still empty when this is called.
        if (m_SelectBaseButton.Length <= 0)
        {
            m_SelectBaseButton = m_ButtonsParent.GetComponentsInChildren<Button>(true);
        }

        bool lost = GameArchive.I.GetSelectedDeepleParam().IsLost;
        uint currentStage = GameArchive.I.GetSelectedDeepleParam().m_CurrentStage;
        string t;
        if(GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            t = "現在地: ";
        }else
        {
            t = "Current: ";
        }

        // Once the main dive is cleared, a fixed deepest-layer label replaces the stage name.
        if (GameArchive.I.GetSelectedDeepleParam().m_ClearedMainDive)
        {
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                t = "現在地: 最深層";
            }
            else
            {
                t = "Current: On Abyss";
            }
        }
        else
        {
            t += CommonDefine.GetStageName(currentStage, false, lost);
        }
        
        m_CurrentStageText.text = t;

        Entity_StageParam.Param stageParam = MasterData.I.GetStageParamFromId(GameArchive.I.GetSelectedDeepleParam().m_CurrentStage);
        int currentLayer = stageParam.Layer;
        int reach = LocalDataMgr.I.m_GameData.ReachLayer;
        // Button i is shown only when currentLayer ≤ i < reach. For example, with current layer 2
        // and a reach of 5, buttons 2, 3 and 4 are shown, and buttons 0, 1 and 5 onward are
        // hidden.
        for (int i = 0; i < m_SelectBaseButton.Length; i++)
        {
            if (i < reach)
            {
                if (i < currentLayer)
                {
                    m_SelectBaseButton[i].gameObject.SetActive(false);
                }
                else
                {
                    m_SelectBaseButton[i].gameObject.SetActive(true);
                }
            }
            else 
            {
                m_SelectBaseButton[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 表示するパネルを表示・非表示にする
    /// </summary>
    /// <param name="_visible">表示+true/非表示+false</param>
    public void VisiblePanel(bool _visible)
    {
        // Refreshes the buttons on both show and hide, so the next opening already reflects
        // current data.
        SetLayerToggles();
        if (_visible)
        {
            // The cancel image is turned on and off together with the panel.
            m_CancelImage.enabled = true;
            UITweener.OpenUiUnscaledTime(m_PanelTrans, 0.0f);
        }
        else
        {
            m_CancelImage.enabled = false;
            UITweener.CloseUiUnscaledTime(m_PanelTrans, 0.0f);
        }
    }

    /// <summary>
    /// Wコーリング用のパネル表示切替
    /// </summary>
    /// <param name="_visible">表示+true/非表示+false</param>
    public void VisibleWcallPanel(bool _visible)
    {
        if (_visible)
        {
            UITweener.OpenUiUnscaledTime(m_WCallPanelTrans, 0.0f);
        }
        else
        {
            UITweener.CloseUiUnscaledTime(m_WCallPanelTrans, 0.0f);
        }
    }


}

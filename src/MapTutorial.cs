/*
 * Singleton map tutorial panel. OpenMainTuto activates the panel and fades it in. PushedOkButton
 * fades it out, then saves the map tutorial flag, hides the object and calls
 * DiveMapUi.I.RcvEndTutorial. m_IsOpen keeps either call from running twice in a row.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// =================================================================================================
/// <summary>
/// 地下地図の時のチュートリアルマネージャ
/// </summary>
/// =================================================================================================
public class MapTutorial : MonoBehaviour
{
    //---------------------
    // Inspector References
    //---------------------

    public GameObject m_MapTutoarilObj;
    public CanvasGroup m_MapTutoarilCanvas;

    // --------------
    // Private Fields
    // --------------

    private bool m_IsOpen = false;

    //------------
    // Initialize
    //------------
    public static MapTutorial I { get; private set; }

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }
    //------------
    // Public 関数
    //------------
    public void OpenMainTuto()
    {
        if (m_IsOpen)
        {
            return;
        }
        m_IsOpen = true;
        // Activated first so the fade-in is visible.
        m_MapTutoarilObj.SetActive(true);
        m_MapTutoarilCanvas.DOFade(1f, 0.3f).SetUpdate(true);
    }

    public void PushedOkButton()
    {
        if (!m_IsOpen)
        {
            return;
        }
        // Cleared before the fade, so extra OK presses during the 0.3s fade-out return early and
        // the completion callback runs once.
        m_IsOpen = false;
        m_MapTutoarilCanvas.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() =>
          {
              LocalDataMgr.I.m_TutorialData.m_Map = true;
              LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);

              m_MapTutoarilObj.SetActive(false);

              DiveMapUi.I.RcvEndTutorial();
          });
    }
}

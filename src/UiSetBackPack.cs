/*
 * Drives the base screen's backpack panel: opening, closing, count texts and a one-time tutorial
 * overlay. While the overlay is up, m_IsTutorial blocks the save and cancel buttons, which
 * otherwise forward to BaseMainFlow.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiSetBackPack : MonoBehaviour
{
    [SerializeField] Transform m_panel = null;

    [SerializeField] Text m_BackpackNumText = null;
    [SerializeField] Text m_BackpackMaxText = null;
    [SerializeField] Text m_StorageNumText = null;
    [SerializeField] Text m_StorageMaxText = null;

    [SerializeField] Transform m_Parent = null;

    [SerializeField] GameObject m_TutoMainObj = null;
    [SerializeField] CanvasGroup m_TutoMainCanvas = null;

    bool m_IsTutorial = false;
    public void OpenPanel()
    {
        // Resets the content parent to the origin each time the panel opens.
        m_Parent.localPosition = Vector2.zero;

        UITweener.OpenUiUnscaledTime(m_panel, 0f);

        // The tutorial keeps appearing until CloseTuto has stored m_BackPackInBase.
        if (!LocalDataMgr.I.m_TutorialData.m_BackPackInBase)
        {
            OpenTuto();
        }
    }

    public void ClosePanel()
    {
        SoundMgr.I.PlaySe(SeType.CloseBag, 1f, 1f, 0f);

        UITweener.CloseUiUnscaledTime(m_panel, 0f);
    }

    public void PushedSaveBackpack()
    {
        if (m_IsTutorial)
        {
            return;
        }

        BaseMainFlow.I.PushedSaveSetBackPack();
    }

    public void PushedCancelBackpack()
    {
        if (m_IsTutorial)
        {
            return;
        }

        BaseMainFlow.I.PushedCanselSetBackpack();
    }

    public void OpenTuto()
    {
        if (m_IsTutorial)
        {
            return;
        }

        m_IsTutorial = true;

        m_TutoMainObj.SetActive(true);

        // SetUpdate(true) runs the fade on unscaled time, so it plays even when the time scale is
        // zero.
        m_TutoMainCanvas.DOFade(1f, 0.3f).SetUpdate(true);
    }

    public void CloseTuto()
    {
        if (!m_IsTutorial)
        {
            return;
        }

        // The flag clears at once so the buttons work during the fade-out, while saving the
        // tutorial flag and hiding the overlay wait for the fade to finish.
        m_IsTutorial = false;

        m_TutoMainCanvas.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() => {

            LocalDataMgr.I.m_TutorialData.m_BackPackInBase = true;

            LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);

            m_TutoMainObj.SetActive(false);


        });



    }

    public void SetText()
    {
        uint numBackpack = BaseMainFlow.I.CountBackPackNow();
        uint numStoraage = BaseMainFlow.I.CountStorangeNow();


        m_BackpackNumText.text = numBackpack.ToString();
        // Shows the current counts from BaseMainFlow against the backpack's slot limit and the
        // storage maximum.
        m_BackpackMaxText.text = BackPackManager.I.m_CurrentBackPack.m_MaxSlot.ToString();

        m_StorageNumText.text = numStoraage.ToString();
        m_StorageMaxText.text = StorageMgr.I.MyStaroge.m_MaxNum.ToString();
    }
}

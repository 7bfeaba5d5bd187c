/*
 * Controls one UI card: it swaps the open and closed faces, turns its Button on or off, and hides
 * the card by setting its CanvasGroup alpha to zero. Start records the card's anchored position
 * and scale. InitCard then restores that position and scale, sets alpha back to 1 and makes the
 * button interactable again.
 */
using UnityEngine;
using DG.Tweening;
using DeepleProtocol;

public class CardOpener : MonoBehaviour
{
    [SerializeField]
    private GameObject m_OpenObj;
    [SerializeField]
    private GameObject m_CloseObj;
    [SerializeField]
    private CanvasGroup m_CanvasGroup;
    private Vector2 m_BasePos;
    private Vector3 m_BaseScale;
    // Start is called before the first frame update
    void Start()
    {
        // These are captured once, in Start. InitCard writes them back, so it relies on Start
        // having run first.
        m_BasePos = GetComponent<RectTransform>().anchoredPosition;
        m_BaseScale = transform.localScale;
    }
    public void VisibleOpenSide()
    {
        m_CloseObj.SetActive(false);
        m_OpenObj.SetActive(true);
    }
    public void SetClose()
    {
        m_CloseObj.SetActive(true);
        m_OpenObj.SetActive(false);
    }
    public void OffButton()
    {
        GetComponent<UnityEngine.UI.Button>().interactable = false;
    }
    public void OnButton()
    {
        GetComponent<UnityEngine.UI.Button>().interactable = true;
    }
    public void DeleteCard()
    {
        m_CanvasGroup.alpha = 0f;
        OffButton();
    }
    public void InitCard()
    {
        GetComponent<RectTransform>().anchoredPosition = m_BasePos;
        transform.localScale = m_BaseScale;
        if (m_CanvasGroup)
        {
            m_CanvasGroup.alpha = 1f;
        }
        OnButton();
    }
}

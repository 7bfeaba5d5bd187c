/*
 * Stamina bar that hangs over the character. Each LateUpdate it moves the bar to the character's
 * canvas position plus an offset. It also sets the fill to current stamina over the
 * passive-skilled maximum. The color follows the StaminaState passed in, and VisibleStaminaBar
 * fades the bar's group to 0.7 or to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiStaminaBar : SelnobexMonoBehaviour
{
    /// <summary>
    /// The values double as indexes into m_Color: Normal picks entry 0, NonAndRecov entry 1.
    /// </summary>
    public enum StaminaState
    {
        Normal,
        NonAndRecov
    }

    [SerializeField]
    private RectTransform m_BarRect;
    [SerializeField]
    private Image m_StaminaBarImage;
    [SerializeField]
    private Transform m_DeepleTrans;

    [SerializeField]
    private Camera m_WorldCamera;
    [SerializeField]
    private Camera m_UiCamera;
    [SerializeField]
    private RectTransform m_CanvesRect;

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    [SerializeField]
    private Vector2 m_Offset = Vector2.zero;

    /// <summary>
    /// Must hold at least two entries, in StaminaState order.
    /// </summary>
    [SerializeField]
    [Header("通常色とスタミナ切れ色")]
    private Color[] m_Color=new Color[2];

    private float m_rate;
    public float Rate
    {
        get { return m_rate; }
        set
        {
            m_rate = value;
            m_StaminaBarImage.fillAmount = m_rate;
        }
    }

    /// <summary>
    /// Runs after Update, so the bar follows the character's position for this frame.
    /// </summary>
    private void LateUpdate()
    {
        FollowDeeple();
        SetStaminaBar();
    }

    public void SetStaminaColor(StaminaState _state)
    {
        switch(_state)
        {
            case StaminaState.Normal:
                m_StaminaBarImage.color = m_Color[(int)StaminaState.Normal];
                break;

            case StaminaState.NonAndRecov:
                m_StaminaBarImage.color = m_Color[(int)StaminaState.NonAndRecov];
                break;
        }
    }

    /// <summary>
    /// ディープル追従
    /// </summary>
    private void FollowDeeple()
    {
        Vector2 _pos = Vector2.zero;

        //ワールドカメラ→キャンバスという順番で座標変換
        _pos = ConvertTransfToCameraRect(m_DeepleTrans, m_WorldCamera, m_UiCamera, m_CanvesRect);

        //オフセット
        _pos += m_Offset;

        //座標設定
        m_BarRect.anchoredPosition = _pos;
    }

    /// <summary>
    /// スタミナバーの減り具合セット
    /// </summary>
    public void SetStaminaBar()
    {
        float _nowStamina = DiveManager.I.m_NowParam.Stamina;
        float _maxStamina = DiveManager.I.m_PassiveSkilledParam.Stamina;
        // For example, 30 of 120 stamina gives a fill of 0.25.
        Rate = _nowStamina / _maxStamina;
    }

    /// <summary>
    /// 出現処理
    /// </summary>
    /// <param name="_vis"></param>
    public void VisibleStaminaBar(bool _vis)
    {
        if (_vis)
        {
            // At 0.7 the shown bar stays slightly see-through; both fades run on unscaled time.
            m_CanvasGroup.DOFade(0.7f, 1.0f).SetUpdate(true);
        }
        else
        {
            m_CanvasGroup.DOFade(0.0f, 1.0f).SetUpdate(true);
        }
    }
}

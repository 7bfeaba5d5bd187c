/*
 * Singleton white flash: DoFlash sets the image to opaque white, enables it, fades its alpha to
 * zero over _time seconds in unscaled time, then disables it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// =================================================================================================
/// <summary>
/// すべてのUIに影響する白フラッシュ
/// </summary>
/// =================================================================================================
public class CommonFlash : MonoBehaviour
{
    [SerializeField] private Image m_FlashImage;

    public static CommonFlash I { get; private set; }

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;

    }

    public void DoFlash(float _time = 0.3f)
    {
        // An earlier fade still running would disable the image mid-way through this one.
        m_FlashImage.DOKill();
        // Alpha is reset to 1 on every call, so a repeated flash restarts from fully opaque.
        m_FlashImage.color = Color.white;
        m_FlashImage.enabled = true;
        m_FlashImage.DOFade(0f, _time).SetUpdate(true).OnComplete(() =>
        {
            m_FlashImage.enabled = false;

        });
    }
}

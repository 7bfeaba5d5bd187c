/*
 * Opens and closes UI panels by tweening only their vertical scale, on unscaled time, so the
 * animations still play while Time.timeScale is 0.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// UIパネルの開閉演出。TimeScaleに影響されない
/// </summary>
public static class UITweener
{
    public static float m_OpenTime = 0.2f;
    public static float m_CloseTime = 0.15f;

    // 縦につぶれた状態から開く
    public static void OpenUiUnscaledTime(Transform _transf, float _delay = 0f)
    {
        // Always starts from zero height, even if the panel is already open.
        _transf.localScale = new Vector3(1f, 0f, 1f);
        _transf.DOScaleY(1f, m_OpenTime).SetDelay(_delay).SetEase(Ease.OutQuad).SetUpdate(true);
    }

    // 縦につぶして閉じる
    public static void CloseUiUnscaledTime(Transform _transf, float _delay = 0f)
    {
        _transf.DOScaleY(0f, m_CloseTime).SetDelay(_delay).SetEase(Ease.Linear).SetUpdate(true);
    }
}

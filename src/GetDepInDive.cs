/*
 * Shows an "xN" Dep pickup popup that rises from the player's screen position, reusing a fixed set
 * of icons in turn. GetDep writes the value into the text at m_RectIndex, animates the icon at the
 * same index and advances the index. The index wraps to 0 at the end of m_IconRect, so m_ValueText
 * needs at least as many entries.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// =================================================================================================
/// <summary>
/// ダイブで取得時に出すDepの表示
/// 4個複数生成するのが面倒だったので配列で指定、交互に表示されるようにしておいてください
/// </summary>
/// =================================================================================================
public class GetDepInDive : SelnobexMonoBehaviour
{
    //---------------------
    // Inspector References
    //---------------------
    [SerializeField]
    private RectTransform[] m_IconRect;
    [SerializeField]
    private Text[] m_ValueText;
    private GameObject m_ObjBase;

    //ワールド->スクリーンに変換する用
    [SerializeField]
    private Camera m_WorldCamera;
    [SerializeField]
    private Camera m_UiCamera;
    [SerializeField]
    private RectTransform m_ThisCanvasRect;

    // --------------
    // Private Fields
    // --------------

    private int m_RectIndex = 0;



    // -------------
    // Input Methods
    // -------------

    /// <summary>
    /// Depを取得
    /// </summary>
    public void GetDep(int _value)
    {
        m_ValueText[m_RectIndex].text = "x" + _value;
        PlayGetAnim(m_IconRect[m_RectIndex]);
        // With four icons, successive calls use indices 0, 1, 2, 3, 0, so a call can reuse an icon
        // whose previous 2.2s animation may still be running.
        m_RectIndex++;
        if (m_RectIndex >= m_IconRect.Length)
        {
            m_RectIndex = 0;
        }
    }

    /// <summary>
    /// プレイヤーの座標からゲットアニメーション
    /// </summary>
    private void PlayGetAnim(RectTransform _icon)
    {
        Vector2 _sposi = ConvertTransfToCameraRect(DiveManager.I.GetPlayerTransF(),
            m_WorldCamera, m_UiCamera, m_ThisCanvasRect);
        _icon.localPosition = _sposi;

        Sequence _seq = DOTween.Sequence().OnStart(() =>
          {
              _icon.transform.localScale = Vector3.zero;
              _icon.gameObject.SetActive(true);
          })
        .Append(_icon.transform.DOScale(Vector3.one, 0.5f).SetUpdate(true))
        .Join(_icon.GetComponent<RectTransform>().DOAnchorPosY(_sposi.y + 200, 0.5f).SetUpdate(true))
        .Insert(1.2f, _icon.DOScale(Vector3.zero, 1.0f).SetEase(Ease.InCubic).SetUpdate(true))
        .OnComplete(() =>
        {
            _icon.gameObject.SetActive(false);
        });

        _seq.Play().SetUpdate(true);

    }


}

/*
 * Plays an item pickup effect. PlayGetItemAnim loads the item's icon sprite by its master-data
 * file name and places the next pooled icon at the player's screen position. The icon pops up
 * while rising, then flies into the backpack while spinning and shrinking, and finally its image
 * is disabled. Icons are used in turn through m_Count, which wraps to 0 after the last entry of
 * m_IconObj.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// =================================================================================================
/// <summary>
/// 取得時のアイコン演出
/// </summary>
/// =================================================================================================
public class GetItemIcon : SelnobexMonoBehaviour
{
    [SerializeField,Header("取得したIcon")]
    private GameObject[] m_IconObj;
    /// <summary>
    /// Start fills these arrays once per m_IconObj entry; they hold three slots, so m_IconObj must
    /// not have more than three entries.
    /// </summary>
    private RectTransform[] m_IconRect = new RectTransform[3];
    private Image[] m_IconImage = new Image[3];

    [SerializeField]
    private RectTransform m_BackpackRect;

    //ワールド->スクリーンに変換する用
    [SerializeField]
    private Camera m_WorldCamera;
    [SerializeField]
    private Camera m_UiCamera;
    [SerializeField]
    private RectTransform m_ThisCanvasRect;

    //生成しているオブジェクトの個数
    private uint m_Count = 0;

    void Start()
    {
        for (int i = 0; i < m_IconObj.Length; i++)
        {
            m_IconRect[i] = m_IconObj[i].GetComponent<RectTransform>();
            m_IconImage[i] = m_IconObj[i].GetComponent<Image>();
        }
    }
    /// <summary>
    /// 取得したときに吸収演出を行う
    /// </summary>
    public void PlayGetItemAnim(uint _itemId)
    {
        Image _image = m_IconImage[m_Count];
        // Without an Image on the slot, the sprite is not loaded.
        if (_image)
        {
            string _rscPath = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.ITEM_ICON) + MasterData.I.GetItemParamFromId(_itemId).IconFileName;
            Sprite _sprite = LoadResource.LoadAt<Sprite>(_rscPath);
            _image.sprite = _sprite;
        }
        Vector2 _sposi = ConvertTransfToCameraRect(DiveManager.I.GetPlayerTransF(),
            m_WorldCamera, m_UiCamera, m_ThisCanvasRect);
        m_IconRect[m_Count].localPosition = _sposi;

        // Copied because m_Count is incremented below before OnStart runs when the sequence
        // starts.
        uint _index = m_Count;
        Sequence _seq = DOTween.Sequence().OnStart(() =>
        {
            m_IconObj[_index].transform.localScale = Vector3.zero;
            m_IconObj[_index].transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            _image.enabled = true;
        })
        .Append(m_IconObj[m_Count].transform.DOScale(Vector3.one, 0.5f).SetUpdate(true))
        .Join(m_IconObj[m_Count].GetComponent<RectTransform>().DOAnchorPosY(_sposi.y + 300, 0.5f).SetUpdate(true))
        .Insert(1.2f, m_IconRect[m_Count].DOMove(m_BackpackRect.position, 1.0f).SetEase(Ease.InCubic).SetUpdate(true))
        .Join(m_IconRect[m_Count].DORotate(new Vector3(0f, 0f, 1800f), 1.0f).SetEase(Ease.InCubic).SetUpdate(true))
        .Join(m_IconRect[m_Count].DOScale(Vector3.zero, 1.0f).SetEase(Ease.InCubic).SetUpdate(true))
        .OnComplete(() =>
        {
            _image.enabled = false;
        });

        _seq.Play().SetUpdate(true);

        m_Count++;
        if (m_Count >= m_IconObj.Length)
        {
            m_Count = 0;
        }
    }
}

/*
 * Item list panel for the current backpack. Start hides the panel by setting its scale to zero.
 * UpdateItemList rebuilds one DiveItemButton per item from BackPackManager.I.m_CurrentBackPack.
 * OpenBackpack and CloseBackpack fade a dark filter between alpha 0 and 0.7 while UITweener scales
 * the panel in unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// =================================================================================================
/// <summary>
/// アイテム一覧を開く時にバックパックに持っているアイテムの一覧を作成する
/// </summary>
/// =================================================================================================
public class UiBackpack : MonoBehaviour
{
    [SerializeField,Header("Openするパネル")]
    private RectTransform m_PanelRectTransf;
    [SerializeField, Header("フィルター")]
    private Image m_FilterImage;
    [SerializeField,Header("ItemButtonの親")]
    private GameObject m_ItemListParent;

    // Start is called before the first frame update
    void Start()
    {
        m_PanelRectTransf.localScale = Vector3.zero;
    }
    /// <summary>
    /// バックパックの情報を元に顔アイコンを取得し表示していく
    /// </summary>
    public void UpdateItemList()
    {
        BackPack _backpack = new BackPack();
        _backpack = BackPackManager.I.m_CurrentBackPack;
        //既存のアイテムボタンを削除
        foreach (Transform _item in m_ItemListParent.transform)
        {
            // Destroy is deferred to the end of the frame, so the old buttons are still children
            // while the new ones are added.
            Destroy(_item.gameObject);
        }

        GameObject _prefab = BackPackManager.I.DiveItemButtonRsc;
        
        for (int i = 0; i < _backpack.m_ItemList.Count; i++)
        {
            GameObject _buttonObj = Instantiate(_prefab, m_ItemListParent.transform, false); //生成したGameObjectを取得
            var _button = _buttonObj.GetComponent<DiveItemButton>();
            // Without a DiveItemButton on the prefab, the loop stops after one unconfigured
            // instance.
            if (!_button) break;

            uint _itemid = _backpack.m_ItemList[i].ItemId;
            uint _itemnum = _backpack.m_ItemList[i].Num;
            // Each button gets its list index plus the item's id and count.
            _button.SetItemButton(i, _itemid, _itemnum); //表示させる

        }

        BackPackManager.I.IsChangedBackPack(); //バックパックのアイテム状況を更新
    }


    /// <summary>
    /// バックパックを開く
    /// </summary>
    public void OpenBackpack()
    {
        m_FilterImage.color = new Vector4(0f, 0f, 0f, 0f);
        m_FilterImage.gameObject.SetActive(true);
        m_FilterImage.DOFade(0.7f, 0.3f).SetUpdate(true);
        // The filter catches raycasts while open, blocking clicks on the UI behind it.
        m_FilterImage.raycastTarget = true;
        UITweener.OpenUiUnscaledTime(m_PanelRectTransf, 0f);
    }
    /// <summary>
    /// UiBackpack.cs以外でBackpackを閉じたいとき用
    /// </summary>
    public void CloseBackpack()
    {
        // Raycasts stop at once, so the UI behind responds during the 0.3s fade-out.
        m_FilterImage.raycastTarget = false;
        m_FilterImage.color = new Vector4(0f, 0f, 0f, 0.7f);
        m_FilterImage.DOColor(new Vector4(0f, 0f, 0f, 0f), 0.3f).SetUpdate(true).OnComplete(() =>
        {
            m_FilterImage.gameObject.SetActive(false);

        });
        m_PanelRectTransf.gameObject.SetActive(true);
        UITweener.CloseUiUnscaledTime(m_PanelRectTransf, 0f);
    }
}

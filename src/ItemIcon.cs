/*
 * Builds one item icon under the given parent from BackPackManager's prefab, filling its Num text
 * and IconImage sprite from the item's master data.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIcon : MonoBehaviour
{



    public void Instance(uint _ItemId, uint _ItemNum, GameObject _parent)
    {
        //プレハブ経由で作成
        GameObject _iconPrefab = BackPackManager.I.DiveItemIconRsc;
        GameObject _iconObj = Instantiate(_iconPrefab, _parent.transform, false);

        Text _text = (_iconObj.transform.Find("Num")).GetComponent<Text>();
        Image _image = (_iconObj.transform.Find("IconImage")).GetComponent<Image>();


        // A count of 0 or 1 shows no number, and only stacks of two or more display it.
        if (_ItemNum <= 1)
        {
            _text.text = string.Empty;
        }
        else
        {
            _text.text = _ItemNum.ToString();
        }

        string FilePath = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.ITEM_ICON) + MasterData.I.GetItemParamFromId(_ItemId).IconFileName;

        //動的ロード
        Sprite _sprite = LoadResource.LoadAt<Sprite>(FilePath);
        // When the sprite fails to load, the prefab's image is left unchanged and the attempted
        // path is logged.
        if (_sprite)
        {
            _image.sprite = _sprite;
        }
        else
        {
            Debug.LogError("Iconテクスチャが存在しません:" + FilePath);
        }
    }
}

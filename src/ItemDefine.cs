/*
 * Loads an item's icon sprite from the item icon resource folder, using the file name in the
 * item's master data row. An unknown id logs an error and returns null.
 */
using UnityEngine;

/// <summary>
/// アイテムに関する定数などが定義されているクラス
/// </summary>
public class ItemDefine
{
    public static Sprite GetItemIconSprite(uint _id)
    {
        Sprite sp = null;

        Entity_ItemParam.Param param = MasterData.I.GetItemParamFromId(_id);

        if (param == null)
        {
            Debug.LogError("存在しないスキルです。ダミーを返します。");
            return sp;
        }

        string path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.ITEM_ICON) + param.IconFileName;
        sp = LoadResource.LoadAt<Sprite>(path);

        return sp;
    }
}

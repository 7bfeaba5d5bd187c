/*
 * Loads a skill's icon sprite using the icon name in its master data row. Icon names containing
 * "Item_" are loaded from the item icon folder, and all others from the skill icon folder. An id
 * with no master row logs an error and returns null instead of a sprite.
 */
using UnityEngine;

/// <summary>
/// スキルに関する定数などが定義されているクラス
/// </summary>
public static class SkillDefine
{
    /// <summary>
    /// スキルに対応したSpriteを返す
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static Sprite GetSkillSprite(int _id)
    {
        Sprite sp = null;

        Entity_SkillParam.Param param = MasterData.I.GetSkillParamFromId(_id);

        if(param == null)
        {
            Debug.LogError("存在しないスキルです。ダミーを返します。");
            return sp;
        }

        string path = string.Empty;
        if (param.IconName.Contains("Item_"))
        {
            path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.ITEM_ICON) + param.IconName;
        }
        else
        { path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Icon_Skill) + param.IconName; }
        sp = LoadResource.LoadAt<Sprite>(path);

        return sp;
    }
}

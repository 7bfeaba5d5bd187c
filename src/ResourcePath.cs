/*
 * Builds resource paths from a fixed table of folder and prefab paths, picking an entry by casting
 * a RESOURCE_TYPE value to an array index. Helpers append file names to those folders: numbered
 * stage blocks, the goal block, enemy prefabs named in MasterData, and the numbered part sprites
 * of a Deeple. Because the enum value is the index, the enum and the table must stay in the same
 * order.
 */
using UnityEngine;

/// <summary>
/// リソースのパス管理
/// </summary>
public static class ResourcePath
{
    #region リソースの絶対パスの定義
    // 絶対パス
    private static string[] RESOURCE_PATH = new string[]
    {
        string.Empty,
        "Prefab/StageBlock/Block/",
        "Prefab/Enemy/",
        "Texture/Icon/ItemIcon/",
        "Prefab/UI/Common/ItemIcon",
        "Prefab/UI/Common/DiveItemButton",
        "Prefab/ItemAct/",
        "Texture/Deeple/Head/",
        "Texture/Deeple/Body/",
        "Texture/Deeple/Eye/",
        "Texture/Deeple/Mouth/",
        "Prefab/Dive/StageItemPoint",
        "Texture/Stage/Color/",
        "Texture/Stage/Pt/",
        "Texture/Icon/SkillIcon/",
        "Prefab/Base/StorageItemButton",
        "Prefab/Dive/DeepleMemory",
        "Prefab/Dive/StageWonderPoint",
        "Sound/SE/",
        "Sound/BGM/",
        "Sound/Environment/",
        "Prefab/StageBlock/StageEffect/"//アイテム取得などのエフェクト用
    };

    // こっちは登録そのものを示す　ID的な用途
    public enum RESOURCE_TYPE
    {
        /// <summary>
        /// NONE maps to the leading empty string, and each later member must sit at the same
        /// position as its path in RESOURCE_PATH.
        /// </summary>
        NONE = 0,
        PREFAB_STAGE_BLOCK,                 // 実体登録ステージブロック
        PREFAB_ENEMY,                       // 実体登録エネミー
        ITEM_ICON,
        ITEM_ICON_PREFAB,
        DIVE_ITEM_BUTTON,
        Item_Prefab,
        Sprite_Dpl_Head,                    // デープルのヘッドのフォルダ
        Sprite_Dpl_Body,                    // デープルのボディのフォルダパス
        Sprite_Dpl_Eye,                     // デープルの目のフォルダパス
        Sprite_Dpl_Mouth,                   // デープルの口のフォルダパス
        Prefab_StageItemPoint,              // ステージ上に配置されているアイテムのプレハブ
        Texture_Bg_Color,                   // カラー背景画像取得用パス
        Texture_Bg_Pat,                     // パターン背景画像取得用パス
        Icon_Skill,                         // スキルアイコン取得用パス
        Prefab_BaseItemButton,              // 基地の倉庫に使われるアイテムボタンのプレハブ保管用
        Prefab_DeepleMemoryObj,              // DeepleMemoryのアイテム
        Prefab_StageWonderPoint,              // Wonderのアイテム
        SeClip,                             // SE取得用
        BgmClip,                            // Bgm取得用
        EnvSeClip,                          // 環境Se取得用
        StageEffect,                        // 取得時などのエフェクト
        /// <summary>
        /// NUM equals the table length, 22, and has no path of its own.
        /// </summary>
        NUM,
    }
    #endregion リソースの絶対パスの定義

    /// <summary>
    /// Returns the raw entry. Folder entries end in a slash so callers append a file name, while a
    /// few entries are full paths to a single prefab.
    /// </summary>
    public static string GetPath(RESOURCE_TYPE _type)
    {
        return RESOURCE_PATH[(int)_type];
    }
    

    public static string GetStageBlockPath( int _blockNo )
    {
        // The block number is first clamped by SelnobexCheck.Clamp between 0 and
        // DiveDefine.GetAllBlockInResource(). For example, an in-range 3 gives
        // Prefab/StageBlock/Block/Block_3.
        _blockNo = SelnobexCheck.Clamp(_blockNo, 0, DiveDefine.GetAllBlockInResource(), true, 1);
        return ResourcePath.GetPath(RESOURCE_TYPE.PREFAB_STAGE_BLOCK) + "Block_" + _blockNo;
    }

    public static string GetStageBlockGoalPath()
    {
        return ResourcePath.GetPath(RESOURCE_TYPE.PREFAB_STAGE_BLOCK) + "Block_Goal";
    }

    public static string GetEnemyPath( uint _eneId )
    {
        // The prefab name comes from the enemy's MasterData row, so MasterData.I must already
        // exist.
        var _prefabName = MasterData.I.GetEnemyParamFromId( _eneId ).PrefabName;
        return ResourcePath.GetPath( RESOURCE_TYPE.PREFAB_ENEMY ) + _prefabName;
    }

    public static string GetDeepleLooksSpritePath( DEEPLE_LOOKS_ELEMENT _looks , int _No)
    {
        var _path = string.Empty;
        // Each part pairs its folder with a matching prefix; for example, Head with 5 gives
        // Texture/Deeple/Head/Dpl_Head_5, and any other element returns an empty string.
        switch(_looks)
        {
            case DEEPLE_LOOKS_ELEMENT.Head :
                _path = ResourcePath.GetPath( ResourcePath.RESOURCE_TYPE.Sprite_Dpl_Head )
                            + "Dpl_Head_" + _No.ToString();
                break;
            case DEEPLE_LOOKS_ELEMENT.Body:
                _path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Sprite_Dpl_Body)
                            + "Dpl_Body_" + _No.ToString();
                break;
            case DEEPLE_LOOKS_ELEMENT.Eye:
                _path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Sprite_Dpl_Eye)
                            + "Dpl_Eye_" + _No.ToString();
                break;
            case DEEPLE_LOOKS_ELEMENT.Mouth:
                _path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Sprite_Dpl_Mouth)
                            + "Dpl_Mouth_" + _No.ToString();
                break;
            default:
                // それ以外のときは空文字をかえす
                break;
        }

        return _path;
    }
}

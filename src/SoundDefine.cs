/*
 * Holds sound constants and path builders. A BGM or environment sound type indexes a name array,
 * and the chosen name is appended to the resource folder path for that kind of sound. Each array's
 * order must match BgmType or EnvSoundType as int, and a type beyond the array's length throws.
 */
using UnityEngine;

/// <summary>
/// サウンドに関する定数などが定義されているクラス
/// </summary>
public static class SoundDefine
{
    public static float BGM_DEFAULT_VOL
    {
        get { return 0.6f; }
    }

    //soundファイル名
    public static string[] BgmClipNames = {
        string.Empty,
        "Camp 1",            //拠点
        "Map 3",           //マップ
        "Dive 4",                   //潜り中レイヤー
        "DangerDive 2",
        "DeathDive 3",
        "LowHp 1",
        "TheSpace",         //THE道中
        "Ending",           //エンディング
        "Reward",
        "TheHole",
        "Simulator"
    };

    public static string[] EnvSeClipNames = {
        string.Empty,
        "CampMix",
        "AnvCave 3"
    };

    public static string GetBgmPath(BgmType _type)
    {
        // For example, the type whose integer value is 1 resolves to the BGM folder path followed
        // by "Camp 1".
        return ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.BgmClip) + 
            BgmClipNames[(int)_type];
    }

    public static string GetEnvClipPath(EnvSoundType _type)
    {
        return ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.EnvSeClip) + EnvSeClipNames[(int)_type];
    }
}

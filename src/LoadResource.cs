using UnityEngine;

/// <summary>
/// Resources フォルダからの読み込み。無ければ null
/// </summary>
public static class LoadResource
{
    public static T LoadAt<T>(string _path) where T : Object
    {
        return Resources.Load<T>(_path);
    }
}

// Stand-in for UnityEngine.Resources and ScriptableObject. Load answers an asset registered with Engine.AddResource; a ScriptableObject
// from {Engine.ResourcesRoot}/{path}.json (null when there is no file); for art, sound and prefab types a blank placeholder named
// after the path's last part (a prefab placeholder is an empty GameObject asset outside every scene). Loaded assets are cached per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        internal static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (s_Assets.TryGetValue(path, out Object asset) && asset && type.IsInstanceOfType(asset)) return asset;
            if (s_Cache.TryGetValue((path, type), out Object cached) && cached) return cached;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object loaded = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(Engine.ResourcesRoot, path + ".json");
                if (File.Exists(file))
                {
                    loaded = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), loaded);
                }
            }
            else if (type == typeof(GameObject)) loaded = Engine.CreatePrefab(name);
            else if (type == typeof(Material)) loaded = new Material((Shader)null);
            else if (type == typeof(Object) || type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(AudioClip))
                loaded = (Object)Activator.CreateInstance(type);
            if (loaded is null) return null;
            loaded.name = name;
            return s_Cache[(path, type)] = loaded;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillNulls(so);
            return so;
        }
    }
}

using System.Collections;
using System.Reflection;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the engine's and a scene's part for the tests: a fresh game over an empty PlayerPrefs
/// folder, a restart over the same folder, and objects whose serialized fields are filled as a
/// scene file fills them.
/// </summary>
public static class Kit
{
    public static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>A new install: nothing saved, no objects, every scene but the first empty until a test builds it.</summary>
    public static void NewGame()
    {
        Restart();
        Engine.PlayerPrefsFolder = Directory.CreateTempSubdirectory("prefs").FullName;
        Engine.SystemLanguage = SystemLanguage.English;
        Random.InitState(1);
        foreach (var scene in new[] { "Scene_Opening", "Scene_BaseCamp", "Scene_DiveMap", "Scene_Dive", "Scene_Ending" })
            Engine.RegisterScene(scene, () => { });
        Engine.RegisterScene(Boot.FirstScene, Boot.BuildGameStart);
    }

    /// <summary>
    /// The program started again over the same saved data. The ad SDK's process-wide state goes as a
    /// real restart clears it: AdMobReward's "handlers set" flag and the SDK's video object's handlers.
    /// </summary>
    public static void Restart()
    {
        Engine.Reset();
        typeof(AdMobReward).GetField("rewardBasedEventHandlersSet", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        foreach (var f in typeof(RewardBasedVideoAd).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(RewardBasedVideoAd.Instance, null);
        AdStandIn.FailNextLoad = false;
    }

    /// <summary>The program started again and booted to the title: the saved data as LocalDataMgr loads it.</summary>
    public static LocalDataMgr Reload()
    {
        Restart();
        Boot_ToTitle();
        return LocalDataMgr.I;
    }

    /// <summary>Scene_GameStart loaded; frames stepped until the title scene is active.</summary>
    public static void Boot_ToTitle()
    {
        Engine.StartScene(Boot.FirstScene);
        Assert.True(Engine.RunUntil(() => ActiveScene == "Scene_Opening", 600));
    }

    /// <summary>
    /// A new object holding T, its serialized object fields filled (children made for components,
    /// arrays given <paramref name="arrays"/> elements), then activated so Awake and OnEnable run.
    /// </summary>
    public static T Make<T>(Action<T> before = null, int arrays = 12, int depth = 2) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        Fill(c, arrays, depth);
        before?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    public static void Fill(Component c, int arrays = 12, int depth = 2)
    {
        foreach (var f in Fields(c.GetType()))
        {
            var t = f.FieldType;
            var value = f.GetValue(c);
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (value as Object == null) f.SetValue(c, Create(t, c.gameObject, f.Name, arrays, depth));
            }
            else if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
            {
                if (value == null || ((Array)value).Length == 0)
                {
                    var a = Array.CreateInstance(t.GetElementType(), arrays);
                    for (int i = 0; i < arrays; i++) a.SetValue(Create(t.GetElementType(), c.gameObject, f.Name + i, arrays, depth), i);
                    f.SetValue(c, a);
                }
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]))
            {
                var list = (IList)(value ?? Activator.CreateInstance(t));
                if (list.Count == 0)
                    for (int i = 0; i < arrays; i++) list.Add(Create(t.GetGenericArguments()[0], c.gameObject, f.Name + i, arrays, depth));
                f.SetValue(c, list);
            }
        }
    }

    static object Create(Type t, GameObject host, string name, int arrays, int depth)
    {
        if (t.IsAbstract || t == typeof(Object)) return null;
        if (t == typeof(GameObject)) return Child(host, name);
        if (!typeof(Component).IsAssignableFrom(t)) return Activator.CreateInstance(t);
        var go = Child(host, name);
        if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
        var c = go.AddComponent(t);
        if (depth > 0 && t.Assembly == typeof(GameArchive).Assembly) Fill(c, arrays, depth - 1);
        return c;
    }

    static GameObject Child(GameObject host, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(host.transform, false);
        return go;
    }

    static IEnumerable<FieldInfo> Fields(Type t)
    {
        for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    yield return f;
    }

    /// <summary>The reward video fails to load: the next load fails and AdMobReward loads again.</summary>
    public static void FailAdLoad()
    {
        AdStandIn.FailNextLoad = true;
        AdMobReward.I.AdRequestAndLoad();
    }

    public static void Set(object target, string field, object value) => Boot.Fill(target, field, value);

    public static object Get(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Calls a method the way a button, trigger or animation event does, private ones too.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m != null) return m.Invoke(target, args);
        }
        throw new MissingMethodException(target.GetType().Name, method);
    }
}

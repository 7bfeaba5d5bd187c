/*
 * Builds the start scene in code. One persistent GameArchive object receives the cross-scene
 * managers, and the ad, dialog and scene-selecter components have their serialized fields filled
 * by reflection, the way a scene file would fill them. The object stays inactive while this
 * happens and is activated at the end. A separate GameStart object is created last. Child makes
 * named child objects for the dialog and selecter images and texts.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Scene_GameStart as the engine would load it: the persistent object with the managers that live
/// across scenes, the scene selecter's fade and loading images, and GameStart.
/// </summary>
public static class Boot
{
    public const string FirstScene = "Scene_GameStart";

    public static void BuildGameStart()
    {
        var archive = new GameObject("GameArchive");
        // Kept inactive until every component is added and filled, so the fields are already set
        // when the object turns active.
        archive.SetActive(false);
        archive.AddComponent<GameArchive>().m_GroundColors = GroundColors();
        archive.AddComponent<PostProcessVolume>();
        archive.AddComponent<MasterData>();
        archive.AddComponent<LocalDataMgr>();
        archive.AddComponent<SoundMgr>();
        archive.AddComponent<BackPackManager>();
        archive.AddComponent<StorageMgr>();
        var reward = archive.AddComponent<AdMobReward>();
        reward.m_AndroidAppId = "ANDROID_APP_ID";
        Fill(reward, "m_AndroidRewardAdUnitId", "ANDROID_REWARD_AD_UNIT_ID");
        Fill(archive.AddComponent<AdMobInterstitial>(), "m_AndroidInterstitialAdUnitId", "ANDROID_INTERSTITIAL_AD_UNIT_ID");
        var dialog = archive.AddComponent<CommonDialog>();
        Fill(dialog, "m_dialogText", Child<Text>(archive, "DialogText"));
        Fill(dialog, "m_PanelTransf", Child<RectTransform>(archive, "DialogPanel"));
        var selecter = archive.AddComponent<SceneSelecter>();
        Fill(selecter, "m_FadeFilter", Child<Image>(archive, "FadeFilter"));
        Fill(selecter, "m_DeathImage", Child<Image>(archive, "DeathImage"));
        Fill(selecter, "m_LodingText", Child<Text>(archive, "LoadingText"));
        Fill(selecter, "m_LodingImage", Child<Image>(archive, "LoadingImage"));
        archive.SetActive(true);

        // Created only after the archive is active, as its own object outside the archive.
        new GameObject("GameStart").AddComponent<GameStart>();
    }

    /// <summary>The scene's ground colours, one for each GROUND_COLOR.</summary>
    static GroundColors[] GroundColors()
    {
        var colors = new[] { Color.clear, Color.black, Color.white, Color.red, Color.blue, Color.green, Color.yellow,
            new Color(1f, 0.5f, 0f), new Color(0.5f, 0f, 0.5f), Color.gray, new Color(0.5f, 0.3f, 0.1f), new Color(1f, 0.6f, 0.7f) };
        // One GroundColors entry per colour, in array order, so index n holds the nth colour
        // listed above.
        return colors.Select(c => new GroundColors { m_Color = c }).ToArray();
    }

    /// <summary>A child object of the parent holding one component of T.</summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        // If the new object already carries a T, that one is returned and no second one is added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>Fills a serialized field, as a scene file does.</summary>
    public static void Fill(object target, string field, object value)
    {
        var type = target.GetType();
        FieldInfo info = null;
        // Walks from the runtime type up through its base types, so a private field declared on a
        // base class is still found; the first match wins.
        for (; info == null && type != null; type = type.BaseType)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        info.SetValue(target, value);
    }
}

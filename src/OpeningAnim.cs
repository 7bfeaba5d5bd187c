/*
 * Provides the opening sequence's hooks for music, time scale, sprite sorting and sound effects,
 * and moves to the base camp scene when the opening ends or is skipped. EndOpeningAnim and
 * SkipTitle share the m_ChangingScene flag. Whichever of them runs first requests the scene
 * change, and any later call to either method does nothing.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// オープニングアニメ
/// </summary>
public class OpeningAnim : MonoBehaviour
{
    [SerializeField]
    private SortingGroup m_RescuredDeepleSort = null;


    /// <summary>
    /// Set once a scene change has been requested and never cleared, so only one ChangeScene call
    /// is made per instance.
    /// </summary>
    private bool m_ChangingScene = false;



    //-- Animation ----------------
    /// <summary>
    /// BGM鳴らす
    /// </summary>
    private void PlayBgm()
    {
        SoundMgr.I.PlayBgm(BgmType.DangerDive);
    }

    /// <summary>
    /// タイムスケールを変更する
    /// </summary>
    /// <param name="_value"></param>
    public void ChangeTimeScale(float _value = 0.2f)
    {
        SelnobexTime.SetTimeScale(_value);
    }

    /// <summary>
    /// SortingGroupでゼリーとかの後ろになるように
    /// </summary>
    public void GoBackSort()
    {
        // Order 0 puts this group below any group on the same sorting layer that has a higher
        // order.
        m_RescuredDeepleSort.sortingOrder = 0;
    }

    /// <summary>
    /// 効果音
    /// </summary>
    /// <param name="_seType"></param>
    public void PlaySe(SeType _seType)
    {
        // Both ends of each range are 1.0, so the defaults are full volume and normal pitch unless
        // a case below overrides them.
        float volume = Random.Range(1.0f, 1.0f);
        float pitch = Random.Range(1.0f, 1.0f);

        switch (_seType)
        {
            case SeType.ActBalloon:
                volume = 0.5f;
                break;
            case SeType.Missile:
                volume = 0.4f;
                // Missile plays at 0.4 volume and half pitch, which lowers it by an octave.
                pitch = 0.5f;
                break;
            default:
                break;
        }

        SoundMgr.I.PlaySe(_seType, volume, pitch);
    }


    /// <summary>
    /// ロープ用SE
    /// </summary>
    public void PlayRopeSe()
    {
        // Volume is drawn from 0.15–0.3 and pitch from 0.3–0.8, so repeated creaks vary in
        // loudness and tone.
        float volume = Random.Range(0.15f, 0.3f);
        float pitch = Random.Range(0.3f, 0.8f);

        SoundMgr.I.PlaySe(SeType.CreakRope, volume, pitch);
    }

    /// <summary>
    /// オープニングを終了する時に呼ばれるイベント
    /// </summary>
    public void EndOpeningAnim()
    {
        // Without this guard, a skip followed by the end event would request the same scene change
        // twice.
        if (m_ChangingScene)
        {
            return;
        }
        m_ChangingScene = true;

        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1, false);
    }


    public void SkipTitle()
    {
        if (m_ChangingScene)
        {
            return;
        }
        m_ChangingScene = true;

        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1, false);
    }

}

/*
 * Runs the ending scene. On Start it hides the skip button and dresses the sprite setter with the
 * selected character's looks and backpack color. The public methods are plain entry points that
 * pass sound, music, scene-change and animation requests on to SoundMgr, SceneSelecter and the
 * Animator. Each tap toggles the skip button between hidden and shown; while it is hidden it is
 * also not interactable, so pressing it cannot send the player to base camp.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndingController : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup m_SkipButtonCanvas;
    [SerializeField]
    private DeepleSpriteSetter m_SpriteSetter;

    /// <summary>
    /// True while the skip button is shown; RcvTap flips it on every call.
    /// </summary>
    private bool m_CanSkip;
    private void Start()
    {
        m_SkipButtonCanvas.alpha = 0;
        m_SkipButtonCanvas.interactable = false;

        m_SpriteSetter.SetSprite(GameArchive.I.GetSelectedDeepleParam().m_LooksArray,GameArchive.I.GetSelectedDeepleParam().m_BackPackColor);
    }


    /// <summary>
    /// SE再生。種類によって音量とピッチを変える
    /// </summary>
    public void PlaySe(SeType _type)
    {
        float _volume = 1.0f;
        float _pitch = 1.0f;
        // Types not listed here keep volume and pitch at 1.0.
        switch (_type)
        {
            case SeType.CreakRope:
                _volume = 0.3f;
                _pitch = 0.6f;
                break;
            case SeType.BlockDamage:
                _pitch = 0.6f;
                break;
        }
        SoundMgr.I.PlaySe(_type, _volume, _pitch, 0.0f);
    }
    public void PlayEnv(EnvSoundType _type)
    {
        SoundMgr.I.PlayEnvSe(_type, 1.0f, true);
    }

    public void PlayBgm(BgmType _type)
    {
        SoundMgr.I.PlayBgm(_type, 1.0f, false, 1.0f);

    }
    public void StopBgm()
    {
        SoundMgr.I.StopBgm(1.0f);
    }

    public void PushedSkipButton()
    {
        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1.0f, false);
    }








    /// <summary>
    /// スキップボタンの表示を切り替える。
    /// </summary>
    public void RcvTap()
    {
        if (!m_CanSkip)
        {
            // SetUpdate(true) runs the fade on unscaled time, so it still plays when the time
            // scale is zero.
            m_SkipButtonCanvas.DOFade(1, 0.3f).SetUpdate(true);
            m_SkipButtonCanvas.interactable = true;
            m_CanSkip = true;
        }
        else//ここに来たらスキップボタンを隠す
        {
            m_SkipButtonCanvas.DOFade(0, 0.3f).SetUpdate(true);
            m_SkipButtonCanvas.interactable = false;
            m_CanSkip = false;
        }
    }
    [SerializeField]
    private Animator m_DeepleAnim;
    /// <summary>
    /// Indexed by the DeepleAnim value, so this order must match the enum: Dive plays
    /// "BaseDplGoDown", at index 2.
    /// </summary>
    private string[] m_DeepleAnimClipName = new string[]
    {
        "BaseDplIdle",
        "BaseDplWalk",
        "BaseDplGoDown",
        "BaseDplRest",
    };
    public enum DeepleAnim
    {
        Idle,
        Walk,
        Dive,
        Rest
    }
    public void PlayDeepleAnim(DeepleAnim _anim)
    {
        m_DeepleAnim.Play(m_DeepleAnimClipName[(int)_anim]);
    }
}

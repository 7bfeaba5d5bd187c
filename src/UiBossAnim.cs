/*
 * Plays a boss act animation on the Animator after stopping background music and ambient sound,
 * and switches to the base camp scene when EndAnim is called or when the act type has no
 * animation. The single instance is reached through I.
 */
using DG.Tweening;
using UnityEngine;

public class UiBossAnim : MonoBehaviour
{

    public static UiBossAnim I { get; private set;}
    [SerializeField] Animator m_BossAnim;

    private void Awake()
    {
        // A later copy destroys only this component and leaves the first instance registered.
        if(I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }
    public void StartAnim(BossActType _actType)
    {
        SoundMgr.I.StopBgm();
        SoundMgr.I.StopEnv();
        switch (_actType)
        {
            case BossActType.ShoutAndStep:
                m_BossAnim.Play("BossAct_StepAndShout");
                break;
            case BossActType.FindTheHole:
                m_BossAnim.Play("BossAct_FindTheHole");
                break;
            default:
                SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP ,1f ,false);
                break;
        }

    }
    public void EndAnim()
    {
        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP ,1f ,false);
    }
    public void PlaySe(SeType _type)
    {
        float pitchMltp = 1f;
        if(_type == SeType.BossFootStep)
        {
            // Boss footsteps get a random pitch between 0.8 and 1.2 so repeated steps do not sound
            // identical, while every other effect keeps normal pitch.
            pitchMltp = UnityEngine.Random.Range(0.8f , 1.2f);
        }
        SoundMgr.I.PlaySe(_type , 1f ,pitchMltp);

    }
}

/*
 * Intro sequence for the simulator. IntroStart waits two seconds on unscaled time, then plays the
 * "SimulatorIntro" animation, or returns to base camp if there is no Animator. The other public
 * methods are entry points that show the panel, set the countdown text, play sounds, and switch
 * the flow to diving with the simulator music looping.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiSimulatorIntro : MonoBehaviour
{
    [SerializeField]
    private GameObject m_MainPanel;
    [SerializeField]
    private Text m_CountText;

    public void IntroStart()
    {
        // The final true makes the delay ignore the time scale.
        DOVirtual
            .DelayedCall
            (
                2.0f,
                () =>
                {
                    //シミュレーターモードセットアニメ
                    var _animator = GetComponent<Animator>();
                    if (_animator)
                    {
                        _animator.Play("SimulatorIntro");
                    }
                    else
                    {
                        //アニメが無ければ基地に戻る
                        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1.0f, false);
                    }
                },
                true
            );
    }
    public void VisibleMainPanel(bool _act)
    {
        m_MainPanel.SetActive(_act);
    }


    public void ChangeCountText(int _count)
    {
        m_CountText.text = _count.ToString();

    }

    public void SimulatorStart()
    {
        //潜行開始
        DiveMainFlow.I.ChangeState(DiveFlowState.DIVING);
        SoundMgr.I.PlayBgm(BgmType.Simulator, 1.0f, true, 1.0f);

    }


    //実行SE
    public void PlayDora()
    {
        SoundMgr.I.PlaySe(SeType.HireLegendary, 1);
    }
    public void PlayCountSe()
    {
        SoundMgr.I.PlaySe(SeType.Button_Act, 1);
    }
    public void PlayStartSe()
    {
        SoundMgr.I.PlaySe(SeType.SetSkill, 1);
    }
}

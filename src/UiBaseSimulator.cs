/*
 * Controls the simulator machine panel on the base screen, kept as a single instance in I. Opening
 * scales the panel in, slides the machine graphic up from below, then either shows a one-time
 * tutorial or goes straight to Wait; the tutorial's OK button records that it has been seen. From
 * Wait the player can close, open the leaderboard, or pick a 30- or 50-coin mode, which resets
 * stock and loads the dive scene in simulator mode. State stays None during the opening tweens and
 * is Close during the closing ones.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiBaseSimulator : StateObjectBase<UiBaseSimulator, UiBaseSimulator.State>
{
    public static UiBaseSimulator I { get; private set; }

    // State //
    public enum State
    {
        None = 0,
        Wait = 1,
        Close = 2,
        Tutorial = 3,
    }

    [SerializeField]
    private Transform m_MainPanel;

    [SerializeField]
    private Image m_Filter;

    [SerializeField]
    private RectTransform m_AnimObjRect;

    [SerializeField]
    private CanvasGroup m_TutoCanvas;

    void Awake()
    {
        if (I != null)
        {
            // A second instance destroys only this component, not its GameObject, and the first
            // stays in I.
            Destroy(this);
            return;
        }

        I = this;
    }

    void Start()
    {
        stateList.Add(new StateBaseSimNone(this));
        stateList.Add(new StateBaseSimWait(this));
        stateList.Add(new StateBaseSimClose(this));
        stateList.Add(new StateBaseSimTuto(this));

        stateMachine = new StateMachine<UiBaseSimulator>();

        ChangeState(State.None);
    }

    public void OpenMainPanel()
    {
        if (!IsCurrentState(State.None))
        {
            return;
        }
        // Puts the graphic 600 units below its rest spot at full scale, undoing the squash from a
        // close or the slide-out from a start.
        m_AnimObjRect.anchoredPosition = new Vector2(0f, -600f);
        m_AnimObjRect.transform.localScale = Vector3.one;

        SoundMgr.I.PlaySe(SeType.MemoryStart);

        m_MainPanel.DOScale(1f, 0.5f).SetUpdate(true)
            .OnComplete(() =>
            {
                m_AnimObjRect.DOAnchorPosY(0f, 0.5f).SetUpdate(true)
                .OnComplete(() =>
                {
                    // m_SimDeeple false means the tutorial has not been acknowledged yet;
                    // PushedOkTutorial sets and saves it.
                    if (!LocalDataMgr.I.m_TutorialData.m_SimDeeple)
                    {
                        this.OpenTuto();
                        m_Filter.enabled = true;
                    }
                    else
                    {
                        ChangeState(State.Wait);
                        m_Filter.enabled = true;
                    }

                });
            });
    }

    void OpenTuto()
    {

        m_TutoCanvas.gameObject.SetActive(true);
        // State becomes Tutorial only after the fade-in completes.
        m_TutoCanvas.DOFade(1f, 0.5f).SetUpdate(true)
            .OnComplete(() =>
            {
                ChangeState(State.Tutorial);
            });
    }

    public void PushedOkTutorial()
    {
        // The flag is saved at once, before the 0.5 s fade-out begins.
        LocalDataMgr.I.m_TutorialData.m_SimDeeple = true;
        LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);

        m_TutoCanvas.DOFade(0f, 0.5f).SetUpdate(true)
            .OnComplete(() =>
            {
                m_TutoCanvas.gameObject.SetActive(false);
                ChangeState(State.Wait);
            });
    }

    public void CloseMainPanel()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }
        // Close makes the Wait handlers return while the 0.5 s of closing tweens runs; None is
        // restored at the end so the panel can open again.
        ChangeState(State.Close);
        m_Filter.enabled = false;

        SoundMgr.I.PlaySe(SeType.MemoryMachineClose);

        // The graphic flattens to zero height while widening tenfold, then the whole panel shrinks
        // to zero.
        m_AnimObjRect.DOScale(new Vector3(10f, 0, 1f), 0.2f).SetUpdate(true)
            .OnComplete(() =>
            {
                m_MainPanel.DOScale(0f, 0.3f).SetUpdate(true)
                    .OnComplete(() =>
                    {
                        ChangeState(State.None);
                        BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
                    });
            });

    }

    public void PushCoin30()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }
        // Dropping to None first makes repeated coin presses return at the guard while the scene
        // loads.
        ChangeState(State.None);

        GameArchive.I.ResetStockDep();
        // Coin30 and Coin50 differ only in the mode stored on GameArchive.
        GameArchive.I.m_CurrentSimulatorMode = SIMULATOR_MODE.Coin30;

        this.StartSimulator();
    }

    public void PushCoin50()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }
        ChangeState(State.None);

        GameArchive.I.ResetStockDep();
        GameArchive.I.m_CurrentSimulatorMode = SIMULATOR_MODE.Coin50;

        this.StartSimulator();
    }

    private void StartSimulator()
    {
        // Slides the graphic 600 units above its rest spot while the dive scene is requested.
        m_AnimObjRect.DOAnchorPosY(600f, 1f).SetUpdate(true);

        SoundMgr.I.PlaySe(SeType.MemoryResult);

        GameArchive.I.m_IsDivingSimulator = true;

        SceneSelecter.I.ChangeScene(SCENE.DIVE);
    }

    public void PushRankingButton()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.Button_Act);

        RankingUtility.ShowLeaderboardUI();
    }

    #region State
    public class StateBaseSimNone : State<UiBaseSimulator>
    {
        public StateBaseSimNone(UiBaseSimulator owner) : base(owner)
        {

        }

        public override void Enter()
        {
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }


    public class StateBaseSimWait : State<UiBaseSimulator>
    {
        public StateBaseSimWait(UiBaseSimulator owner) : base(owner)
        {

        }

        public override void Enter()
        {
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }

    public class StateBaseSimClose : State<UiBaseSimulator>
    {
        public StateBaseSimClose(UiBaseSimulator owner) : base(owner)
        {

        }

        public override void Enter()
        {
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }

    public class StateBaseSimTuto : State<UiBaseSimulator>
    {
        public StateBaseSimTuto(UiBaseSimulator owner) : base(owner)
        {

        }

        public override void Enter()
        {
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }
    #endregion
}

/*
 * Runs the settings panel: sliders for music, sound-effect and ambient volume, a language toggle,
 * a quality toggle, a tutorial-reset toggle, an achievements button and a credits sub-panel. A
 * three-state machine (None, Wait, Credit) guards each button and slider handler, so settings only
 * react while the panel is open, and credits only close from Credit. Opening records the current
 * region and volumes; Cancel restores the volumes, and closing checks the tutorial flag and the
 * region to choose between reloading the start scene and tweening the panel shut. Every tween uses
 * SetUpdate(true), so it runs on unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingUI : StateObjectBase<SettingUI, SettingUI.State>
{

    public enum State
    {
        None = 0,
        Wait = 1,
        Credit = 2,
    }

    [SerializeField]
    private Transform m_MainPanel;

    [SerializeField]
    private Image m_CancelFilter;

    public CanvasGroup m_MainPanelCanvas;

    [SerializeField]
    private Transform m_CreditPanel;

    [SerializeField]
    private CanvasGroup m_CreditCanvas;

    [SerializeField]
    private Slider m_BgmSlider;

    [SerializeField]
    private Slider m_SeSlider;
    [SerializeField]
    private Slider m_EnvSlider;

    [SerializeField]
    private Text m_LanguageButtonText;

    [SerializeField]
    private Text m_QualityButtonText;

    /// <summary>
    /// Region captured in OpenSettingPanel; CloseSettingPanel compares it with the current region
    /// to detect a language change.
    /// </summary>
    private REGION m_PreRegion;

    /// <summary>
    /// Volumes captured in OpenSettingPanel, in the same integer units as SoundMgr's user volumes,
    /// so CancelSetting can restore them.
    /// </summary>
    private int m_PreBgmVol = 100;

    private int m_PreSeVol = 100;
    private int m_PreEnvVol = 100;

    /// <summary>
    /// Toggled by PushedTutorialAgain, which also switches the button shadow off while it is set;
    /// when true at close, tutorial data is deleted and the start scene reloads.
    /// </summary>
    private bool m_ResetedTutorial;
    [SerializeField]
    private Shadow m_ResetTutorialButtonShadow;

    // Use this for initialization
    void Start()
    {
        // Added in the same order as the State enum values 0, 1 and 2.
        stateList.Add(new StateSettingNone(this));
        stateList.Add(new StateSettingWait(this));
        stateList.Add(new StateSettingCredit(this));

        stateMachine = new StateMachine<SettingUI>();

        // Bgm,SeSlider
        m_BgmSlider.value = SoundMgr.I.m_BgmUserVol / 100f;
        m_SeSlider.value = SoundMgr.I.m_SeUserVol / 100f;
        m_EnvSlider.value = SoundMgr.I.m_EnvUserVol / 100f;

        this.UpdateLanguageText();
        this.UpdateQualityText();

        ChangeState(State.None);
    }

    public void ChangedBgmVolByUser()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        // The slider value is scaled by 100 and truncated toward zero: 0.5 gives 50, 0.999 gives
        // 99.
        int vol = (int)(m_BgmSlider.value * 100);

        SoundMgr.I.ChangedBgmVolByUser(vol);
    }


    public void PushedLanguageButton()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Act);

        GameArchive.I.ChangeLanguageSetting();

        // The label is refreshed after the toggle so it shows the new region before the setting is
        // saved.
        this.UpdateLanguageText();

        GameArchive.I.SaveLanguageSetting();

    }

    public void UpdateLanguageText()
    {
        // Only JAPANESE shows Japanese; every other region code falls back to English.
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            m_LanguageButtonText.text = "Japanese";
        }
        else
        {
            m_LanguageButtonText.text = "English";
        }
    }

    public void UpdateQualityText()
    {
        bool isHigh = GameArchive.I.IsQualityHigh;

        // The quality label picks its language through RegionIsJapan, while the language label
        // compares RegionCode directly.
        if (GameArchive.I.RegionIsJapan())
        {
            if (isHigh)
            {
                m_QualityButtonText.text = "ハイクオリティ";
            }
            else
            {
                m_QualityButtonText.text = "ロークオリティ";
            }

        }
        else
        {
            if (isHigh)
            {
                m_QualityButtonText.text = "Quality-High";
            }
            else
            {
                m_QualityButtonText.text = "Quality-Low";
            }
        }
    }

    public void PushedQualityButton()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.Button_Act);

        GameArchive.I.ChangePostProcess();

        this.UpdateQualityText();
    }

    public void ChangedSeVolByUser()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        int vol = (int)(m_SeSlider.value * 100);

        SoundMgr.I.ChangedSeVolByUser(vol);
    }

    public void ChangedEnvVolByUser()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        int vol = (int)(m_EnvSlider.value * 100);

        SoundMgr.I.ChangedEnvVolByUser(vol);
    }

    public void SaveSettingData()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.Button_Act);

        // Sound settings are saved on this path; CancelSetting closes without calling
        // SaveSoundSetting.
        SoundMgr.I.SaveSoundSetting();

        this.CloseSettingPanel();
    }

    public void OpenSettingPanel()
    {
        if (!IsCurrentState(State.None))
        {
            return;
        }
        // State moves to Wait before the tweens start, so the panel's controls respond while it is
        // still scaling in.
        ChangeState(State.Wait);

        SoundMgr.I.PlaySe(SeType.OpenPanel);

        // Snapshot used by CancelSetting for the volumes and by CloseSettingPanel for the region.
        m_PreRegion = GameArchive.I.RegionCode;

        m_PreBgmVol = SoundMgr.I.m_BgmUserVol;
        m_PreSeVol = SoundMgr.I.m_SeUserVol;
        m_PreEnvVol = SoundMgr.I.m_EnvUserVol;

        // The filter starts transparent and fades to half opacity over 0.3 s; it only starts
        // blocking raycasts once the fade has finished.
        m_CancelFilter.color = Color.clear;
        m_CancelFilter.enabled = true;
        m_CancelFilter.DOFade(0.5f, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            m_CancelFilter.raycastTarget = true;
        });
        // The panel grows from zero to full scale over the same 0.3 s.
        m_MainPanel.transform.localScale = Vector2.zero;
        m_MainPanel.DOScale(1f, 0.3f).SetUpdate(true);
    }

    public void CancelSetting()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        // Both the sliders and SoundMgr are reset to the snapshot from OpenSettingPanel; only
        // volumes are rolled back here.
        m_BgmSlider.value = m_PreBgmVol / 100f;
        m_SeSlider.value = m_PreSeVol / 100f;
        m_EnvSlider.value = m_PreEnvVol / 100f;

        SoundMgr.I.ChangedBgmVolByUser(m_PreBgmVol);
        SoundMgr.I.ChangedSeVolByUser(m_PreSeVol);
        SoundMgr.I.ChangedEnvVolByUser(m_PreEnvVol);

        SoundMgr.I.PlaySe(SeType.Button_Cancel);

        this.CloseSettingPanel();
    }

    public void CloseSettingPanel()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        // State drops to None first, so a repeated close or cancel returns at the guard.
        ChangeState(State.None);

        // A tutorial reset takes priority over a region change; both go to the start scene, stop
        // music and ambient sound, and skip the closing tween.
        if (m_ResetedTutorial)
        {
            LocalDataMgr.I.DeleteLocalData(LOCAL_DATA.TUTORIAL_DATA);
            SceneSelecter.I.ChangeScene(SCENE.GAME_START);
            SoundMgr.I.StopBgm();
            SoundMgr.I.StopEnv();
        }
        else if (m_PreRegion != GameArchive.I.RegionCode)
        {
            SceneSelecter.I.ChangeScene(SCENE.GAME_START);
            SoundMgr.I.StopBgm();
            SoundMgr.I.StopEnv();
        }
        else
        {
            // Raycast blocking ends at once while the fade plays; BaseMainFlow returns to Wait
            // only after the panel has shrunk to zero.
            m_CancelFilter.raycastTarget = false;
            m_CancelFilter.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                m_CancelFilter.enabled = false;
            });
            m_MainPanel.DOScale(0f, 0.3f).SetUpdate(true).OnComplete(() => BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait));
        }

    }


    public void PushedAchievementButton()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Act);

        RankingUtility.ShowAchievementsUI();
    }

    public void OpenCredit()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Cancel);

        ChangeState(State.Credit);

        m_MainPanelCanvas.DOFade(0f, 0.5f).SetUpdate(true);

        m_CreditCanvas.alpha = 0f;
        m_CreditPanel.gameObject.SetActive(true);
        // The credit panel starts transparent and stretched five times wide, then narrows to
        // normal width while fading in over 0.5 s, as the main panel fades out.
        m_CreditPanel.localScale = new Vector2(5f, 1f);
        m_CreditCanvas.DOFade(1f, 0.5f).SetUpdate(true);
        m_CreditPanel.DOScaleX(1f, 0.5f).SetUpdate(true);

    }

    public void CloseCredit()
    {
        if (!IsCurrentState(State.Credit))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Cancel);

        ChangeState(State.Wait);

        m_MainPanelCanvas.DOFade(1f, 0.5f).SetUpdate(true);

        m_CreditCanvas.DOFade(0f, 0.5f).SetUpdate(true);
        // Reverse of OpenCredit; the panel is deactivated only when the stretch back to five times
        // wide completes.
        m_CreditPanel.DOScaleX(5f, 0.5f)
            .SetUpdate(true)
            .OnComplete(() =>
            {
                m_CreditPanel.gameObject.SetActive(false);
            });
    }

    public void PushedTutorialAgain()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Act);

        // Each press flips the reset flag and the shadow together; nothing is deleted until the
        // panel closes.
        if (m_ResetedTutorial)
        {
            m_ResetedTutorial = false;
            m_ResetTutorialButtonShadow.enabled = true;

        }
        else
        {
            m_ResetedTutorial = true;
            m_ResetTutorialButtonShadow.enabled = false;
        }
    }
}


#region State

public class StateSettingNone : State<SettingUI>
{
    public StateSettingNone(SettingUI owner) : base(owner)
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

public class StateSettingWait : State<SettingUI>
{
    public StateSettingWait(SettingUI owner) : base(owner)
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

public class StateSettingCredit : State<SettingUI>
{
    public StateSettingCredit(SettingUI owner) : base(owner)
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

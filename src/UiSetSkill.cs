/*
 * Runs the skill-setting panel, where learned skills are listed as buttons and dragged onto the
 * equip slots of the selected deeple. OpenPanel rebuilds the buttons, draws the slots and detail
 * text, and enters Tutorial on first use or Wait otherwise. A touch in Wait records the skill id
 * and enters PreHold, whose Execute counts down m_holdTimer; releasing early returns to Wait, and
 * reaching zero enters Holding. ReleaseHolding drops the held skill onto the first slot in range,
 * moving any duplicate aside, saves the deeple data and returns to Wait.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UiSetSkill : StateObjectBase<UiSetSkill, UiSetSkill.SetSkillState>
{
    public static UiSetSkill I {get;private set;}

    public enum SetSkillState { None,Wait,PreHold,Holding,Tutorial}

    [SerializeField] Transform m_panel = null;
    [SerializeField] GameObject m_SkillButtonPrefab = null;
    public Transform m_SkillButtonParent = null;
    public ScrollRect m_ScrolRect = null;
    /// <summary>
    /// One image per equip slot; OpenPanel indexes these by set-list position, so the set list must
    /// not be longer than this array.
    /// </summary>
    [SerializeField] Image[] m_SettingSkillImages = new Image[4];

    [SerializeField] Image m_CanselObj = null;

    [SerializeField] private Image m_SkillIcon = null;
    [SerializeField] ScrollRect m_ScrollRect = null;
    /// <summary>
    /// World positions of the slot images, filled on the first ReleaseHolding and reused
    /// afterwards.
    /// </summary>
    private Vector2[] m_SettingVects = null;
    /// <summary>
    /// Largest distance, in the same world units as the cached positions, between the dragged image
    /// and a slot for a drop to count.
    /// </summary>
    [SerializeField] private float m_SetDistValue = 50f;


    [SerializeField] Text m_SkillName = null;
    [SerializeField] Text m_SkillCT = null;
    [SerializeField] Text m_SkillDetail = null;
    
    [SerializeField] Camera m_UiCam = null;
    [SerializeField] RectTransform m_CnavasRect = null;

    public CanvasGroup m_HoldingSkillImage = null;
    public Image m_HoldingIcon = null;
    public RectTransform m_HoldingImageRect = null;

    [SerializeField] GameObject m_SetSkillTutoObj = null;
    [SerializeField] CanvasGroup m_SetSkillTutoCanvas = null;
    public Image m_HoldFilter = null;
    /// <summary>
    /// Counts down from m_TimeTriggerHold during PreHold; StartTouchSkillButton and PreHold's Enter
    /// both reset it.
    /// </summary>
    public float m_holdTimer = 0;
    public float m_TimeTriggerHold = 0.5f;
    /// <summary>
    /// Id of the skill last touched; it is the skill that gets dropped and the only one whose click
    /// shows details.
    /// </summary>
    private int m_HoldingSkillId = 0;

    private List<UiButtonSkill> m_ButtonSkill = new List<UiButtonSkill>();
    private void Awake()
    {
        if(I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }

    private void Start()
    {
        // States are registered here in Start, in the same order as SetSkillState, and the panel
        // starts in None.
        stateList.Add(new StateSetSkillNone(this));
        stateList.Add(new StateSetSkillWait(this));
        stateList.Add(new StateSetSkillPreHold(this));
        stateList.Add(new StateSetSkillHolding(this));
        stateList.Add(new StateSetSkillTutorial(this));

        stateMachine = new StateMachine<UiSetSkill>();
        ChangeState(SetSkillState.None);
    }

    public void SetSkillInfo(SkillStruct _skillData)
    {
        if(_skillData == null)
        {
            //スキルを使用していないとき
            m_SkillIcon.enabled = false;

            m_SkillName.text = string.Empty;
            m_SkillCT.text = string.Empty;
            string s = string.Empty;
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                s = "スキルを習得していません";
            }
            else
            {
                s = "He has not learned skill";
            }

            m_SkillDetail.text = s;

            return;
        }

        m_SkillIcon.enabled = true;

        //スキル情報の表示
        Entity_SkillParam.Param data = MasterData.I.GetSkillParamFromId(_skillData.id);
        // An unknown id logs an error and returns, so the name, cooldown and detail text from
        // before stay on screen.
        if(data == null)
        {
            Debug.LogError("存在しないスキルです。処理を中断します。");
            return;
        }

        m_SkillIcon.sprite = SkillDefine.GetSkillSprite(_skillData.id);

        if(GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            m_SkillName.text = data.NameJp;
        }
        else
        {
            m_SkillName.text = data.NameEn;
        }

        float timeCt = 0;
        if(data.SkillType == (int)SKILL_TYPE.Passive)
        {
            m_SkillCT.text = "Passive";
        }
        else
        {
            // The cooldown follows the skill level, and any level outside 1 to 3 uses CoolTime1;
            // level 2 with a CoolTime2 of 3.5 shows "CT: 3.5s".
            switch (_skillData.level)
            {
                default:
                case 1:
                    timeCt = data.CoolTime1;
                    break;
                case 2:
                    timeCt = data.CoolTime2;
                    break;
                case 3:
                    timeCt = data.CoolTime3;
                    break;
            }

            m_SkillCT.text = "CT: " + timeCt.ToString() + "s";
        }

 

        if(GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            m_SkillDetail.text = data.DetailJp;
        }
        else
        {
            m_SkillDetail.text = data.DetailEn;
        }
    }
    public void PushedSkillButton(SkillStruct _data)
    {
        if (!IsCurrentState(SetSkillState.Wait))
        {
            return;
        }
        //一緒ならいい
        if (m_HoldingSkillId == _data.id)
        {
            // Reached only when the click matches the id stored by StartTouchSkillButton; a click
            // on any other skill changes nothing.
            SoundMgr.I.PlaySe(SeType.Button_Act, 1f, 1f, 0f);
            SetSkillInfo(_data);
        }
    }

    public void StartTouchSkillButton(SkillStruct _data)
    {
        if (!IsCurrentState(SetSkillState.Wait))
        {
            return;
        }

        m_holdTimer = m_TimeTriggerHold;
        m_HoldingSkillId = _data.id;

        ChangeState(SetSkillState.PreHold);
    }

    public void OffTouchSkillButton(SkillStruct _data)
    {
        if (!IsCurrentState(SetSkillState.PreHold))
        {
            return;
        }

        // A release on a different button from the one being timed leaves PreHold running.
        if(m_HoldingSkillId != _data.id)
        {
            return;
        }

        ChangeState(SetSkillState.Wait);
    }

    public void OpenPanel()
    {
        if (!IsCurrentState(SetSkillState.None))
        {
            return;
        }

        m_CanselObj.enabled = true;

        // Old buttons are destroyed and recreated from the learned-skill list each time the panel
        // opens.
        m_ButtonSkill.Clear();

        foreach (Transform child in m_SkillButtonParent)
        {
            Destroy(child.gameObject);
        }

        DeepleParamater par = GameArchive.I.GetSelectedDeepleParam();
        for (int i = 0; i < par.m_LearnedSkillList.Count; i++)
        {
            GameObject buttonObj = Instantiate(m_SkillButtonPrefab, m_SkillButtonParent, false);
            UiButtonSkill skillButton = buttonObj.GetComponent<UiButtonSkill>();
            m_ButtonSkill.Add(skillButton);
            skillButton.SetSkillButton(par.m_LearnedSkillList[i]);
        }

        //既に使用しているスキルの設定
        for (int i = 0; i < par.m_SetSkillList.Count; i++)
        {
            // A slot value of 0 means empty, so its image is hidden.
            if (par.m_SetSkillList[i] == 0)
            {
                m_SettingSkillImages[i].enabled = false;

            }
            else
            {
                //装備しているスキルの画像設定
                m_SettingSkillImages[i].sprite = SkillDefine.GetSkillSprite(par.m_SetSkillList[i]);
                m_SettingSkillImages[i].enabled = true;

            }
        }

        if (par.m_LearnedSkillList.Count > 0)
        {
            SetSkillInfo(par.m_LearnedSkillList[0]);
        }
        else
        {
            SetSkillInfo(null);
        }

        CheckSettingSkill();

        m_panel.gameObject.SetActive(true);
        // Scrolling is enabled and reset to the top only after the 0.3 s scale-in finishes on
        // unscaled time.
        m_panel.DOScale(1f, 0.3f).SetUpdate(true).OnComplete(()=> {

            m_ScrollRect.verticalNormalizedPosition = 1f;

            m_ScrollRect.enabled = true;
        });


        // The tutorial state blocks clicks, touches and ClosePanel until PushedOkInTutorial moves
        // the panel to Wait.
        if (!LocalDataMgr.I.m_TutorialData.m_SetSkill)
        {
            ChangeState(SetSkillState.Tutorial);
            m_SetSkillTutoObj.SetActive(true);

            m_SetSkillTutoCanvas.DOFade(1f, 0.3f).SetUpdate(true);


        }
        else
        {
            ChangeState(SetSkillState.Wait);
        }
    }

    public void PushedOkInTutorial()
    {
        if (!IsCurrentState(SetSkillState.Tutorial))
        {
            return;
        }

        m_SetSkillTutoCanvas.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(()=> {

            LocalDataMgr.I.m_TutorialData.m_SetSkill = true;

            LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);

            m_SetSkillTutoObj.SetActive(false);
        
        });

        // The state changes at once; saving the tutorial flag and hiding the overlay wait for the
        // fade to end.
        ChangeState(SetSkillState.Wait);

    }

    public void ClosePanel()
    {
        if (!IsCurrentState(SetSkillState.Wait))
        {
            return;
        }

        ChangeState(SetSkillState.None);
        SoundMgr.I.PlaySe(SeType.ClosePanel, 1f, 1f, 0f);

        m_CanselObj.enabled = false;
        // Scrolling is turned off and rewound so the next OpenPanel starts from the top.
        m_ScrollRect.enabled = false;
        m_ScrollRect.verticalNormalizedPosition = 1f;

        UITweener.CloseUiUnscaledTime(m_panel,0f);
    }

    public void ChangeIconSprite()
    {
        m_HoldingIcon.sprite = SkillDefine.GetSkillSprite(m_HoldingSkillId);
    }

    public Vector2 ConvertToUiPos(Vector2 _targetPos)
    {
        Vector2 pos = Vector2.zero;
        // Converts a screen point into the canvas rectangle's local coordinates through the UI
        // camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_CnavasRect, _targetPos, m_UiCam, out pos);

        return pos;
 
    }

    void CheckSettingSkill()
    {
        for(int i = 0; i < m_ButtonSkill.Count;i++)
        {
            bool isPut = false;
            // Marks each button whose skill id currently sits in any of the deeple's slots.
            if(GameArchive.I.GetSelectedDeepleParam().m_SetSkillList.Contains(m_ButtonSkill[i].m_SkillData.id))
            {
                isPut = true;
            }

            if (isPut)
            {
                m_ButtonSkill[i].SetSettingSign(true);
            }
            else
            {
                m_ButtonSkill[i].SetSettingSign(false);
            }
        }
    }

    public void ReleaseHolding()
    {
        //座標を取得してない場合（ユーザーエクスペリエンス上許されない処理だが、、）
        if (m_SettingVects == null)
        {
            // Positions are read once, on the first drop, and not refreshed after that, so later
            // moves of the slot images are not picked up.
            m_SettingVects = new Vector2[4];
            for (int i = 0; i < m_SettingVects.Length; i++)
            {
                m_SettingVects[i] = m_SettingSkillImages[i].GetComponent<RectTransform>().position;
            }
        }

        for (int i = 0; i < m_SettingSkillImages.Length; i++)
        {
            float dist = Vector2.Distance(m_HoldingImageRect.position, m_SettingVects[i]);

            // The first slot in index order that is in range wins; a drop near no slot changes
            // nothing and still returns to Wait. With m_SetDistValue at 50, a distance of 40 sets
            // the skill and 60 does not.
            if (dist <= m_SetDistValue)
            {
                setSkill(i);
                break;
            }
        }

        ChangeState(SetSkillState.Wait);
    }

    void setSkill(int _setNo)
    {
        SoundMgr.I.PlaySe(SeType.SetSkill, 1f, 1f, 0f);

        DeepleParamater par = GameArchive.I.GetSelectedDeepleParam();
        // Any other slot already holding the held skill takes the target slot's old skill: slots
        // [5,7,0,0] with skill 5 dropped on slot 1 become [7,5,0,0], and with it dropped on slot 2
        // they become [0,7,5,0].
        for (int i = 0; i < par.m_SetSkillList.Count; i++)
        {
            if(i == _setNo)
            {
                continue;
            }

            if(par.m_SetSkillList[i] == 0)
            {
                continue;
            }


            if(par.m_SetSkillList[i] == m_HoldingSkillId)
            {
                //同じスキルを被ったときは
                par.m_SetSkillList[i] = par.m_SetSkillList[_setNo];

                if (par.m_SetSkillList[_setNo] != 0)
                {
                    //被りスキルのある箇所と入れ替えてみる
                    m_SettingSkillImages[i].sprite = SkillDefine.GetSkillSprite(par.m_SetSkillList[i]);
                }
                else
                {
                    // The duplicate slot received 0 from an empty target, so its image is hidden.
                    m_SettingSkillImages[i].enabled = false;
                }
            }
        }

        //すでに存在したら交換
        par.m_SetSkillList[_setNo] = m_HoldingSkillId;
        // Deeple data is saved before the slot images and button marks are redrawn.
        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, true);

        m_SettingSkillImages[_setNo].sprite = SkillDefine.GetSkillSprite(m_HoldingSkillId);
        m_SettingSkillImages[_setNo].enabled = true;

        CheckSettingSkill();

    }
}

/// <summary>
/// Empty marker state; the panel's methods test which state is current.
/// </summary>
public class StateSetSkillNone: State<UiSetSkill>
{
    public StateSetSkillNone(UiSetSkill owner) : base(owner)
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

public class StateSetSkillWait : State<UiSetSkill>
{
    public StateSetSkillWait(UiSetSkill owner) : base(owner)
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

public class StateSetSkillTutorial : State<UiSetSkill>
{
    public StateSetSkillTutorial(UiSetSkill owner) : base(owner)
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

public class StateSetSkillPreHold : State<UiSetSkill>
{
    public StateSetSkillPreHold(UiSetSkill owner) : base(owner)
    {
    }

    public override void Enter()
    {
        // Restarts the countdown on every entry into PreHold.
        Owner.m_holdTimer = Owner.m_TimeTriggerHold;
    }

    public override void Execute()
    {
        // Counts down by SelnobexTime.GetRealAddTime on each Execute. At zero the press becomes a
        // drag.
        Owner.m_holdTimer -= SelnobexTime.GetRealAddTime();


        if(Owner.m_holdTimer <= 0)
        {
            Owner.ChangeState(UiSetSkill.SetSkillState.Holding);
        }
    }

    public override void Exit()
    {
    }
}

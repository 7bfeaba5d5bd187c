/*
 * Drives one skill button that shows a skill icon and level and forwards presses and touch events
 * to a skill-setting panel. The panel that receives them depends on the current scene: the base
 * camp UI's panel in BASE_CAMP or the map binder's panel in DiveMap; in any other scene the events
 * are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiButtonSkill : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
    [SerializeField]
    private Image m_SkillIconImage;

    [SerializeField]
    private Text m_SkillLevelText;

    [SerializeField]
    private GameObject m_SettingSign;

    /// <summary>
    /// Set by SetSkillButton and passed to every panel call below.
    /// </summary>
    public SkillStruct m_SkillData;

    public void SetSkillButton(SkillStruct _data)
    {
        m_SkillData = _data;

        Entity_SkillParam.Param skillParam = MasterData.I.GetSkillParamFromId(_data.id);

        // For an unknown id, m_SkillData is still stored, but the icon and level text keep their
        // previous values.
        if (skillParam == null)
        {
            return;
        }
        m_SkillIconImage.sprite = SkillDefine.GetSkillSprite(_data.id);

        // A level at or above the master-data cap shows Max: level 5 with Max_Lv 5 gives Max,
        // level 3 gives Lv.3.
        if (_data.level >= skillParam.Max_Lv)
        {
            m_SkillLevelText.text = "Max";
        }
        else
        {
            m_SkillLevelText.text = "Lv." + _data.level;
        }
    }

    public void SetSettingSign(bool _active)
    {
        m_SettingSign.SetActive(_active);
    }

    public void PushedButton()
    {

        if (SceneSelecter.I.GetCurrentScene() == SCENE.BASE_CAMP)
        {
            BaseMainFlow.I.BaseUi.m_UiSetSkill.PushedSkillButton(m_SkillData);
        }
        // DiveMap(隠しステージ挑戦時)ならば
        else if (SceneSelecter.I.GetCurrentScene() == SCENE.DiveMap)
        {
            MapBinder.I.m_UiSetSkill.PushedSkillButton(m_SkillData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (SceneSelecter.I.GetCurrentScene() == SCENE.BASE_CAMP)
        {
            BaseMainFlow.I.BaseUi.m_UiSetSkill.StartTouchSkillButton(m_SkillData);
        }
        else if (SceneSelecter.I.GetCurrentScene() == SCENE.DiveMap)
        {
            MapBinder.I.m_UiSetSkill.StartTouchSkillButton(m_SkillData);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the button and lifting the pointer both call OffTouchSkillButton, so dragging
        // off ends a touch the same way as releasing.
        if (SceneSelecter.I.GetCurrentScene() == SCENE.BASE_CAMP)
        {
            BaseMainFlow.I.BaseUi.m_UiSetSkill.OffTouchSkillButton(m_SkillData);
        }
        // DiveMap(隠しステージ挑戦時)ならば
        else if (SceneSelecter.I.GetCurrentScene() == SCENE.DiveMap)
        {
            MapBinder.I.m_UiSetSkill.OffTouchSkillButton(m_SkillData);
        }

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (SceneSelecter.I.GetCurrentScene() == SCENE.BASE_CAMP)
        {
            BaseMainFlow.I.BaseUi.m_UiSetSkill.OffTouchSkillButton(m_SkillData);
        }
        else if (SceneSelecter.I.GetCurrentScene() == SCENE.DiveMap)
        {
            MapBinder.I.m_UiSetSkill.OffTouchSkillButton(m_SkillData);
        }
    }
}

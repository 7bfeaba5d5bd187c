/*
 * Shows a popup over a character button and keeps it pinned there every frame. OpenPopUp closes
 * the popup instead when the character is dead. It shows the continue and escape buttons only for
 * a character that is not lost and is past stage level one, on an endless or challenge dive, or
 * has looked at the map.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiDeeplePopUp : MonoBehaviour {
	
	[SerializeField]
	RectTransform m_PopUpPanel;
	[SerializeField]
	GameObject m_ContinueDiveButtonObj;
	[SerializeField]
	GameObject m_EscapeButtonObj;

	// メインUI勢がポップアップについてくる
	[SerializeField]
	Transform m_FollowButtonTrans;
	bool m_IsFollow;

	public void OpenPopUp(int _buttonNo) {
		if (_buttonNo < 0) { return; }
		var param = GameArchive.I.GetSelectedDeepleParam();

		// モブが死んでるならreturn
		if (param.IsDead) {
			ClosePopUp();
			return;
		}

		m_FollowButtonTrans = BaseMainFlow.I.BaseUi.m_DeepleButton[_buttonNo].GetComponent<RectTransform>();
		m_PopUpPanel.position = m_FollowButtonTrans.position;
		// ここからボタンモードを変更
		var stageParam = MasterData.I.GetStageParamFromId(param.m_CurrentStage);

		// 死んでたら
		if (param.IsLost) {
			m_ContinueDiveButtonObj.SetActive(false);
			m_EscapeButtonObj.SetActive(false);
		} else if (stageParam.Level != 1 || param.m_IsEndlessDive || param.m_ChallengeStageArrayNo > -1 || param.m_LookedMap) {
			m_ContinueDiveButtonObj.SetActive(true);
			m_EscapeButtonObj.SetActive(true);
		} else {
			m_ContinueDiveButtonObj.SetActive(false);
			m_EscapeButtonObj.SetActive(false);
		}
		UITweener.OpenUiUnscaledTime(m_PopUpPanel, 0f);
		m_IsFollow = true;
	}

	public void ClosePopUp() {
		UITweener.CloseUiUnscaledTime(m_PopUpPanel, 0f);
		m_IsFollow = false;
	}

	/// <summary>
	/// LateUpdate runs after every Update, so the panel takes the button's position after that
	/// frame's movement.
	/// </summary>
	void LateUpdate() {
		if (m_IsFollow) {
			m_PopUpPanel.position = m_FollowButtonTrans.position;
		}
	}
}

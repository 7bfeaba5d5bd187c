/*
 * Runs the endless dive dialog. Opening it resets both log indices and shows the elder's first
 * pre-dive line, in Japanese or English by region. Each NextLog advances these lines, and the last
 * one switches to Wait, which enables the dive button. Pressing the button in Wait moves on to the
 * after-lines, and running past those starts the dive. Pressing it during PreMessage or
 * AfterMessage shows the skip line and dives at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UiEndlessDive : StateObjectBase<UiEndlessDive, UiEndlessDive.State> {

	public enum State {
		None,
		PreMessage,
		Wait,
		AfterMessage,
	};

	[SerializeField]
	Transform m_MainPanel;

	[SerializeField]
	Image m_CancelFilter;

	[SerializeField]
	Text m_LogText;
	Transform m_TextTransf;


	/// <summary>
	/// Both start at -1 so that the first increment in NextLog reads index 0.
	/// </summary>
	int m_LogNo = -1;
	int m_AfterLogNo = -1;

	[SerializeField, Multiline()]
	string[] m_ElderLogJp;
	[SerializeField, Multiline()]
	string[] m_ElderLogEn;
	[SerializeField, Multiline()]
	string[] m_AfterLogJp;
	[SerializeField, Multiline()]
	string[] m_AfterLogEn;
	[SerializeField, Multiline()]
	string m_SkipLogJp;
	[SerializeField, Multiline()]
	string m_SkipLogEn;

	public Button m_DiveButton;
	public CanvasGroup m_ButtonCanvas;


	void Awake() {

		if (I != null) {
			Destroy(this);
			return;
		} else {
			I = this;
		}

		// ステート追加
		stateList.Add(new StateEndlessNone(this));
		stateList.Add(new StateEndlessPreLog(this));
		stateList.Add(new StateEndlessWait(this));
		stateList.Add(new StateEndlessAfterLog(this));

		stateMachine = new StateMachine<UiEndlessDive>();

		m_TextTransf = m_LogText.transform;
		// Entering PreMessage here already enables the dive button when the elder talk was heard
		// before.
		ChangeState(State.PreMessage);
	}

	public static UiEndlessDive I { get; private set; }

	public void OpenMainPanel() {

		SoundMgr.I.PlaySe(SeType.OpenPanel);
		m_CancelFilter.enabled = true;

		m_LogNo = -1;
		m_AfterLogNo = -1;
		ChangeState(State.PreMessage);
		NextLog();
		UITweener.OpenUiUnscaledTime(m_MainPanel, 0f);
	}

	public void CloseMainPanel() {
		// Waitか、PreMesのステートで時だけ閉じられる
		if(!(IsCurrentState(State.Wait) || IsCurrentState(State.PreMessage))) { return; }

		SoundMgr.I.PlaySe(SeType.ClosePanel);
		// The dive button is disabled and faded out here, and only a later Wait or PreMessage
		// entry turns it back on.
		m_DiveButton.interactable = false;
		m_ButtonCanvas.blocksRaycasts = false;
		m_ButtonCanvas.DOFade(0f, 0.3f).SetUpdate(true);
		m_CancelFilter.enabled = false;
		UITweener.CloseUiUnscaledTime(m_MainPanel, 0f);
		ChangeState(State.None);
		BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
	}

	public void NextLog() {

		// 文字ポップアニメーションのため下げる
		if (m_TextTransf) {
			// The scale drops to zero here and tweens back to one at the end, so each new line
			// pops in.
			m_TextTransf.localScale = Vector3.zero;
		}

		if (IsCurrentState(State.Wait) || IsCurrentState(State.PreMessage)) { // インターバル待機時、スキップ可能時
			SoundMgr.I.PlaySe(SeType.Button_Act);
			m_LogNo++;
			switch (GameArchive.I.RegionCode) {
				case REGION.JAPANESE:
					// In pre-dive, taps past the last line change nothing, so extra taps in Wait
					// leave the last line shown.
					if (m_LogNo <= m_ElderLogJp.Length - 1) {
						m_LogText.text = m_ElderLogJp[m_LogNo];
						// Reaching the last line switches to Wait; for example, with 3 lines the
						// third NextLog, at index 2, does this.
						if (m_LogNo == (m_ElderLogJp.Length - 1)) {
							ChangeState(State.Wait);
						}
					}
					break;
				default:
					if (m_LogNo <= m_ElderLogEn.Length - 1) {
						m_LogText.text = m_ElderLogEn[m_LogNo];
						if (m_LogNo == (m_ElderLogEn.Length - 1)) {
							ChangeState(State.Wait);
						}
					}
					break;
			}
		}
		else if (IsCurrentState(State.AfterMessage)) {
			SoundMgr.I.PlaySe(SeType.Button_Act);
			m_AfterLogNo++;
			switch (GameArchive.I.RegionCode) {
				case REGION.JAPANESE:
					if (m_AfterLogNo <= m_AfterLogJp.Length - 1) {
						m_LogText.text = m_AfterLogJp[m_AfterLogNo];
					} else {
						// One tap after the last after-line starts the dive.
						GoDive();
					}

					break;
				default:
					if (m_AfterLogNo <= m_AfterLogEn.Length - 1) {
						m_LogText.text = m_AfterLogEn[m_AfterLogNo];
					} else {
						GoDive();
					}
					break;
			}
		}
		if (m_TextTransf) {
			m_TextTransf.DOScale(1f, 0.3f).SetUpdate(true);
		}
	}

	void GoDive() {
		// Moving to None first makes further NextLog calls and button presses do nothing beyond
		// the text scale tween.
		ChangeState(State.None);
		LocalDataMgr.I.m_BaseCampData.m_AlreadyEldersTalk = true;
		GameArchive.I.GetSelectedDeepleParam().m_IsEndlessDive = true;
		// Endless dives always run on Hard difficulty.
		GameArchive.I.GetSelectedDeepleParam().m_MyDifficulty = DIFFICULTY.Hard;
		LocalDataMgr.I.Save(LOCAL_DATA.BASECAMP_DATA);
		LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, false);
		BaseMainFlow.I.ChangeState(BaseMainFlow.State.dive);
	}

	public void PushedDIveButton() {
		if (IsCurrentState(State.Wait)) {
			SoundMgr.I.PlaySe(SeType.UnlockFanfare);
			ChangeState(State.AfterMessage);
			NextLog();
		}else if(IsCurrentState(State.AfterMessage) || IsCurrentState(State.PreMessage)) {
			SoundMgr.I.PlaySe(SeType.Button_Act);
			switch (GameArchive.I.RegionCode) {
				case REGION.JAPANESE:
					m_LogText.text = m_SkipLogJp;
					break;
				default:
					m_LogText.text = m_SkipLogEn;
					break;
			}
			GoDive();
		}
	}
}

/*
 * States of the endless dive dialog. Only PreMessage and Wait act on entry, both by making the
 * dive button clickable and fading it in. The others are markers that the dialog's methods check.
 */
using DG.Tweening;
using UnityEngine;

public class StateEndlessNone: State<UiEndlessDive> {
	public StateEndlessNone(UiEndlessDive owner): base(owner) { }

	public override void Enter() {
	}

	public override void Execute() {
	}

	public override void Exit() {
	}
}

public class StateEndlessPreLog: State<UiEndlessDive> {
	public StateEndlessPreLog(UiEndlessDive owner): base(owner) { }

	public override void Enter() {

		// PreMessage enables the button only when the elder talk was already heard, letting the
		// player skip the lines from the start; otherwise the button waits until the Wait state.
		if (LocalDataMgr.I.m_BaseCampData.m_AlreadyEldersTalk) {        // 1日のうち2回目以降はログを流されたくないのでボタンを有効に
			Owner.m_DiveButton.interactable = true;
			Owner.m_ButtonCanvas.blocksRaycasts = true;
			Owner.m_ButtonCanvas.DOFade(1f, 0.3f).SetUpdate(true);
		}
	}

	public override void Execute() {
	}

	public override void Exit() {
		
	}
}

public class StateEndlessWait: State<UiEndlessDive> {
	public StateEndlessWait(UiEndlessDive owner): base(owner) { }

	public override void Enter() {
		Owner.m_DiveButton.interactable = true;
		Owner.m_ButtonCanvas.blocksRaycasts = true;
		Owner.m_ButtonCanvas.DOFade(1f, 0.3f).SetUpdate(true);
	}

	public override void Execute() {
	}

	public override void Exit() {
	}
}

public class StateEndlessAfterLog: State<UiEndlessDive> {
	public StateEndlessAfterLog(UiEndlessDive owner): base(owner) { }

	public override void Enter() {
		
	}

	public override void Execute() {
	}

	public override void Exit() {
	}
}

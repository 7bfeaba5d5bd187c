/*
 * States of the armor shop panel. None and Wait do nothing and serve only as markers checked by
 * the panel's buttons. Tutorial fades the tutorial overlay in on entry and out on exit.
 */
using DG.Tweening;

public class StateCraftManNone: State<UiCraftman> {
	public StateCraftManNone(UiCraftman owner): base(owner) { }

	public override void Enter() {
	}

	public override void Execute() {
	}

	public override void Exit() {
	}
}

public class StateCraftManWait: State<UiCraftman> {
	public StateCraftManWait(UiCraftman owner): base(owner) { }

	public override void Enter() {
	}

	public override void Execute() {
	}

	public override void Exit() {

	}
}

public class StateCraftManTuto: State<UiCraftman> {
	public StateCraftManTuto(UiCraftman owner): base(owner) { }

	public override void Enter() {
		Owner.m_TutoMainObj.SetActive(true);
		Owner.m_TutoMainCanvas.DOFade(1f, 0.3f).SetUpdate(true);
	}

	public override void Execute() {
	}

	public override void Exit() {
		// The done flag is saved and the overlay hidden only once the fade-out has finished.
		Owner.m_TutoMainCanvas.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() => {
			LocalDataMgr.I.m_TutorialData.m_Armor = true;
			LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);
			Owner.m_TutoMainObj.SetActive(false);
		});
	}
}

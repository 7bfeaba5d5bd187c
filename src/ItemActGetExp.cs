/*
 * Grants experience as a percentage of the selected Deeple's current level span, then removes the
 * item.
 */
using UnityEngine;

public class ItemActGetExp : ItemActBase {

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.ActWonderItem);	// セーフならSE鳴らす

		// 現在レベルを取得
		int l_level = GameArchive.I.GetSelectedDeepleParam().m_Level;
		int l_prevNextExp = MasterData.I.GetLevelParamFromLevel(l_level - 1).NextExp;
		int l_nowNextExp = MasterData.I.GetLevelParamFromLevel(l_level).NextExp;
		int l_differenceNextExp = l_nowNextExp - l_prevNextExp;
		// With thresholds of 300 and 500 the gap is 200, so a _value of 25 gives 50 exp. The int
		// cast drops any fraction.
		int l_exp = (int)((l_differenceNextExp*_value)/100);
		DiveManager.I.GetExp(l_exp);

		Destroy(this.gameObject);

		base.SetParam (_value, _timer);
	}

	public override void TimeOut()
	{
		Destroy(this.gameObject);
		base.TimeOut ();
	}
}

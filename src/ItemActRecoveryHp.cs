/*
 * Heals HP by _value times the dive's bandage multiplier, plays an effect and removes itself after
 * the effect's duration.
 */
using UnityEngine;

public class ItemActRecoveryHp : ItemActBase {

	[SerializeField] ParticleSystem m_effect;

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.Recovery);	// セーフならSE鳴らす

		_value *= DiveManager.I.m_IsAddBandage;
		// Example: 30 times 1.5 heals 45. The int cast drops any fraction.
		DiveManager.I.RcvHP((int)_value);
		m_effect.Play();

		Destroy(this.gameObject, m_effect.main.duration);
		base.SetParam (_value, _timer);
	}
}

/*
 * Recovers stamina by _value, plays an effect and destroys the object once the effect's configured
 * duration has passed.
 */
using UnityEngine;

public class ItemActRecoveryStamina : ItemActBase {

	[SerializeField] ParticleSystem m_effect;

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.Recovery);	// セーフならSE鳴らす

		DiveManager.I.RcvStamina( _value );
		m_effect.Play();

		Destroy(this.gameObject, m_effect.main.duration);
		base.SetParam (_value, _timer);
	}
}

/*
 * Recovers skill cooldown by _value through DiveSkillManager, plays an effect and removes itself
 * when the effect's configured duration ends.
 */
using UnityEngine;

public class ItemActRecoveryCT : ItemActBase {

	[SerializeField] ParticleSystem m_Effect;

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.Recovery);	// セーフならSE鳴らす

		DiveSkillManager.I.RecovCT( _value );
		m_Effect.Play();

		Destroy(this.gameObject, m_Effect.main.duration);
		base.SetParam (_value, _timer);
	}

	public override void TimeOut()
	{
		Destroy(this.gameObject);
		base.TimeOut ();
	}
}

/*
 * Minimal item action: it plays a sound and an effect on SetParam, applies no game effect, and
 * destroys itself on TimeOut.
 */
using UnityEngine;

public class ItemActTemplate : ItemActBase {

	[SerializeField] ParticleSystem m_Effect;

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.Recovery);	// セーフならSE鳴らす
		m_Effect.Play();

		base.SetParam (_value, _timer);
	}

	public override void TimeOut()
	{
		Destroy(this.gameObject);
		base.TimeOut ();
	}
}

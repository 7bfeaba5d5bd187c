/*
 * Lightning strike whose hit window and lifetime both grow with _value times the dive's lightning
 * rate.
 */
using UnityEngine;

public class ItemActLightning : ItemActBase {

	[SerializeField] ParticleSystem m_Effect;
	[SerializeField] BoxCollider2D m_Coll;

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.Lightning);	// セーフならSE鳴らす

		_value *= DiveManager.I.m_NowParam.AddLightningRate;

		m_Coll.enabled = true;
		m_Effect.Play();

		// With a scaled _value of 2, hits stop after 0.4 s and the object goes at 1.2 s.
		Invoke( "CollOff", 0.2f*_value );
		Destroy( this.gameObject, 0.6f*_value );
		base.SetParam (_value, _timer);
	}

	void CollOff()
	{
		m_Coll.enabled = false;
		m_Effect.Stop();
	}

	public override void TimeOut()
	{
		Destroy(this.gameObject);
		base.TimeOut ();
	}
}

/*
 * Circular lightning burst sized by _value times the dive's lightning rate. It hits for 0.5 s and
 * lasts as long as its effect's configured duration.
 */
using UnityEngine;

public class ItemActLightningVolt : ItemActBase {

	[SerializeField] ParticleSystem m_Effect;
	[SerializeField] CircleCollider2D m_Coll;

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.LightningVolt);	// セーフならSE鳴らす

		_value *= DiveManager.I.m_NowParam.AddLightningRate;

		// The uniform scale also enlarges the circle collider, so stronger bursts reach further.
		this.transform.localScale = new Vector3(_value,_value,_value);
		m_Coll.enabled = true;
		Invoke("CollOff",0.5f);

		Destroy(this.gameObject, m_Effect.main.duration);

		base.SetParam (_value, _timer);
	}

	void CollOff()
	{
		m_Coll.enabled = false;
	}

	public override void TimeOut()
	{
		Destroy(this.gameObject);
		base.TimeOut ();
	}
}

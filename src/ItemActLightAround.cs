/*
 * Single light-radius item. SetParam widens the night view to _value and plays an effect. TimeOut
 * closes the light and destroys the object.
 */
using UnityEngine;
using KoganeUnityLib;


public class ItemActLightAround : ItemActBase {

	private static ItemActLightAround m_Instance = null;
	public static ItemActLightAround I
	{
		get{ return m_Instance; }
	}

	[SerializeField] ParticleSystem m_Effect;

	void Awake()
	{
		// 二重になっていたら消しとく
		if( m_Instance != null )
		{
			// A new pickup replaces the old one. The old one's TimeOut closes the light and
			// destroys it before this instance takes over.
			I.TimeOut();
			GameObject.Destroy( m_Instance.gameObject );
		}
		m_Instance = this;
	}


	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.LightAround);	// セーフならSE鳴らす

		DeepleLight.I.SetNightViewSize(_value);
		m_Effect.Play();

		base.SetParam (_value, _timer);
	}

	public override void TimeOut()
	{
		DeepleLight.I.LightOpenOrClose(false);

		Destroy(this.gameObject);
		base.TimeOut ();
	}
}

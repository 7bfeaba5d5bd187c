/*
 * Single night-vision item. SetParam starts night vision on DeepleLight, and TimeOut only runs the
 * base handling.
 */
using UnityEngine;

public class ItemActNightVision : ItemActBase {

	private static ItemActNightVision m_Instance = null;
	public static ItemActNightVision I
	{
		get{ return m_Instance; }
	}

	// Use this for initialization
	void Awake()
	{
		// 二重になってたら、消去
		if( m_Instance != null ){ Destroy(this.gameObject);	return;}
		// A later duplicate destroys its own object and leaves the first instance in place.
		m_Instance = this;
	}

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.ActWonderItem);	// セーフならSE鳴らす

		DeepleLight.I.StartNightVision();

		base.SetParam (_value, _timer);
	}

	public override void TimeOut()
	{
		base.TimeOut ();
	}
}

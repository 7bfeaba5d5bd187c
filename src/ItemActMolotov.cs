/*
 * Thrown fire bottle. SetParam clones extra fire objects and throws it forward and upward.
 * StartFire, which Update also calls when the bottle leaves the span between the enemy spawn
 * points, stops it and lights m_FireNum flames 0.2 s apart. After 5 world-speed units, EndFire
 * puts them out in the same order, and the object is destroyed when the last goes dark.
 */
using UnityEngine;

public class ItemActMolotov : ItemActBase {

	[SerializeField] SpriteRenderer m_MolotovSpriteR;
	[SerializeField] ParticleSystem m_BreakMolotovEffect;
	[SerializeField] Rigidbody2D m_Rigid;
	[SerializeField] Transform m_Transf;
	[SerializeField] CircleCollider2D m_SensorColl;
	[SerializeField] GameObject m_FireCloneBase;
	
	[SerializeField] GameObject[] m_FireEffect = new GameObject[0];
	int m_FireNum;
	float m_FireTimer;
	int m_ControllNo;

	public override void SetParam(float _value, int _timer)
	{
		// The int cast truncates _value to the flame count. Slot 0 gets no clone, and m_FireEffect
		// needs at least m_FireNum entries.
		m_FireNum = (int)_value;
		for( int i = 1; i < m_FireNum; ++i )
		{
			Instantiate(m_FireCloneBase,m_FireEffect[i].transform,false);
		}
		SoundMgr.I.PlaySe(SeType.ThrowDownItem);	// セーフならSE鳴らす

		// デープルの向き方向に入射させる
		SIDE side = PlayerController.I.GetDeepleVect();
		int l_dir = 0;
		if( side == SIDE.RIGHT ) l_dir = 1;
		else l_dir = -1;
		m_Rigid.AddForce( new Vector2(l_dir,0.5f)	* 20.0f, ForceMode2D.Impulse );

		m_SensorColl.enabled = true;

		base.SetParam (_value, _timer);
	}

	void Update()
	{
		// Until SetParam sets a positive count, Update does nothing.
		if( m_FireNum <= 0){ return; }

		// 点火中
		if( m_FireTimer > 0 )
		{
			m_FireTimer -= SelnobexTime.GetWorldSpeed();
			if( m_FireTimer <= 0 )
			{
				// Pushing the timer below zero stops the countdown, so EndFire runs once per
				// lighting.
				m_FireTimer = -1;
				EndFire();
			}
		}

		// 一応範囲外に消えたら消すか
		if( m_Transf == null ){ return; }
		// By these comparisons, spawn point 1 is the left bound and 0 is the right. Nulling
		// m_Transf stops this check after the first exit.
		if(	m_Transf.position.x < EnemyManager.I.m_SpawnPoses[1].position.x ||
			m_Transf.position.x > EnemyManager.I.m_SpawnPoses[0].position.x )
		{
			m_Transf = null;
			StartFire();
		}
	}

	/// <summary>
	/// 炎スタート
	/// </summary>
	public void StartFire()
	{
		m_SensorColl.enabled = false;
		m_MolotovSpriteR.enabled = false;
		m_Transf = null;
		m_Rigid.velocity = Vector3.zero;
		m_Rigid.Sleep();
		SoundMgr.I.PlaySe(SeType.BreakCrystal);	// セーフならSE鳴らす

		m_BreakMolotovEffect.Play();

		m_FireTimer = 5.0f;
		for( int i = 0; i < m_FireNum; ++i )
		{
			// i/5 spaces the calls, so 3 flames light at 0, 0.2 and 0.4 s. Each call lights slot
			// m_ControllNo, not i.
			float l_delay = i/5.0f;
			Invoke("SetActiveFire",l_delay);
		}
	}

	/// <summary>
	/// エフェクト消火
	/// </summary>
	void EndFire()
	{
		// Reset so putting out the flames walks the slots from 0, as lighting did.
		m_ControllNo = 0;
		for( int i = 0; i < m_FireNum; ++i )
		{
			float l_delay = i/5.0f;
			Invoke("SetActiveFireFalse",l_delay);
		}
	}

	/// <summary>
	/// 炎アクティブ化
	/// </summary>
	void SetActiveFire()
	{
		SoundMgr.I.PlaySe(SeType.EnemyDeath);	// セーフならSE鳴らす

		m_FireEffect[m_ControllNo ].SetActive(true);
		++ m_ControllNo;
		// Wrapping back to 0 leaves the index ready for EndFire.
		if(m_ControllNo >= m_FireNum){ m_ControllNo = 0;}
	}

		
	/// <summary>
	/// 炎を非アクティブ化
	/// </summary>
	void SetActiveFireFalse()
	{
		m_FireEffect[m_ControllNo ].SetActive(false);
		++ m_ControllNo;
		// The object goes once the last slot is dark.
		if(m_ControllNo >= m_FireNum){ Destroy(this.gameObject); }
	}

	public override void TimeOut()
	{
		Destroy(this.gameObject);
		base.TimeOut ();
	}
}

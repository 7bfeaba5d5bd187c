/*
 * Homing missile. SetParam caches components, targets the nearest "EnemyWeak" object and launches
 * it toward the Deeple's facing side. Until detonation, Update counts down a timer in world-speed
 * units and turns the velocity toward the target a limited step at a time. When it holds no
 * target, it searches again. ActiveBomb stops the missile, swaps the sensor for the attack
 * collider and plays the blast, and DestroyMissile removes it 2 seconds later.
 */
using UnityEngine;
using KoganeUnityLib;
using DG.Tweening;

public class ItemActMissile : ItemActBase {

	[SerializeField] ParticleSystem m_SmokeEffect;
	[SerializeField] ParticleSystem m_BombEffect;
	[SerializeField] CircleCollider2D m_SensorColl;		// 敵センサー
	[SerializeField] CircleCollider2D m_AttackColl;	// 攻撃用当たり判定
	[SerializeField] SpriteRenderer m_MissileSpriteR;	// ミサイルスプラ
	[SerializeField] Rigidbody2D m_MissileRigid;		// ミサイルのリジェット

	EnemySensor m_EnemySensor;		// 敵センサー
	Transform m_MissileTransf;		// ミサイルのトランスフォーム
	[SerializeField] Transform m_TargetTransf;		// ターゲットのトランスフォーム
	/// <summary>
	/// Set by ActiveBomb. Once true, Update's timer and steering stop, so Update triggers
	/// ActiveBomb at most once.
	/// </summary>
	bool m_ActivatedBomb;
	[SerializeField] float m_RoteSpeed = 1f;		// 方向転換速度
	[SerializeField] float m_MoveSpeed = 1f;		// 移動速度
	/// <summary>
	/// Counted down each frame by SelnobexTime.GetWorldSpeed(), not by seconds.
	/// </summary>
	float m_MissileTimer = 10.0f;		// ミサイル存在時間

	public override void SetParam(float _value, int _timer)
	{
		// These references must be cached before Update steers or ActiveBomb runs, because both
		// use them.
		m_MissileTransf = this.transform;	// トランスフォーム更新
		m_EnemySensor = GetComponent<EnemySensor>();	// 敵センサースクリプト

		SoundMgr.I.PlaySe(SeType.Missile,0.4f,0.5f);	// セーフならSE鳴らす

		// ターゲット設定
		SetTarget();

		// 飛ばす方向を設定
		SIDE l_side = PlayerController.I.GetDeepleVect();
		if( l_side == SIDE.RIGHT )
		{
			// Starts at 1 unit per second. Once a target is held, Update replaces this with
			// m_MoveSpeed along the steered heading.
			m_MissileRigid.velocity = Vector2.right;
		}
		else
		{
			m_MissileRigid.velocity = Vector2.left;
			m_MissileSpriteR.transform.localRotation = Quaternion.Euler(180f,0f,-45f);
		}

		m_SmokeEffect.Play();

		base.SetParam (_value, _timer);
	}

	/// <summary>
	/// ターゲットの設定
	/// </summary>
	void SetTarget()
	{
		// When nothing is found, m_TargetTransf is left as it was, and Update calls this again
		// next frame.
		GameObject[] l_enemys = GameObject.FindGameObjectsWithTag("EnemyWeak");	// 敵を検索

		// 検知した敵がいなかったら終了
		if( l_enemys.Length <= 0 ) return;

		int l_minIndex = 0;
		// The huge starting distance lets the first enemy win. On a tie, the earlier index is
		// kept.
		float l_minRange = 1000000000f;
		for( int i = 0; i < l_enemys.Length; ++i )
		{
			float l_dis = Vector2.Distance( m_MissileTransf.position, l_enemys[i].transform.position );		// 距離を計算
			if( l_dis < l_minRange)  
			{
				l_minRange = l_dis;		// 最短距離を更新
				l_minIndex = i;	// 番目を更新
			}
		}
		m_TargetTransf = l_enemys[l_minIndex].transform;
	}

	/// <summary>
    /// 移動方向取得
    /// </summary>
    private float Direction
    {
        // The current velocity's heading in degrees, from -180 to 180, where 0 points right.
        get{ return Mathf.Atan2( m_MissileRigid.velocity.y, m_MissileRigid.velocity.x ) * Mathf.Rad2Deg; }
    }

	void Update()
	{
		// 倒しきれなかったので自爆
		if( !m_ActivatedBomb )
		{
			// The timer drops with world speed, so slowed time delays the self-detonation.
			m_MissileTimer -= SelnobexTime.GetWorldSpeed ();
			if( m_MissileTimer < 0 )
			{
				ActiveBomb();
			}
		}

		// 自爆前のみ移動
		if( !m_ActivatedBomb )
		{
			// ターゲットを検知できていたら
			if( m_TargetTransf )
			{
				// 回転
				m_MissileTransf.localRotation = Quaternion.Euler(new Vector3(0f,0f, Direction));
				
				Vector3 l_heading = m_TargetTransf.position - this.m_MissileTransf.position;
				var l_targetAngle = Mathf.Atan2(l_heading.y, l_heading.x) * Mathf.Rad2Deg;
				// DeltaAngle gives the shortest signed turn. A heading of 170 toward a target at
				// -170 turns +20, not -340.
				var l_deltaAngle = Mathf.DeltaAngle(this.Direction, l_targetAngle);
				var l_newDir = this.Direction;
	
				// The heading changes by at most this step per tick. With a step of 10, a 4-degree
				// gap is left as is to avoid overshooting, and a 30-degree gap turns by 10.
				var l_deltaDir = m_RoteSpeed * SelnobexTime.GetWorldSpeed ();

				// 目標との角度が（旋回速度）未満の場合は旋回しない
				if( Mathf.Abs( l_deltaAngle ) < l_deltaDir ){}
				else if(0 < l_deltaAngle) l_newDir += l_deltaDir;
				else l_newDir -= l_deltaDir;

				// The speed is reset to m_MoveSpeed on every steering tick.
				SetVelocity( l_newDir, m_MoveSpeed);
			}
			// ターゲットが見つかってなかったら、再検索
			else
			{
				// A destroyed target tests false in the check above, so a new nearest enemy is
				// sought.
				SetTarget();
			}
		}
	}

	/// <summary>
    /// 進行方向と速さからvelocityを作る
    /// </summary>
    private void SetVelocity(float direction, float speed)
    {
        var x = Mathf.Cos(Mathf.Deg2Rad * direction) * speed;
        var y = Mathf.Sin(Mathf.Deg2Rad * direction) * speed;
        m_MissileRigid.velocity = new Vector2(x, y);
    }


	/// <summary>
	/// ミサイルの起爆
	/// </summary>
	public void ActiveBomb()
	{
		SoundMgr.I.PlaySe(SeType.ActivateBomb);	// セーフならSE鳴らす

		m_MissileRigid.velocity = Vector3.zero;	// 移動を制止
		m_EnemySensor.enabled = false;			// センサー機能停止
		m_MissileSpriteR.enabled = false;		// ミサイルスプライト停止
		m_SensorColl.enabled = false;			// センサー判定停止
		m_AttackColl.enabled = true;			// 敵への攻撃判定オン
		m_ActivatedBomb = true;					// 起爆済に
		m_SmokeEffect.Stop();					// 煙エフェクトストップ
		m_BombEffect.Play();					// 爆発エフェクトスタート

		// 2秒後にミサイル本体は消す
		Invoke("DestroyMissile",2f);
	}

	/// <summary>
	/// ミサイルのオブジェクト破壊
	/// </summary>
	public void DestroyMissile()
	{
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Removes the missile at once, whether or not it has detonated.
	/// </summary>
	public override void TimeOut()
	{
		Destroy(this.gameObject);
		base.TimeOut ();
	}
}

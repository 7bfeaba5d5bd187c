/*
 * A memory pickup the player collects once while diving: the touch disables its collider, plays a
 * sound, hands its DeepleMemoryData to DiveManager and starts a vanish animation with particles,
 * and EndAnim destroys the object. SetDeepleSoul supplies the data and the looks.
 */
using UnityEngine;
using DG.Tweening;

public class DeepleMemoryObj : MonoBehaviour
{
	DeepleMemoryData m_MyMemory;
	[SerializeField]
	ParticleSystem[] m_Effect = null;
	[SerializeField]
	Animator m_Anim = null;
	[SerializeField]
	SpriteRenderer[] m_LooksSprite;
	[SerializeField]
	CircleCollider2D m_Coll = null;

	/// <summary>
	/// 触れた時に
	/// </summary>
	/// <param name="_coll"></param>
	private void OnTriggerEnter2D(Collider2D _coll)
	{
		if ( _coll.tag == "Player" )
		{
			// Touches outside the DIVING state are ignored and leave the collider on, so a later
			// touch can still collect it.
			if ( !DiveMainFlow.I.IsCurrentState( DiveFlowState.DIVING ) )
			{
				return;
			}

			// 当たり判定を切る
			m_Coll.enabled = false;
			// アンロック音再生
			SoundMgr.I.PlaySe( SeType.ActWonderItem );

			// 記憶開放
			DiveManager.I.GetDeepleMemory( m_MyMemory );
			// 消えていく演出
			StartAnim();
		}
	}

	/// <summary>
	/// たまーを消したり
	/// </summary>
	void StartAnim()
	{
		// とりあえず適当に作ったアニメーションを再生
		m_Anim.Play( "GetDeepleMemory" );
		// 破片を散らばらせる
		for (int i = 0; i < m_Effect.Length; ++i)
		{
			m_Effect[ i ].Play();
		}
	}
	/// <summary>
	/// そのたまーのステータスを決める
	/// </summary>
	/// <param name="_memory"></param>
	public void SetDeepleSoul(DeepleMemoryData _memory)
	{
		m_MyMemory = _memory;

		// Each burst size is half the stat, capped to 0..3, e.g. a stat of 8 gives 3; m_Effect
		// needs at least three entries.
		m_Effect[0].startSize = Mathf.Clamp( _memory.MemoryTalent/2, 0, 3 );
		m_Effect[1].startSize = Mathf.Clamp( _memory.MemorySkill/2, 0, 3 );
		m_Effect[2].startSize = Mathf.Clamp( _memory.MemoryItem/2, 0, 3 );

		for (int i = 0; i < _memory.LooksList.Length; ++i)
		{
			if ( i == (int)DEEPLE_LOOKS_ELEMENT.Body )
			{
				// 顔は読み込めないので
				continue;
			}

			// Sprites are paired by index, so m_LooksSprite needs as many entries as LooksList.
			m_LooksSprite[i].sprite = LoadResource.LoadAt<Sprite>(ResourcePath.GetDeepleLooksSpritePath((DEEPLE_LOOKS_ELEMENT)i,_memory.LooksList[i]));
		}
	}

	/// <summary>
	/// アニメーションで呼ばれる
	/// </summary>
	public void EndAnim()
	{
		Destroy(this.gameObject);
	}
}

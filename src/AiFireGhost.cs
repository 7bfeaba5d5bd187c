/*
 * Ghost enemy that keeps moving toward points around a dummy player transform, and can grow and
 * speed up. The target alternates between a point within 1 unit of the player and a point offset
 * by EnemyTargetRandomOffset. StateEnemyFireMove calls Move and then UpdateTimer each tick. Move
 * steps toward m_TargetPos, and UpdateTimer counts m_UpdateTime down, picking a new target once it
 * runs out. m_CloseNow is shared by both: it selects the target kind in SetTargetPos and the step
 * speed in Move.
 */
using UnityEngine;

public class AiFireGhost : StateObjectBase<AiFireGhost, AiFireGhost.State>
{
    private Transform m_MyTransf;
    [SerializeField]
    private float m_MoveSpeed;
    /// <summary>
    /// Starts at 0, so the first UpdateTimer call picks a target at once. Until then m_TargetPos is
    /// the origin, which the first Move call heads toward.
    /// </summary>
    private float m_UpdateTime = 0;

    private Vector2 m_TargetPos = Vector2.zero;

    // インスペクタから操作
    [SerializeField]
    private float m_TimeUpdateMoveStop = 1f;
    [SerializeField]
    private float m_AddBig = 0.5f;

    /// <summary>
    /// Starts true, so the first target chosen is the point within 1 unit of the dummy player.
    /// </summary>
    private bool m_CloseNow = true;

    public enum State
    {
        Move
    }

    private void Start()
    {
        m_MyTransf = this.transform;

        stateList.Add(new StateEnemyFireMove(this));

        stateMachine = new StateMachine<AiFireGhost>();
        ChangeState(State.Move);

        // 難易度速さ変更
        float speedRate = 1f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                speedRate = 0.9f;
                break;
 
            case DIFFICULTY.Hard:
                speedRate = 1.2f;
                break;
        }
        m_MoveSpeed *= speedRate;
    }

    public void UpdateTimer()
    {
        if( m_UpdateTime > 0f )
        {
            // Counts down by the world speed each tick. With m_TimeUpdateMoveStop at 1, a new
            // target is picked on the tick after the summed world speed reaches 1.
            m_UpdateTime -= SelnobexTime.GetWorldSpeed(); 
        }
        else
        {
            SetTargetPos();
        }
    }

    // 大きくなる
    public void GetBig()
    {
        // Growth stops once x scale reaches 3. With the default step of 0.5 from scale 1, that
        // happens after four calls, and each call also adds 1 to the speed.
        if (m_MyTransf.localScale.x >= 3f)
        {
            return;
        }
        Vector3 nowLocalScale = m_MyTransf.localScale;
        nowLocalScale.x += m_AddBig;
        nowLocalScale.y += m_AddBig;
        nowLocalScale.z += m_AddBig;
        m_MyTransf.localScale = nowLocalScale;

        // スピードアップ
        m_MoveSpeed ++;
    }

    // ステート移動
    // ------------------------------------------
    public void Move()
    {
        if( IsCurrentState( State.Move ) )
        {
            if (m_CloseNow)
            {
                m_MyTransf.position = Vector2.MoveTowards(m_MyTransf.position, m_TargetPos, m_MoveSpeed * SelnobexTime.GetWorldSpeed());
            }
            else
            {
                // After the near target is chosen m_CloseNow is false, so the ghost approaches
                // that point at a third of its speed. It approaches the offset target at full
                // speed.
                m_MyTransf.position = Vector2.MoveTowards(m_MyTransf.position, m_TargetPos, m_MoveSpeed / 3f * SelnobexTime.GetWorldSpeed());
            }
        }
    }

    private void SetTargetPos()
    {
        if (m_CloseNow)
        {
            Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
            // The Vector3 sum is assigned to a Vector2, which drops the z component.
            m_TargetPos = DiveManager.I.GetDummyPlayerTransf().position + offset;
            m_CloseNow = false;
        }
        else
        {
            m_TargetPos = DiveManager.I.GetDummyPlayerTransf().position;
            m_TargetPos += EnemyDefine.EnemyTargetRandomOffset();
            m_CloseNow = true;
        }
        m_UpdateTime = m_TimeUpdateMoveStop;
    }
}

public class StateEnemyFireMove : State<AiFireGhost>
{
	public StateEnemyFireMove( AiFireGhost owner ) : base( owner )
	{
	}

	public override void Enter()
	{
	}

	public override void Execute()
	{
        Owner.Move();
        Owner.UpdateTimer();
    }

	public override void Exit()
	{
	}
}

/*
 * Enemy that walks side to side between the spawn limits until the player comes close, then plays
 * an attack that can charm the player. Moving, driven by the Move state, translates the enemy and
 * reverses it at each limit. PlayerCome switches to Attack and starts the attack animation. The
 * sound, collider and CollYodare methods are public and called from outside this class. CollYodare
 * applies the charm debuff only while in Attack.
 */
using UnityEngine;

public class AiGentle : StateObjectBase<AiGentle, AiGentle.State>
{
    // 本体
    private Transform m_ThisTransf;

    private Animator m_Anim;

    [SerializeField]
    private float m_MoveSpeed;

    // 移動方向
    private int m_MoveX = 1;

    // アタックコライダー
    [SerializeField]
    private BoxCollider2D m_AttackColl;

    private float m_DebuffTime = 10f;

    public enum State
    {
        Move,
        Attack,
    }
    private void Start()
    {
        m_Anim = this.GetComponent<Animator>();
        m_ThisTransf = this.GetComponent<Transform>();

        stateList.Add(new AiGentleMove(this));
        stateList.Add(new AiGentleAttack(this));

        stateMachine = new StateMachine<AiGentle>();

        // Half the instances start walking left, with m_MoveX at -1.
        if( Random.Range( 0, 2 ) == 1 )
        {
            m_MoveX *= -1;
        }

        ChangeState(State.Move);
    }

    // ステート移動処理
    public void Moving()
    {
        m_ThisTransf.Translate(m_MoveSpeed * m_MoveX * SelnobexTime.GetWorldSpeed(), 0, 0);

        // The direction flips only after the enemy passes a limit, so it can end up one step
        // beyond ±EnemySpawnVectMaxX before turning back.
        if (m_MoveX < 0)
        {
            if (m_ThisTransf.position.x < -EnemyDefine.EnemySpawnVectMaxX)
            {
                m_MoveX *= -1;
            }
        }
        else
        {
            if (m_ThisTransf.position.x > EnemyDefine.EnemySpawnVectMaxX)
            {
                m_MoveX *= -1;
            }
        }
    }

    // プレイヤーが近づいた
    public void PlayerCome()
    {
        // Ignored unless in Move, so the sound and animation start only once per approach.
        if( !IsCurrentState( State.Move ) ) return;
        SoundMgr.I.PlaySe(SeType.Elevator, 0.4f, 1.2f);
        m_Anim.Play("GentleAttack");
        ChangeState(State.Attack);
    }

    public void PlayKissSound()
    {
        SoundMgr.I.PlaySe(SeType.Kiss, 1f, 1f);
    }
    public void PlayKissEndSound()
    {
        SoundMgr.I.PlaySe(SeType.Button_Cancel, 1.2f, 1f);
    }

    public void PlayAttackEndSound()
    {
        SoundMgr.I.PlaySe(SeType.ThrowDownItem, 1f, 1f);
    }

    public void AttackCollOn()
    {
        m_AttackColl.enabled = true;
    }

    public void AttackCollOff()
    {
        m_AttackColl.enabled = false;
    }

    // 魅了かける
    public void CollYodare()
    {
        if (!IsCurrentState(State.Attack)) return;
        // The debuff lasts m_DebuffTime. That value is fixed at 10 here and is not exposed in the
        // Inspector.
        BuffMgr.I.GetBuff(BUFF_TYPE.Charmed, BUFF_DEBUFF.Debuff, 0f, m_DebuffTime);
    }

	public class AiGentleMove : State<AiGentle>
	{
		public AiGentleMove( AiGentle owner) : base(owner) { }

		public override void Enter()
		{
		}

		public override void Execute()
		{
            Owner.Moving();
        }

		public override void Exit()
		{
		}
	}

    public class AiGentleAttack : State<AiGentle>
    {
        public AiGentleAttack(AiGentle owner) : base(owner) { }

        public override void Enter()
        {
        }

        /// <summary>
        /// Attack does not call Moving, so the enemy stands still while attacking, and no code in
        /// this class leaves this state.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }
}

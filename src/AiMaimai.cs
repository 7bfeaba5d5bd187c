/*
 * Enemy that sinks in alternating move and pause phases and switches to a spike attack while the
 * player is within range. Start scales its size by difficulty, then registers MaimaiMove and
 * MaimaiAttack and enters Move. MaimaiMove checks the distance to the player each tick; otherwise
 * it flips between moving and pausing every m_MoveInterval. MaimaiAttack counts m_TimeAttacking
 * down and then returns to Move. The states read their settings through the owner's properties and
 * PlayAnim.
 */
using UnityEngine;
using DG.Tweening;

public class AiMaimai : StateObjectBase<AiMaimai, MaimaiState>
{
    [SerializeField]
    private Transform m_Transform;

    // アニメーター
    [SerializeField]
    [Header("アニメーター")]
    private Animator m_Animator;

    /// <summary>
    /// Indexed by ANIM_STATE, so the order must match the enum: move, then Attack.
    /// </summary>
    public string[] AnimName = new string[] {
        "SpikeSlime_Move",
        "SpikeSlime_Attack"
    };

    //アニメーション　上から順にス
    public enum ANIM_STATE
    {
        move,
        Attack

    };

    // スピード
    [SerializeField]
    [Header("下降Speed")]
    private float m_MoveSpeed = 2f;

    // 進む、止まる間隔
    [SerializeField]
    [Header("進む、止まるの間隔")]
    private float m_MoveInterval = 1f;

    // 針を出す範囲
    [SerializeField]
    [Header("針を出す距離")]
    private float m_AttackRange = 2f;

    // 攻撃する時間
    [SerializeField]
    [Header("針を出している時間")]
    private float m_TimeAttacking = 2f;

    public void Start()
    {
        float scaleRate = 1f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                scaleRate = 0.9f;
                break;

            case DIFFICULTY.Hard:
                scaleRate = Random.Range(1.1f, 1.2f);
                break;
        }
        Vector3 _localScale = m_Transform.localScale;
        _localScale *= scaleRate;
        // Only m_Transform is scaled, and that is the same transform the states move and measure
        // distance from.
        m_Transform.localScale = _localScale;


        stateList.Add(new MaimaiMove(this));
        stateList.Add(new MaimaiAttack(this));

        stateMachine = new StateMachine<AiMaimai>();
        ChangeState(MaimaiState.Move);
    }

    // プロパティ
    public Transform HisTransform { get { return m_Transform; } }
    public float MoveSpeed { get { return m_MoveSpeed; } }
    public float AttackRange { get { return m_AttackRange; } }
    public float TimeAttacking { get { return m_TimeAttacking; } }

    public float GetMoveInterval()
    {
        return m_MoveInterval;
    }

    // アニメーション取得
    public void PlayAnim(AiMaimai.ANIM_STATE _anim)
    {
        m_Animator.Play(this.AnimName[(int)_anim]);
    }
}

public class MaimaiMove : State<AiMaimai>
{
    public MaimaiMove(AiMaimai owner) : base(owner)
    {
    }

    // プレイヤーの座標
    private Transform m_PlayerTransf;
    /// <summary>
    /// m_IsMove starts false and is not reset in Enter. The first entry therefore pauses for one
    /// interval, and later entries resume whichever phase was active when the attack began.
    /// </summary>
    private bool m_IsMove;
    private float m_MoveTimer = 1f;

    public override void Enter()
    {
        // The player transform is fetched again on every entry, and the interval timer restarts
        // each time.
        m_PlayerTransf = DiveManager.I.GetPlayerTransF();
        m_MoveTimer = Owner.GetMoveInterval();
        // アニメーション移動
        Owner.PlayAnim(AiMaimai.ANIM_STATE.move);
    }

    public override void Execute()
    {
        // The range check runs before the phase timer, so an attack can start during a pause as
        // well as while sinking.
        float distance = Vector2.Distance(Owner.HisTransform.position, m_PlayerTransf.position);

        // 攻撃範囲内だったら
        if (distance <= Owner.AttackRange)
        {
            Owner.ChangeState(MaimaiState.Attack);
        }
        else
        {
            m_MoveTimer -= SelnobexTime.GetWorldSpeed();
            // Each time the timer reaches 0 it is refilled with the full interval, so with the
            // default of 1, pause and sinking phases last equally long.
            if (m_MoveTimer <= 0f)
            {
                m_MoveTimer = Owner.GetMoveInterval();
                if (m_IsMove)
                {
                    m_IsMove = false;
                }
                else
                {
                    m_IsMove = true;
                }
            }

            if (m_IsMove)
            {
                // Negative Y in local space makes the enemy sink, and it does not move while
                // paused.
                Owner.HisTransform.Translate(0, -Owner.MoveSpeed * SelnobexTime.GetWorldSpeed(), 0);
            }
        }
    }

    public override void Exit()
    {
    }
}

public class MaimaiAttack : State<AiMaimai>
{
    /// <summary>
    /// Refilled from TimeAttacking on every Enter, so each attack lasts the full time.
    /// </summary>
    private float m_TimerAttack;

    public MaimaiAttack(AiMaimai owner) : base(owner) { }

    public override void Enter()
    {
        // アニメーション移動
        Owner.PlayAnim(AiMaimai.ANIM_STATE.Attack);

        // SE
        SoundMgr.I.PlaySe(SeType.SetSkill, 1f, 1f, 0.2f);

        // 攻撃時間初期化
        m_TimerAttack = Owner.TimeAttacking;
    }

    public override void Execute()
    {
        m_TimerAttack -= SelnobexTime.GetWorldSpeed();

        // 攻撃が終わったら
        if (m_TimerAttack <= 0f)
        {
            // Returning to Move runs its Enter again. If the player is still in range, Move
            // switches straight back to Attack on its next tick.
            Owner.ChangeState(MaimaiState.Move);
        }
    }

    public override void Exit()
    {

    }
}

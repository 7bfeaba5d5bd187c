/*
 * Laser enemy that waits in Idle for TimeIdle, then plays its attack animation until EndAttackAnim
 * returns it to Idle. Start scales the idle time by difficulty before registering the Idle and
 * Attack states. StateLaserIdle compares the owner's StateTimer with TimeIdle each tick. PlayAnim
 * maps a State value to an animation name, and the sound methods are public.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class AiLaser : StateObjectBase<AiLaser, AiLaser.State>
{
    public enum State
    {
        Idle,
        Attack
    }

    public Animator m_Animator;
    public float TimeIdle = 2f;

    /// <summary>
    /// Indexed by the State enum's integer value, so the entries must stay in enum order: Idle at
    /// 0, Attack at 1.
    /// </summary>
    private string[] m_AnimState = new string[]
    {
        "Enemy_Laser_Idle",
        "Enemy_Laser_Attack"
    };

    private void Start()
    {
        float idleTimeRate = 1f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                idleTimeRate = 1.1f;
                break;

            case DIFFICULTY.Hard:
                idleTimeRate = 0.9f;
                break;
        }
        // This is a wait time, so Easy turns the default 2 into 2.2 and Hard turns it into 1.8.
        TimeIdle *= idleTimeRate;

        stateList.Add(new StateLaserIdle(this));
        stateList.Add(new StateLaserAttack(this));

        stateMachine = new StateMachine<AiLaser>();
        ChangeState(State.Idle);
    }

    // 準備SE
    public void PlaySePrepare()
    {
        SoundMgr.I.PlaySe(SeType.ActBalloon, 1f, 0.6f);
    }

    // 発射ＳＥ
    public void PlaySeLaser()
    {
        SoundMgr.I.PlaySe(SeType.Laser, 1f, 0.7f);
    }

    // アニメーション流し
    // ------------------------------------------------------
    public void PlayAnim(State _state)
    {
        m_Animator.Play(m_AnimState[(int)_state]);
    }

    // 攻撃もう終わり
    public void EndAttackAnim()
    {
        ChangeState(State.Idle);
    }
}

public class StateLaserIdle : State<AiLaser>
{
    public StateLaserIdle(AiLaser owner) : base(owner)
    {
    }

    public override void Enter()
    {
        Owner.PlayAnim(AiLaser.State.Idle);
    }

    public override void Execute()
    {
        // StateTimer comes from the base class. The switch happens on the first tick after it
        // exceeds TimeIdle.
        if( Owner.StateTimer > Owner.TimeIdle )
        {
            Owner.ChangeState(AiLaser.State.Attack);
        }
    }

    public override void Exit()
    {
    }
}

public class StateLaserAttack : State<AiLaser>
{
    public StateLaserAttack(AiLaser owner) : base(owner)
    {
    }

    public override void Enter()
    {
        Owner.PlayAnim(AiLaser.State.Attack);
    }

    /// <summary>
    /// Attack has no exit condition of its own; only EndAttackAnim leaves it.
    /// </summary>
    public override void Execute()
    {
    }

    public override void Exit()
    {
    }
}

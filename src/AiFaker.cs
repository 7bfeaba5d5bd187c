/*
 * Enemy that idles until it is told the player is near, then plays an attack animation and goes
 * back to idle. Start registers the Idle and Attack states, scales its size by difficulty and
 * tints its sprite from the stage color toward black. RcvSensorPlayer, EndAttackAnim, the collider
 * toggles and PlayEffect are public and are not called within this class. The state switches and
 * the attack hitbox depend on outside callers.
 */
using UnityEngine;

public class AiFaker : StateObjectBase<AiFaker, AiFaker.State>
{
    [SerializeField]
    private SpriteRenderer m_SpriteR;
    public Animator m_Animator;
    public BoxCollider2D m_AttackColl;
    public CircleCollider2D m_SensorColl;

    // エフェクト
    [SerializeField]
    private ParticleSystem m_KiraEffect;

    public enum State
    {
        Idle,
        Attack
    }

    private void Start()
    {
        // The states are added in the same order as the State enum values, Idle then Attack.
        stateList.Add(new AiFakerIdle(this));
        stateList.Add(new AiFakerAttack(this));

        stateMachine = new StateMachine<AiFaker>();
        ChangeState(State.Idle);

        float scaleRate = 1f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            // イージー
            case DIFFICULTY.Easy:
                scaleRate = 0.9f;
                break;

            // ハード
            case DIFFICULTY.Hard:
                scaleRate = Random.Range(1.1f, 1.2f);
                break;
        }
        Vector3 _localScale = transform.localScale;
        // Scales all three axes. On Hard each instance rolls its own factor between 1.1 and 1.2.
        _localScale *= scaleRate;
        transform.localScale = _localScale;

        Color stageColor = StageManager.I.m_CurrentStageColor;
        // Lerp at 0.2 keeps 80% of the stage color and mixes in 20% black. For example, a white
        // stage gives (0.8, 0.8, 0.8).
        m_SpriteR.color = Color.Lerp(stageColor, Color.black, 0.2f);
    }

    // プレイヤー近い
    public void RcvSensorPlayer()
    {
        // The switch happens only from Idle, so sensor hits during an attack do not restart it.
        if( IsCurrentState( State.Idle ) )
        {
            ChangeState(State.Attack);
        }
    }

    // 攻撃もう終わり
    public void EndAttackAnim()
    {
        ChangeState(State.Idle);
    }

    // 攻撃開始
    public void ActiveAttackColl()
    {
        m_AttackColl.enabled = true;
    }

    // 攻撃終了
    public void NoActiveAttackColl()
    {
        m_AttackColl.enabled = false;
    }

    public void PlayEffect()
    {
        m_KiraEffect.Play();
    }

    // ステートアイドル
    // --------------------------------------------------
    public class AiFakerIdle : State<AiFaker>
    {
        public AiFakerIdle(AiFaker owner) : base(owner)
        {
        }

        public override void Enter()
        {
            // Entering Idle always disables the attack collider, so a hitbox left enabled when the
            // attack ends gets switched off.
            Owner.m_AttackColl.enabled = false;
            Owner.m_Animator.Play("Enemy_Faker_Idle");
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }

    // ステート攻撃
    // --------------------------------------------------
    public class AiFakerAttack : State<AiFaker>
    {
        public AiFakerAttack(AiFaker owner) : base(owner)
        {
        }

        public override void Enter()
        {
            // Entering Attack only plays the animation. The hitbox is turned on separately through
            // ActiveAttackColl.
            Owner.m_Animator.Play("Enemy_Faker_Attack");
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }
}

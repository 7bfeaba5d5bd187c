/*
 * Drives a bat enemy through a small state machine: it chases a point near the dummy player, then
 * switches to a PrepareBomb state when told it is close. Start registers the BatMove and
 * BatPrepareBomb states, scales the chase speed by the diving player's difficulty, and enters
 * Move. BatMove moves the bat and flips its sprites through the owner's public members on each
 * Execute call. ActivateBomb hides the body, swaps the body collider for the attack collider,
 * plays the effect and schedules the collider and the object for destruction.
 */
using UnityEngine;
using DeepleAI;

//状態遷移を実装したコウモリ型の敵
public class AiBat : StateObjectBase<AiBat, BatState>
{
    [SerializeField]
    [Header("追従Speed")]
    private float m_MoveSpeed = 2f;

    public Transform m_Transform;

    public SpriteRenderer m_SpriteR;
    public SpriteRenderer m_EyeSpriteR;
    [SerializeField]
    private ParticleSystem m_BombEffect;

    public Animator m_anim;

    [SerializeField]
    private CircleCollider2D m_BatColl;
    [SerializeField]
    private CircleCollider2D m_AttackColl;

    // Use this for initialization
    public void Start()
    {
        // Both states are registered and the state machine is created before the first ChangeState
        // call at the end of Start.
        stateList.Add(new BatMove(this));
        stateList.Add(new BatPrepareBomb(this));

        stateMachine = new StateMachine<AiBat>();

        float speedRate = 1f;
        // Easy slows the bat to 90% speed and Normal keeps it. Hard rolls a separate factor for
        // each bat, from 1.1 to 1.3 inclusive. Any other value leaves the factor at 1. For
        // example, the default speed of 2 becomes 1.8 on Easy, or something between 2.2 and 2.6 on
        // Hard.
        switch(DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                speedRate = 0.9f;
                break;
            case DIFFICULTY.Normal:
                break;
            case DIFFICULTY.Hard:
                speedRate = UnityEngine.Random.Range(1.1f, 1.3f);
                break;
        }


        m_MoveSpeed *= speedRate;

        ChangeState(BatState.Move);
    }

    /// <summary>
    /// BatMove reads and moves the bat through this property, which returns the public m_Transform
    /// field.
    /// </summary>
    public Transform HisTransform
    {
        get { return m_Transform; }
    }

    public float MoveSpeed { get { return m_MoveSpeed; } }

    /// <summary>
    /// プレイヤーに近づいたのでMove→PrepareBombへ移行
    /// </summary>
    public void RcvPrepareBomb()
    {
        // The guard makes repeat calls harmless: once the bat has left Move, further calls change
        // nothing.
        if (IsCurrentState(BatState.Move))
        {
            ChangeState(BatState.PrepareBomb);
        }
        
    }

    /// <summary>
    /// 爆発処理
    /// </summary>
    public void ActivateBomb()
    {
        SoundMgr.I.PlaySe(SeType.ActivateBomb, 1f, 1f, 0f);
        m_SpriteR.gameObject.SetActive(false);
        // The body collider goes off and the attack collider comes on, so during the blast only
        // the attack area can register contacts.
        m_BatColl.enabled = false;
        m_AttackColl.enabled = true;
        m_BombEffect.Play();
        // The attack collider component is removed after 0.5 s, which ends the damage window. The
        // whole GameObject lives for 2 s, so the effect has time to play.
        Destroy(m_AttackColl, 0.5f);
        Destroy(this.gameObject, 2f);

    }
}

/// <summary>
/// The chase state. On Enter, and again whenever the countdown runs out, it picks a new target near
/// the dummy player. On every Execute it moves the owner straight toward that target at MoveSpeed.
/// </summary>
public class BatMove : State<AiBat>
{
    private Transform m_PlayerTransForm;
    
    //ターゲット座標
    private Vector2 m_TargetPos = new Vector2();

    //ターゲットの更新間隔
    private float m_TimeUpdateTarget = 1f;

    //ターゲット更新までの残り時間
    private float UpdateTime;

    public BatMove(AiBat owner) : base(owner) { }

    public override void Enter()
    {
        // Setting the first target here also starts the countdown, so Execute never runs against
        // the zero target the field starts with.
        SetTargetPos();
    }

    public override void Execute()
    {
        //一定時間ごとにターゲットを更新
        UpdateTime -= SelnobexTime.GetWorldSpeed();
        // The countdown and the move step below are both scaled by SelnobexTime.GetWorldSpeed(),
        // so retargeting and movement speed up or slow down together.
        if (UpdateTime <= 0f)
        {
            SetTargetPos();
                            
        }
        // MoveTowards never overshoots: if the target is closer than one step, the bat stops on
        // it. For example, with speed 2 and world speed 1, the bat moves at most 2 units per call.
        Owner.HisTransform.position = Vector2.MoveTowards(Owner.HisTransform.position, m_TargetPos, Owner.MoveSpeed * SelnobexTime.GetWorldSpeed());
    }

    public override void Exit() { }

    /// <summary>
    /// ターゲット座標決定
    /// </summary>
    private void SetTargetPos()
    {

        // The target is the dummy player's position shifted down by an offset from EnemyDefine.
        m_TargetPos = DiveManager.I.GetDummyPlayerTransf().position;
        m_TargetPos += EnemyDefine.EnemyTargetRandomOffset();
        // The facing is decided only when a new target is chosen. The sprites are unflipped when
        // the target lies to the right, and flipped when it lies to the left or at the same x.
        if (Owner.m_Transform.position.x < m_TargetPos.x)
        {
            Owner.m_SpriteR.flipX = false;
            Owner.m_EyeSpriteR.flipX = false;
        }
        else
        {
            Owner.m_SpriteR.flipX = true;
            Owner.m_EyeSpriteR.flipX = true;
        }
        // Restarts the countdown at the full interval of 1.
        UpdateTime = m_TimeUpdateTarget;
    }
}

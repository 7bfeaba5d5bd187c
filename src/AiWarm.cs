/*
 * Makes a worm chase the player. Its Move state retargets every 0.3 world-speed units and steps
 * toward the target at the difficulty-scaled speed each frame. SetTargetPos aims at the player
 * plus a random offset, turns the head toward the player and matches the body particles' start
 * rotation to the head.
 */
using UnityEngine;

public class AiWarm : StateObjectBase<AiWarm, AiWarm.State>
{
    public enum State
    {   
        Move,
        PrepareBomb,
    }
    public Transform m_Transform;
    public Transform m_HeadTransf;

    //泡のアニメーション

    public ParticleSystem m_WarmBody;

    [SerializeField]
    [Header("追従Speed")]float m_MoveSpeed = 3f;

    public void Start()
    {
        float MyDiffScale = 1f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                //簡単だと遅い
                MyDiffScale = 0.9f;
                break;
            case DIFFICULTY.Normal:
                break;
            case DIFFICULTY.Hard:
                //難しいと早い
                MyDiffScale = UnityEngine.Random.Range(1.1f, 1.2f);
                break;
        }

        m_MoveSpeed *= MyDiffScale;

        // Only the Move state is registered; State.PrepareBomb has no entry here.
        stateList.Add(new Move(this));
        stateMachine = new StateMachine<AiWarm>();
        ChangeState(State.Move);
    }

    public Transform HisTransform
    {
        get
        {
            return m_Transform;
        }
    }

    public float MoveSpeed
    {
        get
        {
            return m_MoveSpeed;
        }
    }
}

public class Move : State<AiWarm>
{
    private Transform m_PlayerTransForm;
    private Vector2 m_TargetPos = new Vector2();
    private float UpdateTime = 0;
    private float m_TimeUpdateTarget = 0.3f;//何秒後に更新するか

    public Move(AiWarm owner) : base(owner)
    {
    }

    public override void Enter()
    {
        SetTargetPos();
    }

    public override void Execute()
    {
        UpdateTime -= SelnobexTime.GetWorldSpeed();
        // Enter loads UpdateTime with 0.3, so the target is refreshed each time another 0.3 units
        // of world speed have been subtracted.
        if (UpdateTime <= 0)
        {
            SetTargetPos();
        }

        //頭から胴体を移動する
        Owner.HisTransform.position = Vector2.MoveTowards(Owner.HisTransform.position, m_TargetPos, Owner.MoveSpeed * SelnobexTime.GetWorldSpeed());
    }

    public override void Exit()
    {
    }

    void SetTargetPos()
    {
        m_TargetPos = DiveManager.I.GetDummyPlayerTransf().position;
        m_TargetPos += EnemyDefine.EnemyTargetRandomOffset();

        // The head aims at the exact player position rather than the offset target; subtracting 90
        // turns local up toward it.
        Vector2 vec = DiveManager.I.GetDummyPlayerTransf().position - Owner.m_HeadTransf.position;
        //ラジアン角を度数法の角度に変換
        float angleZ = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg - 90f;
        //敵の坂を回転させる
        Owner.m_HeadTransf.localRotation = Quaternion.AngleAxis(angleZ, Vector3.forward); //関数0をクジラの頭に合わせる

        // Converts the head's Z angle from degrees to radians with the sign flipped; for example,
        // 90 degrees becomes -PI/2.
        Owner.m_WarmBody.startRotation = Owner.m_HeadTransf.localEulerAngles.z * Mathf.PI / -180f;//自分の頭をワームの風向きに合わせる

        UpdateTime = m_TimeUpdateTarget;

    }
}

using UnityEngine;
using DG.Tweening;

//攻撃しないクローラーですよ
public class ZakoAi : StateObjectBase<ZakoAi, ZakoState>
{
    // Transform
    [SerializeField] private Transform m_Transform;
    public Transform HisTransform
    {
        get { return m_Transform; }
    }

    [SerializeField] private SpriteRenderer m_SpriteR;

    // 上昇速度
    [SerializeField, Header("上昇Speed")] private float m_MoveSpeed = 2.0f;
    public float MoveSpeed
    {
        get { return m_MoveSpeed; }
    }

    /// <summary>
    /// stateListに各ZakoStateのState<ZakoAi>を登録
    /// </summary>
    public void Start()
    {
        float speedRate = 1;

        // Easy scales speed to 0.9 and Hard to a random 1.1 to 1.2. Other difficulties keep 1, so
        // the default 2.0 becomes 1.8 on Easy.
        switch(DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                {
                    speedRate = 0.9f;
                }
                break;
            case DIFFICULTY.Hard:
                {
                    speedRate = Random.Range(1.1f, 1.2f);
                }
                break;
        }

        m_MoveSpeed *= speedRate;

        // Entries go in ZakoState order, so the list index matches the enum value. Only Move has
        // real behaviour; Idle, Attack and Death hold NoneState.
        stateList.Add(new NoneState(this));
        stateList.Add(new ZakoMove(this));
        stateList.Add(new NoneState(this));
        stateList.Add(new NoneState(this));

        stateMachine = new StateMachine<ZakoAi>();

        // Pulses alpha 1 to 0.5, one second per step, looping forever.
        var seq = DOTween.Sequence();
        seq.Append(m_SpriteR.DOFade(1.0f, 1.0f));
        seq.Append(m_SpriteR.DOFade(0.5f, 1.0f));
        seq.Play().SetLoops(-1);

        ChangeState(ZakoState.Move);
    }
}

public class NoneState : State<ZakoAi>
{
	public NoneState(ZakoAi owner) : base(owner){}

	public override void Enter(){}
	public override void Execute(){}
	public override void Exit(){}
}

public class ZakoMove : State<ZakoAi>
{
	public ZakoMove(ZakoAi owner) : base(owner){}

	public override void Enter(){}
	public override void Execute()
	{
		// Same movement as the crawler: along local up at m_MoveSpeed, scaled by world speed.
		Owner.HisTransform.Translate(0, Owner.MoveSpeed * SelnobexTime.GetWorldSpeed(), 0);
	}
	public override void Exit(){}
}

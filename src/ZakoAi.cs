using UnityEngine;

//攻撃しないクローラーですよ
public class ZakoAi : StateObjectBase<ZakoAi, ZakoAi.State>
{
	public enum State
	{
		None,
		Move,
	}

	[SerializeField]
	float m_movingSpeed;

	public Transform HisTransform
	{
		get
		{
			return m_transform;
		}
	}

	public float MoveSpeed
	{
		get
		{
			return m_movingSpeed;
		}
	}

	void Start()
	{
		stateList.Add(new NoneState(this));
		stateList.Add(new ZakoMove(this));
		stateMachine = new StateMachine<ZakoAi>();
		// Starts in None, which does nothing, so it stays still until something changes the state
		// to Move.
		ChangeState(State.None);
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
		// Same movement as the crawler: along local up at m_movingSpeed, scaled by world speed.
		Owner.HisTransform.Translate(0, Owner.MoveSpeed * SelnobexTime.GetWorldSpeed(), 0);
	}
	public override void Exit(){}
}

/*
 * Minimal state-object skeleton with a single state, None, whose Enter, Execute and Exit do
 * nothing.
 */
using UnityEngine;

public class AiEnemyTemprate : StateObjectBase<AiEnemyTemprate, AiEnemyTemprate.State>
{
	public enum State
    {
        None,
    }

    private void Start()
    {
        // The state is added to stateList before the machine is created and ChangeState is called,
        // which is the setup order the other enemies here use as well.
        stateList.Add(new AiTemprateNone(this));

        stateMachine = new StateMachine<AiEnemyTemprate>();
        ChangeState(State.None);
    }

    public class AiTemprateNone : State<AiEnemyTemprate>
    {
        public AiTemprateNone(AiEnemyTemprate owner) : base(owner)
        {
        }

        public override void Enter()
        {
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }
}

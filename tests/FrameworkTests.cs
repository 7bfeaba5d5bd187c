using UnityEngine;

public class FrameworkTests
{
    [Fact]
    public void A_gentle_enemy_registers_its_states_in_Start_and_walks_by_its_speed_on_frames()
    {
        Kit.NewGame();
        var gentle = Kit.Make<AiGentle>(g => Kit.Set(g, "m_MoveSpeed", 2f));
        Assert.False(gentle.IsCurrentState(AiGentle.State.Move));
        Engine.Steps(30);
        Assert.True(gentle.IsCurrentState(AiGentle.State.Move));
        Assert.Equal(1f, Mathf.Abs(gentle.transform.position.x), 2);
        Assert.Empty(Engine.Exceptions);
    }

    public class Probe : StateObjectBase<Probe, Probe.S>
    {
        public enum S { A, B }
        public List<string> m_Log = new List<string>();
        void Start()
        {
            stateList.Add(new Step(this, "A"));
            stateList.Add(new Step(this, "B"));
            stateMachine = new StateMachine<Probe>();
            ChangeState(S.A);
        }
    }

    class Step : State<Probe>
    {
        readonly string m_Name;
        public Step(Probe owner, string name) : base(owner) { m_Name = name; }
        public override void Enter() => Owner.m_Log.Add("enter " + m_Name);
        public override void Execute() => Owner.m_Log.Add("run " + m_Name);
        public override void Exit() => Owner.m_Log.Add("exit " + m_Name);
    }

    [Fact]
    public void ChangeState_exits_the_old_state_before_entering_the_new_and_restarts_the_timer()
    {
        Kit.NewGame();
        var probe = new GameObject().AddComponent<Probe>();
        Assert.False(probe.IsCurrentState(Probe.S.A));
        Engine.Steps(30);
        Assert.Equal(0.5f, probe.StateTimer, 3);
        probe.ChangeState(Probe.S.B);
        Assert.Equal(0f, probe.StateTimer);
        Assert.True(probe.IsCurrentState(Probe.S.B));
        Engine.Step();
        Assert.Equal(new[] { "run A", "exit A", "enter B", "run B" }, probe.m_Log.Skip(30).ToArray());
    }
}

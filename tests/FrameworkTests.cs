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
        Assert.Equal(0.5f, gentle.StateTimer, 2);
        Assert.Empty(Engine.Exceptions);
    }
}

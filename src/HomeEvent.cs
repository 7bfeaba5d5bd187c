/// <summary>
/// DiveSkillManager が using static で取り込むだけの型。メンバーは使われていない
/// </summary>
public static class HomeEvent
{
}

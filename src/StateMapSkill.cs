/*
 * DiveMapUi state that opens the skill panel through MapBinder on entry and closes it on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateMapSkill : State<DiveMapUi>
{
    public StateMapSkill(DiveMapUi owner) : base(owner)  // 親クラスのコンストラクタ
    {
    }
    public override void Enter()
    {
        MapBinder.I.m_UiSetSkill.OpenPanel();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        MapBinder.I.m_UiSetSkill.ClosePanel();
    }
}

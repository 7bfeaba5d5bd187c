using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>After the dive: the result with level-up cards, base-arrival rewards and the boss scene, interstitial ads, the ending and the simulator.</summary>
public class AfterDiveTests
{
    [Fact]
    public void J38_a_level_up_at_the_goal_offers_skill_cards_and_the_picked_skill_is_saved()
    {
        Rig.ToDive(stage: 1, exp: 50);
        var result = Rig.ReachGoal();
        Assert.True(DiveManager.I.LevelUp);
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.GetReward), 300));

        result.SelectedSkillCard(0);
        Engine.RunSeconds(2f);
        result.PushedEndFocusSkill();
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.SelectButton), 120));
        result.PushedGoDiveButton();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_DiveMap", 300));
        Assert.Empty(Engine.Exceptions);

        var diver = Rig.Reload().m_Deeple01;
        Assert.Equal(2, diver.m_Level);
        Assert.Equal(2u, diver.m_CurrentStage);
        Assert.Contains(diver.m_LearnedSkillList, s => s.id == 1 && s.level == 1);
    }

    [Fact]
    public void J38_every_fourth_level_offers_param_cards_and_a_pick_before_the_reward_step_is_ignored()
    {
        Rig.ToDive(stage: 1, exp: 300, level: 3);
        var d = LocalDataMgr.I.m_Deeple01;
        for (int i = 1; i < d.m_ParamUpLevelNum.Length; i++) d.m_ParamUpLevelNum[i] = DeepleDefine.PARAM_UP_LEVEL_MAX;
        int hp = d.BaseParam.Hp;
        var result = Rig.ReachGoal();
        result.SelectedParamCard(0);
        Assert.Equal(0, d.m_ParamUpLevelNum[0]);

        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.GetReward), 300));
        Assert.False(((ParamUpCard[])Kit.Get(result, "m_ParamUpCard"))[1].gameObject.activeSelf);
        result.SelectedParamCard(0);
        Assert.Empty(Engine.Exceptions);

        var diver = Rig.Reload().m_Deeple01;
        Assert.Equal(4, diver.m_Level);
        Assert.Equal(1, diver.m_ParamUpLevelNum[(int)PARAMATER_UP_TYPE.MaxHp]);
        Assert.True(diver.BaseParam.Hp > hp);
    }

    [Fact]
    public void J38_without_a_level_up_the_buttons_come_at_once_and_go_base_leaves_once()
    {
        Rig.ToDive(stage: 1);
        var result = Rig.ReachGoal();
        Assert.False(DiveManager.I.LevelUp);
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.SelectButton), 120));
        result.PushedGoBaseButton();
        result.PushedGoDiveButton();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 300));
        Engine.Steps(120);
        Assert.Equal("Scene_BaseCamp", Kit.ActiveScene);
        Assert.Empty(Engine.Exceptions);
    }
}

/// <summary>Plays the engine's and the dive scene's part for these tests.</summary>
static class Rig
{
    /// <summary>New game booted to the title, diver 1 alive and selected at the stage, Scene_Dive loaded and its intro ended.</summary>
    public static void ToDive(uint stage, int exp = 0, int level = 1)
    {
        Kit.NewGame();
        Kit.Boot_ToTitle();
        var d = LocalDataMgr.I.m_Deeple01;
        d.IsDead = false;
        d.m_SetSkillList = new List<int> { 0, 0, 0, 0 };
        d.m_CurrentStage = stage;
        d.m_Exp = exp;
        d.m_Level = level;
        LocalDataMgr.I.m_TutorialData.m_Dive = true;
        LocalDataMgr.I.m_GameData.m_AlreadyGetFirstClearBox = true;
        GameArchive.I.m_SelectedDeepleNo = DeepleNo.DEEPLE_01;
        GameArchive.I.m_GroundColors = Enumerable.Range(0, 12).Select(i => new GroundColors()).ToArray();
        Engine.RegisterScene("Scene_Dive", BuildDive);
        SceneSelecter.I.ChangeScene(SCENE.DIVE);
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Dive" && DiveMainFlow.I.IsCurrentState(DiveFlowState.INTRO), 600));
        if (!GameArchive.I.m_IsDivingSimulator) DiveMainFlow.I.RcvEndIntroAnim();
    }

    /// <summary>The player falls to the goal depth; the result screen's flow runs.</summary>
    public static UiDiveResult ReachGoal()
    {
        ((Transform)Kit.Get(DiveManager.I, "m_PlayerTransf")).position = new Vector3(0, -100000);
        Engine.Step();
        return DiveMainFlow.I.DiveUi.m_UiDiveResult;
    }

    /// <summary>The program started again: the saved data as LocalDataMgr loads it.</summary>
    public static LocalDataMgr Reload()
    {
        Kit.Restart();
        Kit.Boot_ToTitle();
        return LocalDataMgr.I;
    }

    /// <summary>Kit.Make with fields set before the rest are filled.</summary>
    public static T Make<T>(Action<T> pre, int arrays = 3, int depth = 1) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        pre(c);
        Kit.Fill(c, arrays, depth);
        go.SetActive(true);
        return c;
    }

    /// <summary>Scene_Dive: the managers and UI the dive flow and its after-dive screens reach.</summary>
    public static void BuildDive()
    {
        Kit.Make<BackPackManager>();
        Kit.Make<StorageMgr>();
        Kit.Make<DeepleLight>();
        Kit.Make<DiveSkillManager>();
        Kit.Make<EnemyManager>();
        Kit.Make<PlayerController>();
        Kit.Make<UiSimulator>();
        Kit.Make<UiResultSimulator>();
        Kit.Make<UiSimulatorPause>();
        Kit.Make<UiReachReward>();
        Kit.Make<UiBossAnim>();
        Kit.Make<DiveTutorialUi>();
        var flow = Kit.Make<DiveMainFlow>(f =>
        {
            foreach (var card in (SkillCard[])Kit.Get(f.DiveUi.m_UiDiveResult, "m_SkillCard"))
            {
                Kit.Fill(card);
                card.gameObject.AddComponent<Button>();
            }
            foreach (var card in (ParamUpCard[])Kit.Get(f.DiveUi.m_UiDiveResult, "m_ParamUpCard")) Kit.Fill(card);
        }, 3);
        var stage = Make<StageManager>(s => Kit.Set(s, "m_BackGroundPatternMaterial", new[] { new Material((Shader)null), new Material((Shader)null) }));
        foreach (var r in stage.GetComponentsInChildren<Renderer>(true)) r.sharedMaterial = new Material((Shader)null);
        Make<DiveManager>(m =>
        {
            Kit.Set(m, "m_Ui", flow.DiveUi);
            Kit.Set(m, "m_DiveMainFlow", flow);
            Kit.Set(m, "m_stageMgr", stage);
            Kit.Set(m, "m_DeepleSprites", Enumerable.Range(0, 20).Select(i => new GameObject().AddComponent<SpriteRenderer>()).ToArray());
        });
    }
}

/*
 * Drives the after-dive screens end to end on the simulated engine. Each test builds a new game
 * through Rig, loads Scene_Dive from Rig.BuildDive and sets off the goal. It then steps frames
 * with Engine.RunUntil, RunSeconds or Steps until a screen reaches the awaited state, and calls
 * button handlers directly between waits. Private members are reached through Kit.Get, Kit.Set and
 * Kit.Call. Most tests end by asserting Engine.Exceptions is empty and calling Kit.Reload, so the
 * later checks read saved data rather than memory. A scene's builder is registered before anything
 * changes to that scene, as Rig.NewDiver does ahead of Rig.ToDive's scene change.
 */
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>After the dive: the result with level-up cards, base-arrival rewards and the boss scene, interstitial ads, the ending and the simulator.</summary>
public class AfterDiveTests
{
    [Fact]
    public void A_level_up_at_the_goal_offers_skill_cards_and_the_picked_skill_is_saved()
    {
        // At level 1, 50 exp is enough for the goal to raise the level, as the LevelUp assert
        // confirms; the saved level checked below is 2.
        Rig.ToDive(stage: 1, exp: 50);
        var result = Rig.ReachGoal();
        Assert.True(DiveManager.I.LevelUp);
        // RunUntil returns false when the bound runs out, so a screen that never reaches GetReward
        // fails the assert instead of stalling the test.
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.GetReward), 300));

        // Card 0 is picked; the saved skill list below shows it held skill id 1, learned at level
        // 1.
        result.SelectedSkillCard(0);
        // Two simulated seconds pass before the focus on the picked card is ended.
        Engine.RunSeconds(2f);
        result.PushedEndFocusSkill();
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.SelectButton), 120));
        // Going on to dive loads the dive map and moves the diver from stage 1 to 2, which the
        // reload checks.
        result.PushedGoDiveButton();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_DiveMap", 300));
        Assert.Empty(Engine.Exceptions);

        // Kit.Reload reads the saved data back, so these asserts see what the result screen saved,
        // not what is in memory.
        var diver = Kit.Reload().m_Deeple01;
        Assert.Equal(2, diver.m_Level);
        Assert.Equal(2u, diver.m_CurrentStage);
        Assert.Contains(diver.m_LearnedSkillList, s => s.id == 1 && s.level == 1);
    }

    [Fact]
    public void The_skill_cards_are_drawn_once()
    {
        Rig.ToDive(stage: 1, exp: 50);
        // Set before the goal so the card draw already sees this skill-master level.
        LocalDataMgr.I.m_BaseCampData.m_LevelSkillMaster = 10;
        var result = Rig.ReachGoal();
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.GetReward), 300));
        // ToArray copies the drawn ids; comparing the live field with itself would pass even if
        // the array were refilled in place.
        var drawn = ((int[])Kit.Get(result, "m_SelectableSkillIds")).ToArray();
        // Thirty more frames in GetReward must leave the drawn ids unchanged.
        for (int i = 0; i < 30; i++) Engine.Step();
        Assert.Equal(drawn, (int[])Kit.Get(result, "m_SelectableSkillIds"));
    }

    [Fact]
    public void Every_fourth_level_offers_param_cards_and_a_pick_before_the_reward_step_is_ignored()
    {
        // Level 3 with 300 exp ends at level 4 after the goal, as the saved level below shows, and
        // the param cards are what is awaited.
        Rig.ToDive(stage: 1, exp: 300, level: 3);
        var d = LocalDataMgr.I.m_Deeple01;
        // Starting at 1 puts every param type but index 0 at its cap, so only type 0 can be
        // offered; the asserts below read it as MaxHp.
        for (int i = 1; i < d.m_ParamUpLevelNum.Length; i++) d.m_ParamUpLevelNum[i] = DeepleDefine.PARAM_UP_LEVEL_MAX;
        // Base HP before the pick, to show the MaxHp card raised it.
        int hp = d.BaseParam.Hp;
        var result = Rig.ReachGoal();
        // A pick before GetReward is reached must do nothing: the count for type 0 stays 0.
        result.SelectedParamCard(0);
        Assert.Equal(0, d.m_ParamUpLevelNum[0]);

        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.GetReward), 300));
        // Card 1 stays hidden because only one param type is below its cap.
        Assert.False(((ParamUpCard[])Kit.Get(result, "m_ParamUpCard"))[1].gameObject.activeSelf);
        // This is the pick that counts: it raises the MaxHp count to 1 and the base HP with it, as
        // the reload shows.
        result.SelectedParamCard(0);
        Assert.Empty(Engine.Exceptions);

        var diver = Kit.Reload().m_Deeple01;
        Assert.Equal(4, diver.m_Level);
        Assert.Equal(1, diver.m_ParamUpLevelNum[(int)PARAMATER_UP_TYPE.MaxHp]);
        Assert.True(diver.BaseParam.Hp > hp);
    }

    [Fact]
    public void With_max_HP_and_one_other_stat_left_both_param_cards_show()
    {
        Rig.ToDive(stage: 1, exp: 300, level: 3);
        var d = LocalDataMgr.I.m_Deeple01;
        // Starting at 2 leaves indices 0 and 1, MaxHp and MaxStamina, below the cap, so card 1 has
        // a type to show too.
        for (int i = 2; i < d.m_ParamUpLevelNum.Length; i++) d.m_ParamUpLevelNum[i] = DeepleDefine.PARAM_UP_LEVEL_MAX;
        UnityEngine.Random.InitState(3);    // card 0 then draws MaxStamina
        var result = Rig.ReachGoal();
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.GetReward), 300));
        Assert.True(((ParamUpCard[])Kit.Get(result, "m_ParamUpCard"))[1].gameObject.activeSelf);
        // The stored types follow the cards: card 0's seeded draw first, then the remaining type
        // for card 1.
        Assert.Equal(new[] { PARAMATER_UP_TYPE.MaxStamina, PARAMATER_UP_TYPE.MaxHp }, (PARAMATER_UP_TYPE[])Kit.Get(result, "m_ResultParamUpType"));
    }

    [Fact]
    public void Without_a_level_up_the_buttons_come_at_once_and_go_base_leaves_once()
    {
        // No exp is given, so the goal brings no level-up and the buttons are awaited directly.
        Rig.ToDive(stage: 1);
        var result = Rig.ReachGoal();
        Assert.False(DiveManager.I.LevelUp);
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.SelectButton), 120));
        result.PushedGoBaseButton();
        // The second press comes straight after GoBase; the scene must still end at Scene_BaseCamp
        // and stay there 120 steps later, so the dive press did nothing.
        result.PushedGoDiveButton();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 300));
        Engine.Steps(120);
        Assert.Equal("Scene_BaseCamp", Kit.ActiveScene);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Base_arrival_pays_its_rewards_the_ad_unlocks_more_and_the_first_boss_scene_plays()
    {
        // Stage 3's goal counts as reaching the base, which m_ReachedBase confirms.
        Rig.ToDive(stage: 3);
        var result = Rig.ReachGoal();
        Assert.True(DiveManager.I.m_ReachedBase);
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.SelectButton), 120));
        // Taken right before GoBase, whose press rolls the rewards; AssertPaid compares the
        // reloaded data with this snapshot.
        var before = Rig.Wealth();
        result.PushedGoBaseButton();
        var reward = UiReachReward.I;
        // Kit.Get returns the screen's list itself, so if the ad adds rewards to that same list,
        // rolled holds them too when AssertPaid reads it.
        var rolled = (List<RewardData>)Kit.Get(reward, "m_ResultRewardData");
        Assert.Equal(3, rolled.Count);
        Assert.True(Engine.RunUntil(() => reward.IsCurrentState(UiReachReward.State.Open), 600));

        // One box is opened, the ad is watched and the screen returns to Open; three more opens
        // follow, after which the boss animation has played.
        reward.PushedOpenReward();
        reward.PushedWatchButton();
        Assert.True(Engine.RunUntil(() => reward.IsCurrentState(UiReachReward.State.Open), 10));
        reward.PushedOpenReward();
        reward.PushedOpenReward();
        reward.PushedOpenReward();
        // m_WatchedBossStep is left unset here, unlike the next test, so the boss state plays;
        // EndAnim then lets the flow go on to the base camp.
        Assert.Equal("BossAct_StepAndShout", ((Animator)Kit.Get(UiBossAnim.I, "m_BossAnim")).PlayedState);
        UiBossAnim.I.EndAnim();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 300));
        Assert.Empty(Engine.Exceptions);

        Kit.Reload();
        Rig.AssertPaid(before, rolled);
        // Watching the boss scene is saved as step 1, and the arrival moves the diver from stage 3
        // to 4.
        Assert.Equal(1, GameArchive.I.m_WatchedBossStep);
        Assert.Equal(4u, LocalDataMgr.I.m_Deeple01.m_CurrentStage);
    }

    [Fact]
    public void A_failed_ad_pays_nothing_more_full_storage_sells_items_and_a_seen_boss_scene_is_skipped()
    {
        Rig.ToDive(stage: 3);
        // The ad is set to fail to load, m_WatchedBossStep of 1 marks the boss scene as seen, and
        // the loop fills storage up to m_MaxNum with BackpackElement(1, 1) entries.
        Kit.FailAdLoad();
        GameArchive.I.m_WatchedBossStep = 1;
        var storage = LocalDataMgr.I.m_Storage;
        while (storage.m_ItemList.Count < storage.m_MaxNum) storage.m_ItemList.Add(new BackpackElement(1, 1));
        var result = Rig.ReachGoal();
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.SelectButton), 120));
        var before = Rig.Wealth();
        result.PushedGoBaseButton();
        var reward = UiReachReward.I;
        var rolled = (List<RewardData>)Kit.Get(reward, "m_ResultRewardData");
        Assert.True(Engine.RunUntil(() => reward.IsCurrentState(UiReachReward.State.Open), 600));

        reward.PushedWatchButton();
        // The failure only shows a message: the screen stays Open and the watch button stays
        // active for another try.
        Assert.True(Engine.RunUntil(() => Rig.Said("Could not receive the additional rewards."), 10));
        Assert.True(reward.IsCurrentState(UiReachReward.State.Open));
        Assert.True(((GameObject)Kit.Get(reward, "m_WatchButton")).activeSelf);
        // After two opens the flow reaches the base camp, and the boss Animator never played a
        // state.
        reward.PushedOpenReward();
        reward.PushedOpenReward();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 300));
        Assert.Null(((Animator)Kit.Get(UiBossAnim.I, "m_BossAnim")).PlayedState);
        Assert.Empty(Engine.Exceptions);

        Kit.Reload();
        // Only the first rolled reward is expected to be paid; storageFull makes AssertPaid count
        // item rewards as sold into Dep instead of added to storage.
        Rig.AssertPaid(before, rolled.Take(1), storageFull: true);
    }

    [Fact]
    public void Every_fourth_dive_shows_an_interstitial_and_the_reset_count_is_saved()
    {
        // With 3 dives counted, m_ViewAd is already set once Scene_Dive has loaded.
        Rig.ToDive(stage: 1, dives: 3);
        Assert.True(DiveManager.I.m_ViewAd);
        var result = Rig.ReachGoal();
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiDiveResult.State.SelectButton), 120));
        result.PushedGoDiveButton();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_DiveMap", 300));
        Assert.Empty(Engine.Exceptions);

        // After the interstitial the saved counter is back at 0.
        Assert.Equal(0, Kit.Reload().m_GameData.m_CountDiveForInterStitial);
    }

    [Fact]
    public void Earlier_dives_only_count_and_a_game_over_with_an_ad_due_goes_to_base_even_when_no_ad_loads()
    {
        Rig.ToDive(stage: 1, dives: 1);
        // With 1 dive counted no ad is due, and the saved counter reads 2, one more than was set.
        Assert.False(DiveManager.I.m_ViewAd);
        Assert.Equal(2, Kit.Reload().m_GameData.m_CountDiveForInterStitial);

        // A fresh game with 3 dives counted; FailNextLoad makes the next ad load fail.
        Rig.ToDive(stage: 1, dives: 3);
        AdStandIn.FailNextLoad = true;
        // The ad request is issued directly, so the failing load happens while the ad is due and
        // before the game over starts.
        Kit.Call(AdMobInterstitial.I, "RequestAdAndLoad");
        DiveMainFlow.I.StartGameOver();
        // The game over must still reach the base camp without a loaded ad, and the counter is
        // reset all the same.
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 1500));
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(0, Kit.Reload().m_GameData.m_CountDiveForInterStitial);
    }

    [Fact]
    public void Clearing_the_last_stage_saves_the_clear_and_the_ending_skips_to_the_base_camp()
    {
        // Stage 30 is the boss battle, as IsBossBattle asserts; Normal difficulty is set to check
        // which clear flags get saved.
        Rig.ToDive(stage: 30);
        LocalDataMgr.I.m_Deeple01.m_MyDifficulty = DIFFICULTY.Normal;
        EndingController ending = null;
        Fireworks fireworks = null;
        // The ending scene's builder is registered before GoalFunc changes to it; the two locals
        // keep the built components for the checks below.
        Engine.RegisterScene("Scene_Ending", () =>
        {
            ending = Kit.Make<EndingController>(null, 4, 1);
            fireworks = Kit.Make<Fireworks>(null, 4);
        });
        Assert.True(DiveManager.I.IsBossBattle);
        // The goal is set off by calling the private GoalFunc directly.
        Kit.Call(DiveManager.I, "GoalFunc");
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Ending", 300));

        // After 1.5 simulated seconds every firework particle system must be playing.
        Engine.RunSeconds(1.5f);
        Assert.All((ParticleSystem[])Kit.Get(fireworks, "m_Fireworks"), p => Assert.True(p.isPlaying));
        // These handlers are called directly; only the Walk animation's state name is checked.
        ending.PlayBgm(BgmType.Base);
        ending.PlayEnv(EnvSoundType.Camp);
        ending.PlaySe(SeType.CreakRope);
        ending.PlayDeepleAnim(EndingController.DeepleAnim.Walk);
        Assert.Equal("BaseDplWalk", ((Animator)Kit.Get(ending, "m_DeepleAnim")).PlayedState);
        // The skip button's CanvasGroup turns interactable only on the third tap: two taps leave
        // it off.
        var skip = (CanvasGroup)Kit.Get(ending, "m_SkipButtonCanvas");
        Assert.False(skip.interactable);
        ending.RcvTap();
        ending.RcvTap();
        Assert.False(skip.interactable);
        ending.RcvTap();
        Assert.True(skip.interactable);
        ending.PushedSkipButton();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 300));
        Assert.Empty(Engine.Exceptions);

        var data = Kit.Reload().m_GameData;
        // A Normal clear also sets the Easy clear flag but not Hard, and ReachLayer is saved as
        // 10.
        Assert.True(data.m_CleardMainDIve && data.m_EasyClear && data.m_NormalClear);
        Assert.False(data.m_HardClear);
        Assert.Equal(10, data.ReachLayer);
        Assert.True(LocalDataMgr.I.m_Deeple01.m_ClearedMainDive);
        // After clearing stage 30 the diver's saved stage is 28.
        Assert.Equal(28u, LocalDataMgr.I.m_Deeple01.m_CurrentStage);
    }

    [Fact]
    public void A_hard_clear_also_marks_the_easier_clears()
    {
        Rig.ToDive(stage: 30);
        LocalDataMgr.I.m_Deeple01.m_MyDifficulty = DIFFICULTY.Hard;
        Kit.Call(DiveManager.I, "GoalFunc");
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Ending", 300));
        var data = Kit.Reload().m_GameData;
        // A Hard clear sets all three flags, Easy and Normal included.
        Assert.True(data.m_EasyClear && data.m_NormalClear && data.m_HardClear);
    }

    [Fact]
    public void The_simulator_counts_coins_to_the_goal_saves_the_best_time_and_pays_the_stock_after_an_ad()
    {
        // Dep before the run, to check that the 30-coin stock is added once the ad is watched.
        Rig.NewDiver(stage: 1);
        int dep = LocalDataMgr.I.m_GameData.Dep;
        // m_SimDeeple is not set here, so the panel opens on Tutorial and OK moves it to Wait; the
        // flag is saved as set by the end.
        var sim = Rig.OpenSimulator(UiBaseSimulator.State.Tutorial);
        sim.PushedOkTutorial();
        Assert.True(Engine.RunUntil(() => sim.IsCurrentState(UiBaseSimulator.State.Wait), 60));
        // Picks the 30-coin course; the next test shows PushCoin50 setting a goal of 50.
        sim.PushCoin30();
        Rig.ToSimulatorRun();

        // Thirty rounds of 6 steps and one coin give 30 coins over 180 steps; at 1/60 s a step
        // that is 3 s, inside the asserted 2.9–3.1 range.
        for (int i = 0; i < 30; i++)
        {
            Engine.Steps(6);
            DiveManager.I.GetCoin();
        }
        // The 30th coin reaches the goal and moves the flow to ResultSimulator.
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.ResultSimulator));
        // The timer is floored to hundredths, e.g. 3.0166 → 301.66 → 301 → 3.01, the value the
        // saved best is compared with.
        float time = Mathf.Floor(DiveManager.I.GetSimulatorTImer * 100) / 100;
        Assert.InRange(time, 2.9f, 3.1f);
        var result = UiResultSimulator.I;
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiResultSimulator.State.Wait), 600));
        // The stock holds the 30 coins until it is paid.
        Assert.Equal(30, GameArchive.I.StockDep);
        result.PushWcallOpen();
        // After the ad the stock is 0, and the reload shows it was added to Dep.
        result.PushedWatchButton();
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiResultSimulator.State.Wait), 10));
        Assert.Equal(0, GameArchive.I.StockDep);
        result.QuitSimulator();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 300));
        Assert.Empty(Engine.Exceptions);

        // The leaderboard score is the time in milliseconds, e.g. 3.01 s → 3010, and exactly one
        // score must have been posted.
        UnityEngine.Social.LoadScores(GPGSIds.leaderboard_simulator_30_coins, s => Assert.Equal((long)Math.Round(time * 1000.0), Assert.Single(s).value));
        var data = Kit.Reload();
        Assert.Equal(time, data.m_RankingData.m_SimulaterHighScoreShort);
        Assert.Equal(dep + 30, data.m_GameData.Dep);
        Assert.True(data.m_TutorialData.m_SimDeeple);
    }

    [Fact]
    public void Pause_holds_time_resume_goes_on_retry_reloads_and_quit_shows_the_due_ad()
    {
        // With 3 dives counted an interstitial is due; m_SimDeeple true skips the tutorial, so the
        // panel opens on Wait.
        Rig.NewDiver(stage: 1, dives: 3);
        LocalDataMgr.I.m_TutorialData.m_SimDeeple = true;
        Rig.OpenSimulator(UiBaseSimulator.State.Wait).PushCoin50();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Dive" && DiveMainFlow.I.IsCurrentState(DiveFlowState.IntroSimulator), 600));
        // A pause during the intro is ignored: the state stays IntroSimulator.
        DiveMainFlow.I.PushedSimulatorPause();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.IntroSimulator));
        Rig.ToSimulatorRun();
        // PushCoin50 set a goal of 50 coins.
        Assert.Equal(50, DiveManager.I.GetSimuratorGoalCount);

        // Pause sets timeScale to 0, and a coin picked up while paused is not counted.
        DiveMainFlow.I.PushedSimulatorPause();
        Assert.Equal(0f, Time.timeScale);
        DiveManager.I.GetCoin();
        Assert.Equal(0, DiveManager.I.GetCoinCount);
        // Resume returns to DIVING with timeScale back at 1.
        DiveMainFlow.I.PushedResume();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING));
        Assert.Equal(1f, Time.timeScale);

        // The current flow is kept so the wait below can tell when Retry's reload has built a new
        // DiveMainFlow.
        var first = DiveMainFlow.I;
        DiveMainFlow.I.PushedSimulatorPause();
        DiveMainFlow.I.PushedRetry();
        Assert.True(Engine.RunUntil(() => DiveMainFlow.I != first && DiveMainFlow.I.IsCurrentState(DiveFlowState.IntroSimulator), 600));
        Rig.ToSimulatorRun();
        // The ad is still due in the retried run; quitting from pause shows it, and the saved
        // counter ends at 0.
        Assert.True(DiveManager.I.m_ViewAd);
        DiveMainFlow.I.PushedSimulatorPause();
        DiveMainFlow.I.PushedQuit();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 300));
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(0, Kit.Reload().m_GameData.m_CountDiveForInterStitial);
    }

    [Fact]
    public void A_slower_time_is_not_saved_a_failed_ad_pays_nothing_and_quitting_asks_before_dropping_the_stock()
    {
        Rig.NewDiver(stage: 1);
        LocalDataMgr.I.m_TutorialData.m_SimDeeple = true;
        // A saved best of 1 s, faster than the roughly 3 s run below, so the new time must not
        // replace it; saving it lets the reload keep it.
        LocalDataMgr.I.m_RankingData.m_SimulaterHighScoreShort = 1f;
        LocalDataMgr.I.Save(LOCAL_DATA.RANKING_DATA);
        int dep = LocalDataMgr.I.m_GameData.Dep;
        Rig.OpenSimulator(UiBaseSimulator.State.Wait).PushCoin30();
        Rig.ToSimulatorRun();
        // The ad is set to fail before the run ends, so the watch button below pays nothing.
        Kit.FailAdLoad();
        for (int i = 0; i < 30; i++)
        {
            Engine.Steps(6);
            DiveManager.I.GetCoin();
        }
        var result = UiResultSimulator.I;
        Assert.True(Engine.RunUntil(() => result.IsCurrentState(UiResultSimulator.State.Wait), 600));
        result.PushWcallOpen();
        result.PushedWatchButton();
        // The failure leaves the screen at Wait with the 30-coin stock kept.
        Assert.True(Engine.RunUntil(() => Rig.Said("Could not receive the rewards."), 10));
        Assert.True(result.IsCurrentState(UiResultSimulator.State.Wait));
        Assert.Equal(30, GameArchive.I.StockDep);

        // Quit first asks in WcallQuit; Back cancels, a second Quit asks again and OK leaves.
        result.QuitSimulator();
        Assert.True(result.IsCurrentState(UiResultSimulator.State.WcallQuit));
        result.PushBackWcallQuit();
        result.QuitSimulator();
        result.PushOkWacllQuit();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 300));
        Assert.Empty(Engine.Exceptions);

        var data = Kit.Reload();
        // The slower time left the best at 1 s, and dropping the stock left Dep unchanged.
        Assert.Equal(1f, data.m_RankingData.m_SimulaterHighScoreShort);
        Assert.Equal(dep, data.m_GameData.Dep);
    }
}

/// <summary>Plays the engine's and the dive scene's part for these tests.</summary>
static class Rig
{
    /// <summary>A new diver (below) at the stage, Scene_Dive loaded and its intro ended.</summary>
    public static void ToDive(uint stage, int exp = 0, int level = 1, int dives = 0)
    {
        // NewDiver registers BuildDive for Scene_Dive before ChangeScene, so loading the scene
        // builds its objects.
        NewDiver(stage, exp, level, dives);
        SceneSelecter.I.ChangeScene(SCENE.DIVE);
        // Waits for Scene_Dive in the INTRO state, then ends the intro by calling its handler
        // directly.
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Dive" && DiveMainFlow.I.IsCurrentState(DiveFlowState.INTRO), 600));
        DiveMainFlow.I.RcvEndIntroAnim();
    }

    /// <summary>New game booted to the title, diver 1 alive and selected at the stage, Scene_Dive's builder registered.</summary>
    public static void NewDiver(uint stage, int exp = 0, int level = 1, int dives = 0)
    {
        Kit.NewGame();
        Kit.Boot_ToTitle();
        var d = LocalDataMgr.I.m_Deeple01;
        // The diver is alive, has four skill slots set to 0, and takes its stage, exp, level and
        // interstitial dive count from the arguments.
        d.IsDead = false;
        d.m_SetSkillList = new List<int> { 0, 0, 0, 0 };
        d.m_CurrentStage = stage;
        d.m_Exp = exp;
        d.m_Level = level;
        LocalDataMgr.I.m_GameData.m_CountDiveForInterStitial = dives;
        // The dive tutorial and first-clear box flags are set true for every test.
        LocalDataMgr.I.m_TutorialData.m_Dive = true;
        LocalDataMgr.I.m_GameData.m_AlreadyGetFirstClearBox = true;
        GameArchive.I.m_SelectedDeepleNo = DeepleNo.DEEPLE_01;
        // Registered here rather than in ToDive, so the simulator tests, which load Scene_Dive
        // from the base camp, get the same builder.
        Engine.RegisterScene("Scene_Dive", BuildDive);
    }

    /// <summary>The player falls to the goal depth; the result screen's flow runs.</summary>
    public static UiDiveResult ReachGoal()
    {
        ((Transform)Kit.Get(DiveManager.I, "m_PlayerTransf")).position = new Vector3(0, -100000);
        // The player has just been moved far below (y -100000); one frame is stepped so the dive
        // code sees that depth before the result screen is returned.
        Engine.Step();
        return DiveMainFlow.I.DiveUi.m_UiDiveResult;
    }

    /// <summary>The base camp's simulator panel opened (PopUpState Simulator) until it shows the tutorial or waits.</summary>
    public static UiBaseSimulator OpenSimulator(UiBaseSimulator.State shows)
    {
        var sim = Kit.Make<UiBaseSimulator>();
        Engine.Step();
        sim.OpenMainPanel();
        // Waits for the panel to reach the requested state, Tutorial or Wait.
        Assert.True(Engine.RunUntil(() => sim.IsCurrentState(shows), 120));
        return sim;
    }

    /// <summary>Scene_Dive loaded in simulator mode; the intro animation played and its event started the run.</summary>
    public static void ToSimulatorRun()
    {
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Dive" && DiveMainFlow.I.IsCurrentState(DiveFlowState.IntroSimulator), 600));
        var intro = DiveMainFlow.I.DiveUi.m_UiSimulatorIntro;
        Assert.True(Engine.RunUntil(() => intro.GetComponent<Animator>().PlayedState == "SimulatorIntro", 300));
        // Called only after the intro Animator has played SimulatorIntro, in place of the
        // animation's event.
        intro.SimulatorStart();
    }

    /// <summary>What the reach rewards add to: storage items, Dep, crystals, storage size.</summary>
    public static (int items, int dep, int crystal, uint storage) Wealth() =>
        (LocalDataMgr.I.m_Storage.m_ItemList.Count, LocalDataMgr.I.m_GameData.Dep, LocalDataMgr.I.m_GameData.m_HaveCrystal,
         LocalDataMgr.I.m_Storage.m_MaxNum);

    /// <summary>Each rolled reward is found in the (reloaded) saved data; into a full storage items are sold.</summary>
    public static void AssertPaid((int items, int dep, int crystal, uint storage) before, IEnumerable<RewardData> rolled, bool storageFull = false)
    {
        var d = LocalDataMgr.I;
        // REACH_REWARD types at or below CommonItem count as item rewards, whose values are item
        // ids.
        var items = rolled.Where(r => r.m_RewardType <= REACH_REWARD.CommonItem).ToList();
        // The expected Dep gain is the Dep rewards' values plus, with storage full, each item's
        // SellValue; e.g. Dep 100 and one item selling for 20 into full storage gives +120 and no
        // new storage entry.
        int dep = rolled.Where(r => r.m_RewardType == REACH_REWARD.Dep).Sum(r => r.m_RewardValue)
            + (storageFull ? items.Sum(r => MasterData.I.GetItemParamFromId((uint)r.m_RewardValue).SellValue) : 0);
        // Items are looked up in storage only when they were stored, not sold.
        if (!storageFull)
            foreach (var r in items) Assert.Contains(d.m_Storage.m_ItemList, e => e.ItemId == (uint)r.m_RewardValue);
        foreach (var r in rolled.Where(r => r.m_RewardType == REACH_REWARD.Skill))
            Assert.Contains(d.m_Deeple01.m_LearnedSkillList, s => s.id == r.m_RewardValue);
        Assert.Equal(before.items + (storageFull ? 0 : items.Count), d.m_Storage.m_ItemList.Count);
        Assert.Equal(before.dep + dep, d.m_GameData.Dep);
        // Each Crystal reward adds one crystal whatever its value, and each StorageSizeUp adds one
        // slot.
        Assert.Equal(before.crystal + rolled.Count(r => r.m_RewardType == REACH_REWARD.Crystal), d.m_GameData.m_HaveCrystal);
        Assert.Equal(before.storage + (uint)rolled.Count(r => r.m_RewardType == REACH_REWARD.StorageSizeUp), d.m_Storage.m_MaxNum);
    }

    /// <summary>The message is shown or queued by CommonDialog.</summary>
    public static bool Said(string text) =>
        ((System.Collections.IList)Kit.Get(CommonDialog.I, "m_Logs")).Cast<object>().Any(l => (string)Kit.Get(l, "m_Log") == text);

    /// <summary>Kit.Make with fields set before the rest are filled.</summary>
    public static T Make<T>(Action<T> pre, int arrays = 3, int depth = 1) where T : Component
    {
        // The object stays inactive while pre and Kit.Fill set the component's fields and is
        // activated only afterwards; pre is called directly, so it must not be null, unlike the
        // null BuildDive passes to Kit.Make.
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
        // Managers and screens come first; DiveManager is made last because its fields point at
        // the flow and the stage made before it.
        Kit.Make<DeepleLight>();
        Kit.Make<DiveSkillManager>();
        Kit.Make<EnemyManager>();
        Kit.Make<PlayerController>();
        Kit.Make<UiSimulator>();
        Kit.Make<UiResultSimulator>();
        Kit.Make<UiSimulatorPause>();
        // The reward box is made first so UiReachReward's m_BoxBase can be set to its GameObject.
        var box = Kit.Make<ReachRewardBox>(null, 3, 1);
        Kit.Make<UiReachReward>(u => Kit.Set(u, "m_BoxBase", box.gameObject));
        Kit.Make<UiBossAnim>();
        Kit.Make<DiveTutorialUi>();
        var flow = Kit.Make<DiveMainFlow>(f =>
        {
            // Each skill card on the result screen is filled and given a Button, and each param
            // card is filled.
            foreach (var card in (SkillCard[])Kit.Get(f.DiveUi.m_UiDiveResult, "m_SkillCard"))
            {
                Kit.Fill(card);
                card.gameObject.AddComponent<Button>();
            }
            foreach (var card in (ParamUpCard[])Kit.Get(f.DiveUi.m_UiDiveResult, "m_ParamUpCard")) Kit.Fill(card);
            // ToSimulatorRun reads this Animator's PlayedState.
            f.DiveUi.m_UiSimulatorIntro.gameObject.AddComponent<Animator>();
        }, 3);
        // StageManager gets two background materials before it is filled, then every renderer
        // under it, inactive ones included, gets a new material.
        var stage = Make<StageManager>(s => Kit.Set(s, "m_BackGroundPatternMaterial", new[] { new Material((Shader)null), new Material((Shader)null) }));
        foreach (var r in stage.GetComponentsInChildren<Renderer>(true)) r.sharedMaterial = new Material((Shader)null);
        // DiveManager is wired to the flow's DiveUi, the flow, the stage, and one SpriteRenderer
        // for each DEEPLE_LOOKS_ELEMENT value.
        Make<DiveManager>(m =>
        {
            Kit.Set(m, "m_Ui", flow.DiveUi);
            Kit.Set(m, "m_DiveMainFlow", flow);
            Kit.Set(m, "m_stageMgr", stage);
            Kit.Set(m, "m_DeepleSprites", Enum.GetValues<DEEPLE_LOOKS_ELEMENT>().Select(e => new GameObject().AddComponent<SpriteRenderer>()).ToArray());
        });
    }
}

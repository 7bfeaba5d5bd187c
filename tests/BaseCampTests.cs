/*
 * Drives the base camp through the same path a player takes. Each test boots a new game, edits the
 * saved data through `setup` and saves every slot. It then has the title load BASE_CAMP, with
 * `Build` registered to stand in for the scene file. `Camp` keeps no state of its own. It reaches
 * the live flow through `BaseMainFlow.I`, which changes on every arrival, so a test must take the
 * flow that `Enter` or `Arrive` returns. Facility visits go through `Touch`, which hands the
 * selected diver's collider to a trigger's OnTriggerEnter2D, and then `RcvTap` opens the facility
 * the trigger reported.
 */
using UnityEngine;

/// <summary>
/// Scene_BaseCamp as its scene file builds it, and the way into it from the title.
/// </summary>
static class Camp
{
    /// <summary>
    /// Read fresh on each use. Every arrival builds a new flow, so a reference kept from an earlier
    /// arrival points at the old scene.
    /// </summary>
    public static BaseMainFlow Flow => BaseMainFlow.I;

    /// <summary>
    /// Builds the camp objects in dependency order. `Arrive` registers this as the Scene_BaseCamp
    /// builder, so it runs on every scene load and never before one.
    /// </summary>
    public static void Build()
    {
        Kit.Make<BaseTutorial>();
        Kit.Make<UiPleaseReview>();
        Kit.Make<PopUpState>();
        Kit.Make<UiSelectDifficulty>();
        Kit.Make<UiWcallDiveIn>();
        // made last: its Start (SetBase) opens the tutorial or review panels, whose states are registered in their Start
        Kit.Make<BaseMainFlow>(f =>
        {
            // Each diver button gets its own index as `m_No`, plus four portrait images found as
            // children named Looks0 to Looks3 under that button. With three buttons, for example,
            // the buttons get 0, 1 and 2, which the tests later use as `SelectedDeepleButtonNo`.
            for (int i = 0; i < f.BaseUi.m_DeepleButton.Length; i++)
            {
                var b = f.BaseUi.m_DeepleButton[i];
                Kit.Set(b, "m_No", i);
                Kit.Set(b, "m_DeepleLooksImage", Enumerable.Range(0, 4).Select(n => Boot.Child<UnityEngine.UI.Image>(b.gameObject, "Looks" + n)).ToArray());
            }
            // The crystal prefab carries a Crystal trigger, so every crystal the flow places from
            // `m_BaseCrystalPoint` is a facility that `Touch` can hit directly.
            var crystal = Engine.CreatePrefab("Crystal");
            crystal.AddComponent<BaseObjTrigger>().m_TriggerState = PopUpState.State.Crystal;
            Kit.Set(f, "m_CrystalPrefab", crystal);
            // Every diver's collider is tagged Player, because `Touch` hands these colliders to
            // facility triggers.
            foreach (var d in f.BaseUi.BaseDeeples) ((Collider2D)Kit.Get(d, "m_Coll")).tag = "Player";
        }, 4, 3);
    }

    /// <summary>A new game with a living diver in slot 1 and the tutorials done; `setup` changes the
    /// saved data; then the title sends the player to BASE_CAMP.</summary>
    public static BaseMainFlow Enter(Action<LocalDataMgr> setup = null)
    {
        // The order matters. The scene builder must be registered before the title can load the
        // camp, and the save data exists only after the boot. After the boot this sets up a living
        // "Ann" in slot 1 and marks the three base tutorials as seen, so arrival goes straight to
        // Wait unless `setup` undoes that.
        Kit.NewGame();
        Engine.RegisterScene("Scene_BaseCamp", Build);
        Kit.Boot_ToTitle();
        var data = LocalDataMgr.I;
        data.m_Deeple01 = new DeepleParamater { IsDead = false, m_Name = "Ann" };
        data.m_TutorialData.m_Base = data.m_TutorialData.m_CtrlDeepleInBase = data.m_TutorialData.m_RescueDeeple = true;
        setup?.Invoke(data);
        // Saves every LOCAL_DATA slot from 0 up to NUM minus 1, so that whatever the scene reloads
        // on arrival matches the edits made in `setup`.
        for (int i = 0; i < (int)LOCAL_DATA.NUM; i++) data.Save((LOCAL_DATA)i);
        return Arrive();
    }

    /// <summary>BASE_CAMP loaded; frames until the flow has left SetBase.</summary>
    public static BaseMainFlow Arrive()
    {
        // The current flow is captured before the scene change. The wait below then only succeeds
        // once a different flow exists, so a leftover flow from the previous visit can't satisfy
        // it.
        var old = Flow;
        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
        // Waits up to 300 steps for the new flow to pass NONE and SetBase. On return it can sit in
        // Wait, Tutorial or PleaseReview, depending on the saved data. If the limit runs out, the
        // assert fails.
        Assert.True(Engine.RunUntil(() => !ReferenceEquals(Flow, old) && Flow != null && !Flow.IsCurrentState(BaseMainFlow.State.NONE) && !Flow.IsCurrentState(BaseMainFlow.State.SetBase), 300));
        return Flow;
    }

    /// <summary>A facility's trigger (BaseObjTrigger) that the selected diver walks into.</summary>
    public static BaseObjTrigger Touch(PopUpState.State facility) => Touch(Kit.Make<BaseObjTrigger>(t => t.m_TriggerState = facility));

    /// <summary>
    /// Fakes a diver walking into the trigger. It uses the collider of whichever diver is selected,
    /// so a test that changes the selection changes which diver `Touch` sends. The overload above
    /// builds a fresh trigger for the given facility and passes it here.
    /// </summary>
    public static BaseObjTrigger Touch(BaseObjTrigger trigger)
    {
        Kit.Call(trigger, "OnTriggerEnter2D", Kit.Get(Flow.BaseUi.BaseDeeples[Flow.SelectedDeepleButtonNo], "m_Coll"));
        return trigger;
    }
}

public class BaseCampTests
{
    /// <summary>
    /// Arrival applies a pending death. Bob is lost and the force-death flag is set, so he is saved
    /// as dead and his diver is hidden. A dialog names him. The kill-record value is saved as 0.
    /// The two crystal points become two crystal children, and slot 1's HP is taken from the
    /// HP_DEEPLE_1 preference, which is 3.
    /// </summary>
    [Fact]
    public void Entering_the_base_camp_applies_pending_deaths_sets_up_the_camp_and_waits()
    {
        var flow = Camp.Enter(d =>
        {
            d.m_Deeple02 = new DeepleParamater { IsDead = false, IsLost = true, m_Name = "Bob", m_EnemyIdKillHim = 2 };
            d.m_LostAndDeathData.m_ForceDeathFromLostData = true;
            d.m_GameData.m_BaseCrystalPoint = 2;
            PlayerPrefs.SetInt("HP_DEEPLE_1", 3);
        });
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Equal(DeepleNo.DEEPLE_01, GameArchive.I.m_SelectedDeepleNo);
        Assert.Equal(2, ((GameObject)Kit.Get(flow, "m_CrystralParent")).transform.childCount);
        Assert.True(flow.BaseUi.BaseDeeples[0].gameObject.activeSelf);
        Assert.False(flow.BaseUi.BaseDeeples[1].gameObject.activeSelf);
        Assert.Contains("Bob", ((UnityEngine.UI.Text)Kit.Get(CommonDialog.I, "m_dialogText")).text);
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.True(saved.m_Deeple02.IsDead);
        Assert.Equal(0, saved.m_LostAndDeathData.m_EnemyNoKillWho);
        Assert.Equal(3, saved.m_Deeple01.m_NowHp);
    }

    /// <summary>
    /// Selecting button 1 switches the whole camp to Bob. That means the archived selection, his
    /// backpack, his info name, the camera target, and only his collider enabled. A drag from x 100
    /// to x 200, held for 30 steps, walks him right past x 1.
    /// </summary>
    [Fact]
    public void Selecting_a_diver_and_walking_it_into_a_facility_then_tapping_opens_that_facility()
    {
        var flow = Camp.Enter(d => d.m_Deeple02 = new DeepleParamater { IsDead = false, m_Name = "Bob" });
        flow.BaseUi.m_DeepleButton[1].pushed();
        var bob = flow.BaseUi.BaseDeeples[1];
        Assert.Equal(DeepleNo.DEEPLE_02, GameArchive.I.m_SelectedDeepleNo);
        Assert.Same(LocalDataMgr.I.m_BackPack02, BackPackManager.I.m_CurrentBackPack);
        Assert.Equal("Bob", ((UnityEngine.UI.Text)Kit.Get(flow.BaseUi.BaseDeepleInfo, "m_NameText")).text);
        Assert.Same(bob.transform, ((FollowPos)Kit.Get(flow, "m_CameraFollow")).m_TargetTransf);
        Assert.True(((Collider2D)Kit.Get(bob, "m_Coll")).enabled);
        Assert.False(((Collider2D)Kit.Get(flow.BaseUi.BaseDeeples[0], "m_Coll")).enabled);

        // a drag walks the selected diver
        Engine.SetMouse(true, new Vector3(100, 100));
        Engine.Step();
        Engine.SetMouse(true, new Vector3(200, 100));
        Engine.Steps(30);
        Engine.SetMouse(false, Vector3.zero);
        Assert.True(bob.transform.position.x > 1f);

        // Entering the move-base trigger sets the pop-up state. One step later the pop-up icon
        // follows Bob. A tap then opens MoveBase, and leaving the trigger clears the pop-up back
        // to None.
        var trigger = Camp.Touch(PopUpState.State.PopMoveBase);
        Assert.Equal(PopUpState.State.PopMoveBase, PopUpState.I.m_NowState);
        Engine.Step();
        Assert.Same(bob.transform, Kit.Get(flow.BaseUi.m_PopUpIconFollow, "m_TargetTransform"));
        flow.RcvTap();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.MoveBase));
        Kit.Call(trigger, "OnTriggerExit2D", Kit.Get(bob, "m_Coll"));
        Assert.Equal(PopUpState.State.None, PopUpState.I.m_NowState);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// A diver with `m_CurrentStage` 2 is away from camp. Selecting it sets the lost flag, keeps
    /// its body hidden and leaves the camera on diver 0.
    /// </summary>
    [Fact]
    public void A_diver_away_from_camp_is_selected_but_not_walked_and_only_the_last_touched_facility_leaves_its_icon()
    {
        var flow = Camp.Enter(d => d.m_Deeple02 = new DeepleParamater { IsDead = false, m_CurrentStage = 2 });
        var camera = (FollowPos)Kit.Get(flow, "m_CameraFollow");
        flow.BaseUi.m_DeepleButton[1].pushed();
        Assert.Equal(DeepleNo.DEEPLE_02, GameArchive.I.m_SelectedDeepleNo);
        Assert.True(flow.m_DeepleController.m_IsLostDeeple);
        Assert.False(flow.BaseUi.BaseDeeples[1].gameObject.activeSelf);
        Assert.Same(flow.BaseUi.BaseDeeples[0].transform, camera.m_TargetTransf);

        flow.BaseUi.m_DeepleButton[0].pushed();
        Assert.False(flow.m_DeepleController.m_IsLostDeeple);
        // Two triggers are entered in turn, shop then move base. Leaving the shop afterwards
        // doesn't clear the pop-up, because the state belongs to the trigger entered last.
        var shop = Camp.Touch(PopUpState.State.PopShopping);
        Camp.Touch(PopUpState.State.PopMoveBase);
        Kit.Call(shop, "OnTriggerExit2D", Kit.Get(flow.BaseUi.BaseDeeples[0], "m_Coll"));
        Assert.Equal(PopUpState.State.PopMoveBase, PopUpState.I.m_NowState);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Slot 1 has no difficulty yet, so the dive entrance opens SelectDifficulty instead of the
    /// dive confirmation. The argumentless difficulty button ends up as Hard, in both the diver's
    /// save and the DIFFICULTY preference. Diving sets END, and the scene then moves to
    /// Scene_DiveMap.
    /// </summary>
    [Fact]
    public void A_new_diver_chooses_a_difficulty_at_the_dive_entrance_and_goes_to_the_dive_map()
    {
        var flow = Camp.Enter();
        Camp.Touch(PopUpState.State.PopDive);
        flow.RcvTap();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.SelectDifficulty));
        UiSelectDifficulty.I.PushedDifficultyButton();
        UiSelectDifficulty.I.PushedDiveButton();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.END));
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_DiveMap", 300));
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.Equal(DIFFICULTY.Hard, saved.m_Deeple01.m_MyDifficulty);
        Assert.Equal((int)DIFFICULTY.Hard, PlayerPrefs.GetInt("DIFFICULTY"));
    }

    /// <summary>
    /// Three arrivals, each with fresh data. An Easy diver gets the dive confirmation: closing it
    /// returns to Wait, and a second tap followed by dive goes to the map. A diver who cleared the
    /// main dive is refused, and the flow stays in Wait. A diver at stage 2 shows a continue button
    /// on its pop-up, and `TriggerPrepare` goes straight to the dive map.
    /// </summary>
    [Fact]
    public void A_diver_with_a_difficulty_confirms_or_cancels_one_who_cleared_the_main_dive_is_refused_and_one_in_mid_dive_continues()
    {
        var flow = Camp.Enter(d => d.m_Deeple01.m_MyDifficulty = DIFFICULTY.Easy);
        Camp.Touch(PopUpState.State.PopDive);
        flow.RcvTap();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.WcallDiveIn));
        UiWcallDiveIn.I.CloseMainPanel();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        flow.RcvTap();
        UiWcallDiveIn.I.PushedDiveButton();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_DiveMap", 300));

        flow = Camp.Enter(d => d.m_Deeple01.m_ClearedMainDive = true);
        Camp.Touch(PopUpState.State.PopDive);
        flow.RcvTap();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));

        flow = Camp.Enter(d => { d.m_Deeple01.m_CurrentStage = 2; d.m_Deeple01.m_MyDifficulty = DIFFICULTY.Easy; });
        Assert.True(((GameObject)Kit.Get(flow.BaseUi.m_UiDeeplePopUp, "m_ContinueDiveButtonObj")).activeSelf);
        flow.TriggerPrepare();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_DiveMap", 300));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// With `ReachLayer` 3, the move panel shows only the Layer1 and Layer2 buttons. Layer0 is
    /// first forced inactive to match the scene. Pushing layer 3 returns to Wait, and the saved
    /// stage becomes 7.
    /// </summary>
    [Fact]
    public void Moving_a_diver_at_camp_to_a_reached_layer_puts_it_on_that_layers_base()
    {
        var flow = Camp.Enter(d => d.m_GameData.ReachLayer = 3);
        var parent = (GameObject)Kit.Get(flow.BaseUi.m_UiMoveToBase, "m_ButtonsParent");
        var layers = Enumerable.Range(0, 4).Select(i => Boot.Child<UnityEngine.UI.Button>(parent, "Layer" + i)).ToArray();
        layers[0].gameObject.SetActive(false); // kept inactive in the scene
        Camp.Touch(PopUpState.State.PopMoveBase);
        flow.RcvTap();
        Assert.Equal(new[] { false, true, true, false }, layers.Select(b => b.gameObject.activeSelf));
        Kit.Make<MoveLayerButton>().PushedButton(3);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(7u, Kit.Reload().m_Deeple01.m_CurrentStage);
    }

    /// <summary>
    /// Slot 1 is at stage 2 with one backpack item, so its pop-up offers escape.
    /// `m_SelectBaseButton` is emptied before `SetLayerToggles`, so only the layer buttons under
    /// `m_ButtonsParent` are toggled.
    /// </summary>
    [Fact]
    public void A_diver_in_mid_dive_escapes_to_a_base_only_after_confirming_and_loses_its_backpack()
    {
        var flow = Camp.Enter(d =>
        {
            d.m_GameData.ReachLayer = 3;
            d.m_Deeple01.m_CurrentStage = 2;
            d.m_BackPack01.m_ItemList.Add(new BackpackElement(1, 1));
        });
        var popUp = flow.BaseUi.m_UiDeeplePopUp;
        Assert.True(((GameObject)Kit.Get(popUp, "m_EscapeButtonObj")).activeSelf);
        flow.RcvMoveBase();
        var layers = Enumerable.Range(0, 4).Select(i => Boot.Child<UnityEngine.UI.Button>((GameObject)Kit.Get(flow.BaseUi.m_UiMoveToBase, "m_ButtonsParent"), "Layer" + i)).ToArray();
        Kit.Set(flow.BaseUi.m_UiMoveToBase, "m_SelectBaseButton", new UnityEngine.UI.Button[0]);
        flow.BaseUi.m_UiMoveToBase.SetLayerToggles();
        Assert.Equal(new[] { false, true, true, false }, layers.Select(b => b.gameObject.activeSelf));
        var button = Kit.Make<MoveLayerButton>();
        // Choosing layer 2 in mid dive waits for confirmation in MoveBaseWcalling. Cancelling
        // returns to MoveBase with the stage still 2. Choosing again and confirming sets the stage
        // to 4, clears the lost flag and empties backpack 1 in the save.
        button.PushedButton(2);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.MoveBaseWcalling));
        flow.PushedCanselEscape();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.MoveBase));
        Assert.Equal(2u, LocalDataMgr.I.m_Deeple01.m_CurrentStage);
        button.PushedButton(2);
        flow.PushedEscape();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.False(flow.m_DeepleController.m_IsLostDeeple);
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.Equal(4u, saved.m_Deeple01.m_CurrentStage);
        Assert.Empty(saved.m_BackPack01.m_ItemList);
    }

    /// <summary>
    /// With 3 crystals, the first item unlock leaves 2 and raises the shop level to 5. Closing the
    /// level-up panel shows the unlock tutorial once. Closing that and waiting a second hides it,
    /// returns to Wait and saves `m_UnlockSystem` as seen.
    /// </summary>
    [Fact]
    public void Unlocking_the_next_shop_item_pays_crystals_raises_the_shop_level_and_teaches_the_unlock_once()
    {
        var flow = Camp.Enter(d => d.m_GameData.m_HaveCrystal = 3);
        Camp.Touch(PopUpState.State.UnlockItem);
        flow.RcvTap();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.UnlockItem));
        flow.BaseUi.m_ItemUnlockUi.CloseLevelUpPanel();
        var tutorial = (GameObject)Kit.Get(flow.BaseUi.m_ItemUnlockUi, "m_UnlockTutoObj");
        Assert.True(tutorial.activeSelf);
        Kit.Make<UiUnlockTutorial>().CloseUnlockTuto();
        Engine.RunSeconds(1);
        Assert.False(tutorial.activeSelf);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.Equal(5, saved.m_BaseCampData.m_LevelShopMaster);
        Assert.Equal(2, saved.m_GameData.m_HaveCrystal);
        Assert.True(saved.m_TutorialData.m_UnlockSystem);
    }

    /// <summary>
    /// With 9 crystals at shop level 40, the item unlock is refused and the flow stays in Wait. The
    /// skill unlock from 42 goes through to 43, which disables its collider without setting
    /// `m_UnlockAll`.
    /// </summary>
    [Fact]
    public void An_unlock_is_refused_short_of_crystals_and_the_last_item_and_skill_unlocks_set_the_all_unlocked_flag()
    {
        var flow = Camp.Enter(d =>
        {
            d.m_GameData.m_HaveCrystal = 9;
            d.m_BaseCampData.m_LevelShopMaster = 40;
            d.m_BaseCampData.m_LevelSkillMaster = 42;
            d.m_TutorialData.m_UnlockSystem = true;
        });
        Camp.Touch(PopUpState.State.UnlockItem);
        flow.RcvTap();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Camp.Touch(PopUpState.State.UnlockSkill);
        flow.RcvTap();
        flow.BaseUi.m_SkillUnlockUi.CloseLevelUpPanel();
        Engine.RunSeconds(1);
        Assert.False(((Collider2D)Kit.Get(flow, "m_UnlockSkillColl")).enabled);
        Assert.False(LocalDataMgr.I.m_GameData.m_UnlockAll);

        // Once the crystals are set to 10, the item unlock goes from 40 to 41 and leaves 0
        // crystals. Its collider turns off too. With both collider-disabling unlocks done,
        // `m_UnlockAll` is saved true.
        LocalDataMgr.I.m_GameData.m_HaveCrystal = 10;
        Camp.Touch(PopUpState.State.UnlockItem);
        flow.RcvTap();
        flow.BaseUi.m_ItemUnlockUi.CloseLevelUpPanel();
        Engine.RunSeconds(1);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.False(((Collider2D)Kit.Get(flow, "m_UnlockItemColl")).enabled);
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.Equal((41, 43, 0), (saved.m_BaseCampData.m_LevelShopMaster, saved.m_BaseCampData.m_LevelSkillMaster, saved.m_GameData.m_HaveCrystal));
        Assert.True(saved.m_GameData.m_UnlockAll);
    }

    /// <summary>
    /// Two crystal points become two crystal children. Mining the first takes 1.1 seconds and then
    /// destroys it. The crystal count becomes 2 and the points drop from 2 to 1. With the count set
    /// to 999, the second crystal still uses up a point and disappears, but the count stays at 999.
    /// </summary>
    [Fact]
    public void Mining_a_crystal_adds_one_up_to_999_uses_up_a_crystal_point_and_removes_the_crystal_after_a_second()
    {
        var flow = Camp.Enter(d => d.m_GameData.m_BaseCrystalPoint = 2);
        var crystals = ((GameObject)Kit.Get(flow, "m_CrystralParent")).transform;
        var first = crystals.GetChild(0).GetComponent<BaseObjTrigger>();
        Camp.Touch(first);
        flow.RcvTap();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.MineCrystal));
        Engine.RunSeconds(1.1f);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.True(first == null);
        Assert.Equal((2, 1), (LocalDataMgr.I.m_GameData.m_HaveCrystal, LocalDataMgr.I.m_GameData.m_BaseCrystalPoint));

        LocalDataMgr.I.m_GameData.m_HaveCrystal = 999;
        Camp.Touch(crystals.GetChild(0).GetComponent<BaseObjTrigger>());
        flow.RcvTap();
        Engine.RunSeconds(1.1f);
        Assert.Equal(0, crystals.childCount);
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.Equal((999, 0), (saved.m_GameData.m_HaveCrystal, saved.m_GameData.m_BaseCrystalPoint));
    }

    /// <summary>
    /// 4 crystals minus 3 leaves 1. The storage grows by 5 slots, to 25.
    /// </summary>
    [Fact]
    public void Expanding_the_storage_pays_three_crystals_for_five_more_slots()
    {
        var flow = Camp.Enter(d => d.m_GameData.m_HaveCrystal = 4);
        Camp.Touch(PopUpState.State.AddStorage);
        flow.RcvTap();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.AddStorage));
        flow.BaseUi.m_UiAddStorage.PushedAddStorage();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.Equal((25u, 1), (saved.m_Storage.m_MaxNum, saved.m_GameData.m_HaveCrystal));
    }

    /// <summary>
    /// With 2 crystals, the push is refused and the panel stays open at 98 slots. With 6 crystals,
    /// 98 plus 5 is held to 100 and 3 are paid, leaving 3. Reopening shows "Max", and a further
    /// push leaves the 3 crystals untouched.
    /// </summary>
    [Fact]
    public void The_storage_is_not_expanded_short_of_crystals_and_stops_at_100_slots()
    {
        var flow = Camp.Enter(d => { d.m_GameData.m_HaveCrystal = 2; d.m_Storage.m_MaxNum = 98; });
        var ui = flow.BaseUi.m_UiAddStorage;
        Camp.Touch(PopUpState.State.AddStorage);
        flow.RcvTap();
        ui.PushedAddStorage();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.AddStorage));
        Assert.Equal(98u, StorageMgr.I.MyStaroge.m_MaxNum);
        ui.ClosePanel();

        LocalDataMgr.I.m_GameData.m_HaveCrystal = 6;
        flow.RcvTap();
        ui.PushedAddStorage();
        Assert.Equal(100u, StorageMgr.I.MyStaroge.m_MaxNum);
        flow.RcvTap();
        Assert.Equal("Max", ((UnityEngine.UI.Text)Kit.Get(ui, "m_PreStrgSize")).text);
        ui.PushedAddStorage();
        Assert.Equal(3, LocalDataMgr.I.m_GameData.m_HaveCrystal);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The first present box sprite is on at arrival, because the present list isn't empty.
    /// `SetColl` is called before the touch. The tap pays the first entry only, 2500 Dep on top of
    /// the 500 a new game holds, giving 3000. The 100 entry stays queued.
    /// </summary>
    [Fact]
    public void The_present_box_shows_at_arrival_and_tapping_it_pays_the_first_present()
    {
        var flow = Camp.Enter(d =>
        {
            d.m_BaseCampData.m_PresentList.Add(new RewardData(REACH_REWARD.Dep, 2500));
            d.m_BaseCampData.m_PresentList.Add(new RewardData(REACH_REWARD.Dep, 100));
        });
        var box = flow.BaseUi.m_PresentBox;
        var sprites = (SpriteRenderer[])Kit.Get(box, "m_SpriteR");
        Assert.True(sprites[0].enabled);
        box.SetColl();
        Camp.Touch(PopUpState.State.PresentBox);
        flow.RcvTap();
        Assert.False(sprites[0].enabled);
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.Equal(3000, saved.m_GameData.Dep);
        Assert.Equal(100, Assert.Single(saved.m_BaseCampData.m_PresentList).m_RewardValue);
    }

    /// <summary>
    /// A review request opens PleaseReview on arrival. Review opens the Android store link once and
    /// returns to Wait with slot 1 selected. The reloaded archive records Never, so a later request
    /// arrives straight in Wait.
    /// </summary>
    [Fact]
    public void The_review_prompt_opens_at_arrival_and_review_opens_the_store_and_never_asks_again()
    {
        var flow = Camp.Enter(d => GameArchive.I.m_IsPleaseReview = true);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.PleaseReview));
        UiPleaseReview.I.PushReview();
        Assert.Equal(CommonDefine.STORE_URL_ANDROID, Assert.Single(Engine.OpenedUrls));
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Equal(DeepleNo.DEEPLE_01, GameArchive.I.m_SelectedDeepleNo);
        Assert.Empty(Engine.Exceptions);
        Kit.Reload();
        Assert.Equal(REVIEW_STATE.Never, GameArchive.I.NowReviewState);
        GameArchive.I.m_IsPleaseReview = true;
        Assert.True(Camp.Arrive().IsCurrentState(BaseMainFlow.State.Wait));
    }

    /// <summary>
    /// Later only clears the request flag, so the next request asks again. Never opens no link, and
    /// the request after it is ignored.
    /// </summary>
    [Fact]
    public void Later_asks_again_after_a_later_dive_and_never_does_not()
    {
        Camp.Enter(d => GameArchive.I.m_IsPleaseReview = true);
        UiPleaseReview.I.PushLater();
        Assert.False(GameArchive.I.m_IsPleaseReview);
        GameArchive.I.m_IsPleaseReview = true;
        Assert.True(Camp.Arrive().IsCurrentState(BaseMainFlow.State.PleaseReview));
        UiPleaseReview.I.PushNever();
        Assert.Empty(Engine.OpenedUrls);
        GameArchive.I.m_IsPleaseReview = true;
        Assert.True(Camp.Arrive().IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Fresh diver and tutorial data show the GameStart page. After OK and half a second the flow
    /// is in Wait and the page is hidden. With a living diver in slot 1, the next arrival shows the
    /// DeepleCtrl page and selects slot 1. Base and control are saved as seen, and rescue stays
    /// unseen.
    /// </summary>
    [Fact]
    public void The_base_tutorials_show_on_the_first_arrival_and_with_the_first_diver_and_are_saved_as_seen()
    {
        var flow = Camp.Enter(d => { d.m_Deeple01 = new DeepleParamater(); d.m_TutorialData = new TutorialData(); });
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Tutorial));
        Assert.True(BaseTutorial.I.IsCurrentState(BaseTutorial.State.GameStart));
        BaseTutorial.I.PushedOkButton();
        Engine.RunSeconds(0.5f);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.False(BaseTutorial.I.m_BaseTutoarilObj.activeSelf);

        LocalDataMgr.I.m_Deeple01 = new DeepleParamater { IsDead = false };
        flow = Camp.Arrive();
        Assert.True(BaseTutorial.I.IsCurrentState(BaseTutorial.State.DeepleCtrl));
        BaseTutorial.I.PushedOkButton();
        Engine.RunSeconds(0.5f);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Equal(DeepleNo.DEEPLE_01, GameArchive.I.m_SelectedDeepleNo);
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload().m_TutorialData;
        Assert.True(saved.m_Base && saved.m_CtrlDeepleInBase && !saved.m_RescueDeeple);
    }

    /// <summary>
    /// With slot 1 lost and the control and rescue pages unseen, arrival shows the rescue page. Two
    /// OK presses end in Wait. Only the rescue page is saved as seen, so the control page is left
    /// for a later arrival.
    /// </summary>
    [Fact]
    public void With_only_a_lost_diver_the_rescue_tutorial_shows_and_the_control_tutorial_waits()
    {
        var flow = Camp.Enter(d =>
        {
            d.m_Deeple01.IsLost = true;
            d.m_TutorialData.m_CtrlDeepleInBase = d.m_TutorialData.m_RescueDeeple = false;
        });
        Assert.True(BaseTutorial.I.IsCurrentState(BaseTutorial.State.RescueDeeple));
        BaseTutorial.I.PushedOkButton();
        Engine.RunSeconds(0.5f);
        BaseTutorial.I.PushedOkButton();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload().m_TutorialData;
        Assert.True(saved.m_RescueDeeple && !saved.m_CtrlDeepleInBase);
    }

    /// <summary>
    /// The debug panel and its back filter start inactive so that `ActiveDebugPanel` has something
    /// to open. `m_WillUpdateSkillLesson` is reset by hand between the skill and shop buttons.
    /// Comma halves the world speed against `Time.deltaTime` and Period restores it. The saved
    /// totals are 2500 Dep, 20 crystals, 99 memories and layer 2, with every skill but one learned.
    /// </summary>
    [Fact]
    public void The_debug_panel_adds_money_crystals_memories_skills_and_layers_and_saves_them()
    {
        var flow = Camp.Enter(d => d.m_GameData.m_HaveCrystal = 0);
        var debug = Kit.Make<DebugManager>();
        var panel = (GameObject)Kit.Get(debug, "m_Panel");
        panel.SetActive(false);
        ((GameObject)Kit.Get(debug, "m_BackFilter")).SetActive(false);
        debug.ActiveDebugPanel();
        Assert.True(panel.activeSelf);
        debug.PushedInfiniteDep();
        debug.SetCrystalMax();
        debug.SetMemoryMax();
        debug.PushedLearnAllSkill();
        LocalDataMgr.I.m_GameData.m_WillUpdateSkillLesson = false;
        debug.PushedUpdateShop();
        Assert.True(LocalDataMgr.I.m_GameData.m_WillUpdateShop);
        debug.SetClearNextLayer();
        Engine.PressKey(KeyCode.Comma);
        Engine.Step();
        Assert.Equal(Time.deltaTime / 2, SelnobexTime.GetWorldSpeed(), 5);
        Engine.PressKey(KeyCode.Period);
        Engine.Step();
        Assert.Equal(Time.deltaTime, SelnobexTime.GetWorldSpeed(), 5);
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.Equal((2500, 20, 99, 2), (saved.m_GameData.Dep, saved.m_GameData.m_HaveCrystal, saved.m_GameData.m_MemorySkill, saved.m_GameData.ReachLayer));
        Assert.Equal(MasterData.I.GetAllSkillParam().param.Count - 1, saved.m_Deeple01.m_LearnedSkillList.Count);
    }

    /// <summary>
    /// The saved 900 Dep is replaced by the new-game 500 after the wipe. Slot 1 is dead again and
    /// the base tutorial is unseen, and the game restarts at Scene_Opening.
    /// </summary>
    [Fact]
    public void Deleting_the_data_from_the_debug_panel_wipes_it_and_restarts_at_the_game_start()
    {
        Camp.Enter(d => d.m_GameData.Dep = 900);
        Kit.Make<DebugManager>().PushedDeleteData();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Opening", 600));
        Assert.True(LocalDataMgr.I.m_Deeple01.IsDead);
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload();
        Assert.Equal(500, saved.m_GameData.Dep);
        Assert.True(saved.m_Deeple01.IsDead);
        Assert.False(saved.m_TutorialData.m_Base);
    }
}

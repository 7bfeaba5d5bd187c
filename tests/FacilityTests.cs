/*
 * Drives the base camp's facilities end to end through the scene harness. Each test boots a new
 * game with FacilityCamp.Boot, stages divers and data through LocalDataMgr and GameArchive, and
 * loads the camp with FacilityCamp.Base. It then calls the same UI handlers a player's presses
 * reach and steps Engine frames until a state is reached. Results are read back through
 * FacilityCamp.Saved, which restarts and reloads, so such an assertion passes only if the flow
 * really wrote its data. The private helpers at the foot size arrays and open panels before use,
 * and FacilityCamp holds the setup shared by every test.
 */
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class FacilityTests
{
    /// <summary>
    /// Expression-bodied, so each use reads whatever LocalDataMgr.I holds at that moment; after
    /// Boot or a restart these follow the new data rather than a stale reference.
    /// </summary>
    static GameData Game => LocalDataMgr.I.m_GameData;
    static BaseCampData CampData => LocalDataMgr.I.m_BaseCampData;

    /// <summary>
    /// Boot seats no living diver, so slot 01 is the first dead slot and the new hire lands there
    /// while slot 02 stays dead.
    /// </summary>
    [Fact]
    public void Hiring_pays_puts_a_new_diver_in_the_first_dead_slot_saves_and_reloads_the_camp()
    {
        FacilityCamp.Boot();
        var hire = OpenHire();
        // Set after the flow reaches Wait; 1000 less the 700 left in the save shows a Pro hire
        // costs 300.
        Game.Dep = 1000;
        hire.RcvHireButton((int)HIRE_TYPE.Pro);
        Assert.True(Engine.RunUntil(() => hire.m_IsEndResult));
        // Pressing the black filter after the result ends hiring and loads the camp scene, which
        // the next wait watches for; Boot registered that scene empty.
        hire.PushedResultBlackFilter();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp"));
        Assert.Empty(Engine.Exceptions);
        // Read from the live data before any restart: the hired Pro's first talent has Type 1 in
        // the master data.
        Assert.Equal(1, MasterData.I.GetTalentParamFromId(LocalDataMgr.I.m_Deeple01.m_TalentList[0]).Type);

        // Everything from here reads only what was written to storage, so a hire that charged Dep
        // but never saved would fail these checks.
        var saved = FacilityCamp.Saved();
        Assert.Equal(700, saved.m_GameData.Dep);
        var d = saved.m_Deeple01;
        Assert.False(d.IsDead);
        // The hire rolls two or three talents, a name and a first set skill for the new diver.
        Assert.InRange(d.m_TalentList.Count, 2, 3);
        Assert.False(string.IsNullOrEmpty(d.m_Name));
        Assert.NotEqual(0, d.m_SetSkillList[0]);
        Assert.True(saved.m_Deeple02.IsDead);
        Assert.NotNull(saved.m_BackPack01);
    }

    [Fact]
    public void Recommended_divers_are_rolled_when_flagged_and_hiring_one_flags_a_new_roll()
    {
        FacilityCamp.Boot();
        var hire = OpenHire();
        Game.Dep = 99999;
        // With slot 01 alive, slot 02 becomes the first dead slot, which is where the recommended
        // diver must land.
        LocalDataMgr.I.m_Deeple01.IsDead = false;
        // The new game leaves the recommend flag set, so switching to Recommend rolls the list at
        // once and clears the flag.
        hire.PushedChangeHireSystem();
        Assert.Equal(BaseHireFlow.HireSystem.Recommend, hire.m_HireSystem);
        Assert.False(Game.m_WillUpdateRecommend);
        // Entry 1 of the rolled list, holding three to five talents, is the diver hired below.
        var pick = CampData.m_RecommendDParams[1];
        Assert.InRange(pick.m_TalentList.Count, 3, 5);
        Assert.True(Engine.RunUntil(() => hire.IsCurrentState(BaseHireFlow.HireState.Wait)));
        // The expected price is GameArchive's talent-based cost floored at 500; a cost of 320
        // would still charge 500, while 800 charges 800.
        int cost = Math.Max(500, GameArchive.I.GetCostForHire(pick.m_TalentList));

        // The index matches the entry read above, so name and talents can be compared with the
        // saved slot 02.
        hire.RcvRecommendHireButton(1);
        Assert.True(Engine.RunUntil(() => hire.m_IsEndResult));
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        Assert.Equal(99999 - cost, saved.m_GameData.Dep);
        // Hiring from the list sets m_WillUpdateRecommend again, so the next visit rolls a fresh
        // list.
        Assert.True(saved.m_GameData.m_WillUpdateRecommend);
        Assert.Equal(pick.m_Name, saved.m_Deeple02.m_Name);
        Assert.Equal(pick.m_TalentList, saved.m_Deeple02.m_TalentList);
    }

    /// <summary>
    /// Dep 299 is one short of the 300 a Pro hire costs, so the press is refused and nothing is
    /// saved or charged.
    /// </summary>
    [Fact]
    public void Hiring_short_of_Dep_is_refused_and_closing_goes_back_to_the_camp()
    {
        FacilityCamp.Boot();
        // A living diver in slot 01 leaves slot 02 dead, which is what lets PopHire open the hire
        // panel.
        FacilityCamp.Diver();
        Game.Dep = 299;
        var flow = FacilityCamp.Base();
        // The hire flow is built before the tap, and one frame runs, so the camp has a hire panel
        // to open when PopHire is chosen.
        var hire = MakeHire();
        Engine.Step();
        FacilityCamp.Tap(PopUpState.State.PopHire);
        Assert.True(Engine.RunUntil(() => hire.IsCurrentState(BaseHireFlow.HireState.Wait)));
        hire.RcvHireButton((int)HIRE_TYPE.Pro);
        // Checked at once with no frames run: the refused press never leaves Wait.
        Assert.True(hire.IsCurrentState(BaseHireFlow.HireState.Wait));
        // Closing returns both flows together: the camp to Wait and the hire flow to None.
        hire.PushedCloseButton();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.True(hire.IsCurrentState(BaseHireFlow.HireState.None));
        var saved = FacilityCamp.Saved();
        Assert.Equal(299, saved.m_GameData.Dep);
        Assert.True(saved.m_Deeple02.IsDead);
    }

    [Fact]
    public void The_hire_facility_stays_shut_while_every_slot_holds_a_living_diver()
    {
        FacilityCamp.Boot();
        // All three slots hold living divers, so no dead slot is left to hire into.
        foreach (var no in new[] { DeepleNo.DEEPLE_01, DeepleNo.DEEPLE_02, DeepleNo.DEEPLE_03 }) FacilityCamp.Diver(no);
        var flow = FacilityCamp.Base();
        FacilityCamp.Tap(PopUpState.State.PopHire);
        // The tap leaves the camp in Wait, meaning no hire state was entered.
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
    }

    [Fact]
    public void Status_shows_the_selected_diver_and_dismissing_pays_200_empties_the_slot_and_reloads()
    {
        FacilityCamp.Boot();
        // Ann sits in slot 02 with items 3 and 12 in her backpack, which the status shows as a
        // count of 2.
        FacilityCamp.Diver(DeepleNo.DEEPLE_02, "Ann", 3, 12);
        var flow = FacilityCamp.Base();
        var ui = flow.BaseUi.m_DeepleStatusUi;
        // Status sizes the panel's arrays before PushedStats fills them.
        Status(ui);
        flow.PushedStats();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Stats));
        Assert.Equal("Ann", FacilityCamp.Text(ui, "m_NameText"));
        Assert.Equal("2", FacilityCamp.Text(ui, "m_ItemNumInBackpack"));
        ui.OpenDismissPanel();
        // The panel is still animating in, so this first OpenDismissPanel call does nothing; the
        // second, after 0.4 seconds, opens it.
        Assert.False(FacilityCamp.Get<bool>(ui, "m_WcallingDismissNow")); // still opening
        Engine.RunSeconds(0.4f);
        ui.OpenDismissPanel();
        // With the new game's 500 Dep the 200 the dismissal costs is affordable, so the OK button
        // is live.
        Assert.True(FacilityCamp.Get<Button>(ui, "m_ButtonDismissOk").interactable);
        ui.PushedDismissButton();
        // Dismissing reloads the camp, so the wait looks for a BaseMainFlow.I that is neither null
        // nor the old flow, with a limit of 300.
        Assert.True(Engine.RunUntil(() => BaseMainFlow.I != flow && BaseMainFlow.I != null, 300)); // the camp reloads
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        // 500 less the 200 for dismissal leaves 300; the slot is dead and its backpack emptied.
        Assert.Equal(300, saved.m_GameData.Dep);
        Assert.True(saved.m_Deeple02.IsDead);
        Assert.Empty(saved.m_BackPack02.m_ItemList);
    }

    [Fact]
    public void Dismiss_is_not_offered_short_of_200_Dep()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver(DeepleNo.DEEPLE_01, "Bob", 1);
        // One short of the 200 a dismissal costs.
        Game.Dep = 199;
        var flow = FacilityCamp.Base();
        Status(flow.BaseUi.m_DeepleStatusUi);
        flow.PushedStats();
        Engine.RunSeconds(0.4f);
        flow.BaseUi.m_DeepleStatusUi.OpenDismissPanel();
        // The panel still opens, but its OK button is off, so a dismissal cannot be confirmed.
        Assert.False(FacilityCamp.Get<Button>(flow.BaseUi.m_DeepleStatusUi, "m_ButtonDismissOk").interactable);
        // Cancelling the status returns the camp to Wait.
        flow.PushedCanselStats();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
    }

    [Fact]
    public void Setting_the_backpack_moves_items_between_storage_and_backpack_and_saves_both()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver(DeepleNo.DEEPLE_01, "Ann", 3);
        // Storage gets items 7 and 5 after Ann's backpack item 3.
        LocalDataMgr.I.m_Storage.m_ItemList.AddRange(new[] { new BackpackElement(7, 1), new BackpackElement(5, 1) });
        // The storage buttons are loaded from this Resources path, so the prefab must be
        // registered before the panel opens.
        FacilityCamp.Prefab<UiButtonStorageItem>("Prefab/Base/StorageItemButton");
        var flow = FacilityCamp.Base();
        var ui = flow.BaseUi.m_UiSetBackPack;
        flow.PushedBackPackButton();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.SettingBackPack));
        var buttons = flow.GetComponentsInChildren<UiButtonStorageItem>();
        // Buttons list the backpack's item first, then storage in list order: 3, then 7 and 5.
        Assert.Equal(new uint[] { 3, 7, 5 }, buttons.Select(b => b.m_Id));
        // One item in the backpack before any move.
        Assert.Equal("1", FacilityCamp.Get<Text>(ui, "m_BackpackNumText").text);

        ui.PushedSaveBackpack(); // refused while the first-use tutorial shows
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.SettingBackPack));
        // Closing the tutorial and letting its fade run sets m_BackPackInBase in memory, checked
        // here before any save.
        ui.CloseTuto();
        Engine.RunSeconds(0.4f);
        Assert.True(LocalDataMgr.I.m_TutorialData.m_BackPackInBase);

        // Each press moves that item across; after both, storage holds 3 and 5, hence the count of
        // 2.
        buttons[1].PushedButton(); // 7 into the backpack
        buttons[0].PushedButton(); // 3 into the storage
        Assert.Equal("2", FacilityCamp.Get<Text>(ui, "m_StorageNumText").text);
        // Save is accepted now that the tutorial has closed, and the camp returns to Wait.
        ui.PushedSaveBackpack();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        // The backpack holds only 7 and storage keeps 3 and 5 in that order, with the tutorial
        // flag saved alongside.
        Assert.Equal(new uint[] { 7 }, saved.m_BackPack01.m_ItemList.Select(e => e.ItemId));
        Assert.Equal(new uint[] { 3, 5 }, saved.m_Storage.m_ItemList.Select(e => e.ItemId));
        Assert.True(saved.m_TutorialData.m_BackPackInBase);
    }

    [Fact]
    public void A_full_backpack_or_storage_refuses_the_move_and_cancel_keeps_both()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver(DeepleNo.DEEPLE_01, "Ann", 3);
        // One backpack slot and room for one storage item, each already filled by 3 and 5.
        LocalDataMgr.I.m_BackPack01.m_MaxSlot = 1;
        LocalDataMgr.I.m_Storage.m_MaxNum = 1;
        LocalDataMgr.I.m_Storage.m_ItemList.Add(new BackpackElement(5, 1));
        // Marked done so no first-use tutorial shows when the panel opens.
        LocalDataMgr.I.m_TutorialData.m_BackPackInBase = true;
        FacilityCamp.Prefab<UiButtonStorageItem>("Prefab/Base/StorageItemButton");
        var flow = FacilityCamp.Base();
        flow.PushedBackPackButton();
        var buttons = flow.GetComponentsInChildren<UiButtonStorageItem>();
        // Button 0 is backpack item 3 and button 1 storage item 5; neither move fits, so 0 stays
        // on and 1 stays off.
        buttons[0].PushedButton();
        buttons[1].PushedButton();
        Assert.True(buttons[0].m_IsOn);
        Assert.False(buttons[1].m_IsOn);
        // Cancelling leaves both lists as they were loaded, checked directly in memory.
        flow.BaseUi.m_UiSetBackPack.PushedCancelBackpack();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Equal(3u, LocalDataMgr.I.m_BackPack01.m_ItemList.Single().ItemId);
        Assert.Equal(5u, LocalDataMgr.I.m_Storage.m_ItemList.Single().ItemId);
    }

    [Fact]
    public void Holding_a_skill_and_dropping_it_on_a_slot_swaps_it_in_and_saves_the_diver()
    {
        FacilityCamp.Boot();
        var d = FacilityCamp.Diver();
        d.m_LearnedSkillList.AddRange(new[] { new SkillStruct(5, 1), new SkillStruct(7, 1) });
        // Four set-skill slots with 0 as empty: skill 5 in slot 0 and skill 7 in slot 2.
        d.m_SetSkillList.AddRange(new[] { 5, 0, 7, 0 });
        var flow = FacilityCamp.Base();
        var ui = flow.BaseUi.m_UiSetSkill;
        // Skill buttons are spawned from this filled prefab; m_UiCam is set to null.
        Kit.Set(ui, "m_SkillButtonPrefab", FacilityCamp.Prefab<UiButtonSkill>(null).gameObject);
        Kit.Set(ui, "m_UiCam", null);
        var slots = FacilityCamp.Get<Image[]>(ui, "m_SettingSkillImages");
        // The four slot images are laid out at x 0, 100, 200 and 300, so a drop point can be
        // placed near one of them.
        for (int i = 0; i < 4; i++) slots[i].transform.position = new Vector3(100 * i, 0, 0);

        flow.PushedSkillButton();
        Assert.True(ui.IsCurrentState(UiSetSkill.SetSkillState.Tutorial)); // first use
        // Leaving the tutorial is what first builds the skill buttons read next.
        ui.PushedOkInTutorial();
        var buttons = ui.m_SkillButtonParent.GetComponentsInChildren<UiButtonSkill>();
        // Buttons follow the learned list order, 5 then 7.
        Assert.Equal(new[] { 5, 7 }, buttons.Select(b => b.m_SkillData.id));

        buttons[0].OnPointerDown(null); // a short tap only shows the skill
        // Three frames is shorter than a hold, so the release and press only show the skill and
        // the state stays Wait.
        Engine.Steps(3);
        buttons[0].OnPointerUp(null);
        buttons[0].PushedButton();
        Assert.True(ui.IsCurrentState(UiSetSkill.SetSkillState.Wait));

        Engine.SetMouse(true, new Vector3(10, 5, 0)); // hold 7 and drag it to slot 0
        buttons[1].OnPointerDown(null);
        // Holding the pointer down moves the panel into Holding within 60 frames.
        Assert.True(Engine.RunUntil(() => ui.IsCurrentState(UiSetSkill.SetSkillState.Holding), 60));
        Engine.Step();
        // Released at (10, 5), nearest slot 0 at x 0: 7 goes there and the 5 it held moves to slot
        // 2, where 7 came from, giving 7, 0, 5, 0.
        Engine.SetMouse(false, new Vector3(10, 5, 0));
        Engine.Step();
        Assert.True(ui.IsCurrentState(UiSetSkill.SetSkillState.Wait));
        Assert.Equal(new[] { 7, 0, 5, 0 }, d.m_SetSkillList);

        Engine.SetMouse(true, new Vector3(150, 300, 0)); // dropped far from every slot: nothing changes
        buttons[0].OnPointerDown(null);
        Assert.True(Engine.RunUntil(() => ui.IsCurrentState(UiSetSkill.SetSkillState.Holding), 60));
        Engine.SetMouse(false, new Vector3(150, 300, 0));
        Engine.Step();
        // The drop at (150, 300) lies far from every slot, so the list is unchanged.
        Assert.Equal(new[] { 7, 0, 5, 0 }, d.m_SetSkillList);
        // Cancelling returns to the camp; the 0.4 seconds let the panel finish closing before the
        // restart.
        flow.PushedCanselSetSkill();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Engine.RunSeconds(0.4f);
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        // The swapped list and m_SetSkill are in the save, so the edits are kept even though the
        // panel closed through cancel.
        Assert.Equal(new[] { 7, 0, 5, 0 }, saved.m_Deeple01.m_SetSkillList);
        Assert.True(saved.m_TutorialData.m_SetSkill);
    }

    [Fact]
    public void Buying_puts_items_in_the_backpack_or_storage_raises_slots_and_pays()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        Game.Dep = 5000;
        // Cleared so opening the shop keeps the fixed stock set next instead of rerolling it.
        Game.m_WillUpdateShop = false;
        // Stock slots 0 to 4 hold items 5, 2, 46, 4 and 9.
        CampData.m_SellItemIdList = new uint[] { 5, 2, 46, 4, 9 };
        var shop = OpenShop();

        shop.PushedBuyItemButton(0);
        // Pressing slot 0, item 5, opens the buy confirm.
        Assert.True(shop.IsCurrentState(UiShoppingFlow.State.Wcalling_BuyItem));
        shop.PushedBuyItemButton(2); // another slot pressed behind the confirm: ignored
        shop.PushedBuyItemForBp();
        // Slot 1, item 2, goes to storage.
        shop.PushedBuyItemButton(1);
        shop.PushedBuyItemForStorage();
        shop.PushedBuyItemButton(2); // Big Bag: one backpack level
        shop.PushedBuyItemForBp();
        shop.PushedBuyItemButton(2); // sold out
        Assert.True(shop.IsCurrentState(UiShoppingFlow.State.Wait));
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        // The three purchases cost 300, 120 and 1500, leaving 5000 - 1920 = 3080.
        Assert.Equal(5000 - 300 - 120 - 1500, saved.m_GameData.Dep);
        Assert.Equal(new uint[] { 5 }, saved.m_BackPack01.m_ItemList.Select(e => e.ItemId));
        Assert.Equal(new uint[] { 2 }, saved.m_Storage.m_ItemList.Select(e => e.ItemId));
        // The bag is not kept as an item: it raises the diver's BackPackSlot level to 1, and the
        // backpack's max slots read 9.
        Assert.Equal(1, saved.m_Deeple01.m_ParamUpLevelNum[(int)PARAMATER_UP_TYPE.BackPackSlot]);
        Assert.Equal(9, saved.m_BackPack01.m_MaxSlot);
        // The first three stock slots are marked sold; slots 3 and 4 were never bought.
        Assert.Equal(new[] { true, true, true, false, false }, saved.m_BaseCampData.m_SoldItem);
    }

    [Fact]
    public void The_stock_is_rerolled_when_flagged_and_buying_is_refused_short_of_Dep_or_room()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver().m_CurrentStage = 2; // away from a base: nothing into the backpack
        // 149 Dep lies between the two prices used below.
        Game.Dep = 149;
        // A sold mark and zero storage room; the new game leaves m_WillUpdateShop set, so opening
        // the shop rerolls.
        CampData.m_SoldItem[0] = true;
        LocalDataMgr.I.m_Storage.m_MaxNum = 0;
        var shop = OpenShop();
        // The rerolled stock is items 1, 3, 4, 8 and 9 in any order, so it is compared sorted, and
        // the roll clears every sold mark and the flag.
        Assert.Equal(new uint[] { 1, 3, 4, 8, 9 }, CampData.m_SellItemIdList.OrderBy(i => i));
        Assert.DoesNotContain(true, CampData.m_SoldItem);
        Assert.False(Game.m_WillUpdateShop);

        int cheap = Array.IndexOf(CampData.m_SellItemIdList, 1u); // Herb, 100
        int dear = Array.IndexOf(CampData.m_SellItemIdList, 4u); // Lantern, 150
        // 150 is over 149, so the confirm never opens.
        shop.PushedBuyItemButton(dear);
        Assert.True(shop.IsCurrentState(UiShoppingFlow.State.Wait));
        // 100 is affordable, so the confirm opens.
        shop.PushedBuyItemButton(cheap);
        Assert.True(shop.IsCurrentState(UiShoppingFlow.State.Wcalling_BuyItem));
        var wcall = shop.m_WcallBuyItem;
        // Both targets are off: the diver is away from a base and storage has no room.
        Assert.False(FacilityCamp.Get<Button>(wcall, "m_BuyForBackpackButton").interactable);
        Assert.False(FacilityCamp.Get<Button>(wcall, "m_BuyForStorageButton").interactable);
        // Cancelling the confirm spends nothing.
        shop.PushCanselWcallItem();
        Assert.Equal(149, Game.Dep);
    }

    [Fact]
    public void A_bag_is_not_offered_for_the_backpack_of_a_diver_away_from_a_base()
    {
        FacilityCamp.Boot();
        // Stage 2 is away from a base.
        FacilityCamp.Diver().m_CurrentStage = 2;
        Game.Dep = 5000;
        Game.m_WillUpdateShop = false;
        CampData.m_SellItemIdList = new uint[] { 5, 2, 46, 4, 9 };
        var shop = OpenShop();
        shop.PushedBuyItemButton(2); // Big Bag
        // Dep is plenty, yet the backpack target is off for the bag.
        Assert.False(FacilityCamp.Get<Button>(shop.m_WcallBuyItem, "m_BuyForBackpackButton").interactable);
    }

    [Fact]
    public void Selling_marked_items_adds_their_value_and_keeps_the_rest()
    {
        FacilityCamp.Boot();
        // Ann carries items 5 and 44; storage gets 45 and 1.
        FacilityCamp.Diver(DeepleNo.DEEPLE_01, "Ann", 5, 44);
        LocalDataMgr.I.m_Storage.m_ItemList.AddRange(new[] { new BackpackElement(45, 1), new BackpackElement(1, 1) });
        var shop = OpenShop();
        shop.PushedSellButton();
        Assert.True(shop.IsCurrentState(UiShoppingFlow.State.Sell_Select));
        var icons = FacilityCamp.Get<GameObject>(shop, "m_SellIconParent").GetComponentsInChildren<SellItemIcon>();
        // Icons list the backpack before storage: 5, 44, then 45, 1.
        Assert.Equal(new uint[] { 5, 44, 45, 1 }, icons.Select(i => i.m_Id));
        icons[1].PushedButton(); // Silver Ring 400
        icons[2].PushedButton(); // Gold Idol 1000
        // Pressing an icon twice unmarks it, so item 1 stays unsold.
        icons[3].PushedButton();
        icons[3].PushedButton(); // unmarked again
        shop.PushedDisideSellButton();
        Assert.True(shop.IsCurrentState(UiShoppingFlow.State.Wait));
        Engine.RunSeconds(0.5f);
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        // The new game's 500 plus 400 and 1000 for the two marked items.
        Assert.Equal(500 + 400 + 1000, saved.m_GameData.Dep);
        // Only the marked items leave: 5 stays in the backpack and 1 in storage.
        Assert.Equal(new uint[] { 5 }, saved.m_BackPack01.m_ItemList.Select(e => e.ItemId));
        Assert.Equal(new uint[] { 1 }, saved.m_Storage.m_ItemList.Select(e => e.ItemId));
    }

    [Fact]
    public void Watching_the_ad_flags_a_new_stock_and_reloads_the_camp()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        // Cleared first; the saved check below shows watching the shop's ad leaves it clear.
        Game.m_WillUpdateRewardTv = false;
        var shop = OpenShop();
        var stock = CampData.m_SellItemIdList.ToArray();
        // The update button offers the ad and PushedWatchVideo plays it; on reward the shop closes
        // and the camp reloads, so the wait is for UiShoppingFlow.I to go null.
        shop.PushedUpdateListButton();
        shop.PushedWatchVideo();
        Assert.True(Engine.RunUntil(() => UiShoppingFlow.I == null, 300)); // the camp reloads
        Assert.Contains("Update goods in shop", FacilityCamp.Dialog());
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        // A watched ad flags both the shop stock and the recommended hires for a reroll on the
        // next visit.
        Assert.True(saved.m_GameData.m_WillUpdateShop);
        Assert.True(saved.m_GameData.m_WillUpdateRecommend);
        Assert.False(saved.m_GameData.m_WillUpdateRewardTv);
    }

    [Fact]
    public void An_ad_that_did_not_load_gives_no_new_stock()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        var shop = OpenShop();
        // Set before the press, so the shop's ad request fails.
        Kit.FailAdLoad();
        shop.PushedUpdateListButton();
        shop.PushedWatchVideo();
        // Two frames are enough for the failure to be handled and both messages queued.
        Engine.Steps(2);
        Assert.True(shop.IsCurrentState(UiShoppingFlow.State.Wait));
        Assert.Equal(new[] { "Sorry, It can't load Ad Video now.", "Could not receive the reward." }, FacilityCamp.Dialog());
        // The stock is not flagged, so no reroll follows.
        Assert.False(Game.m_WillUpdateShop);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Learning_the_skill_on_sale_adds_it_to_the_diver_and_pays_Dep()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        var flow = FacilityCamp.Base();
        var master = flow.BaseUi.m_UiSkillMasterFlow;
        Assert.Equal(1, CampData.m_SellSkillId); // skill master level 0 sells Heal (400)
        FacilityCamp.Tap(PopUpState.State.PopSkillMaster);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.LearnSkill));
        // The new game's 500 Dep covers the 400, and the diver is at a base, so Learn is live.
        Assert.True(FacilityCamp.Get<Button>(master.m_WcallLearnSkill, "m_LearnButton").interactable);
        // false selects paying in Dep rather than crystals.
        master.PushedLearnSkillButton(false);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        FacilityCamp.Tap(PopUpState.State.PopSkillMaster); // sold out
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        // 500 less 400 leaves 100; Heal is learned at level 1 and the skill marked sold.
        Assert.Equal(100, saved.m_GameData.Dep);
        Assert.Equal(1, saved.m_Deeple01.m_LearnedSkillList.Single(k => k.id == 1).level);
        Assert.True(saved.m_BaseCampData.m_SoldSkill);
    }

    [Fact]
    public void Learning_is_refused_away_from_a_base_at_max_level_or_short_of_Dep_or_crystals()
    {
        FacilityCamp.Boot();
        var d = FacilityCamp.Diver();
        // One crystal, one short of the two Heal costs.
        Game.m_HaveCrystal = 1;
        var flow = FacilityCamp.Base();
        var master = flow.BaseUi.m_UiSkillMasterFlow;
        var learn = FacilityCamp.Get<Button>(master.m_WcallLearnSkill, "m_LearnButton");
        var crystal = FacilityCamp.Get<Button>(master, "m_CrystalButton");
        // Offer applies a change, closes any open confirm and taps the skill master again, so each
        // check starts from a fresh opening, then reports whether Learn is live.
        bool Offer(Action set) { set(); master.PushCanselWcallSkill(); FacilityCamp.Tap(PopUpState.State.PopSkillMaster); return learn.interactable; }

        // 399 is one short of 400.
        Assert.False(Offer(() => Game.Dep = 399));
        // Enough Dep, but stage 2 is away from a base.
        Assert.False(Offer(() => { Game.Dep = 400; d.m_CurrentStage = 2; }));
        // Back at stage 1, but Heal already at level 3 is refused.
        Assert.False(Offer(() => { d.m_CurrentStage = 1; d.m_LearnedSkillList.Add(new SkillStruct(1, 3)); }));
        // With the level cleared, Dep 400 and stage 1 make the offer live again.
        Assert.True(Offer(() => d.m_LearnedSkillList.Clear()));
        Assert.False(crystal.interactable); // Heal costs 2 crystals
        // The crystal press is refused: no skill is added.
        master.PushedLearnSkillButton(true);
        Assert.Empty(d.m_LearnedSkillList);

        // Three crystals now cover the two Heal costs.
        Game.m_HaveCrystal = 3;
        master.PushCanselWcallSkill();
        FacilityCamp.Tap(PopUpState.State.PopSkillMaster);
        master.PushedLearnSkillButton(true);
        // Paying in crystals takes 2 of 3 and leaves Dep untouched at 400.
        Assert.Equal(1, Game.m_HaveCrystal);
        Assert.Equal(400, Game.Dep);
        Assert.Single(d.m_LearnedSkillList);
    }

    /// <summary>
    /// Stage 1 with Heal at level 3, and stage 2 with no Heal: both block crystal learning despite
    /// 10 crystals.
    /// </summary>
    [Theory]
    [InlineData(1u, 3)]
    [InlineData(2u, 0)]
    public void Crystals_buy_no_skill_at_max_level_or_away_from_a_base(uint _stage, int _healLevel)
    {
        FacilityCamp.Boot();
        var d = FacilityCamp.Diver();
        d.m_CurrentStage = _stage;
        if (_healLevel > 0) d.m_LearnedSkillList.Add(new SkillStruct(1, _healLevel));
        Game.m_HaveCrystal = 10;
        var master = FacilityCamp.Base().BaseUi.m_UiSkillMasterFlow;
        FacilityCamp.Tap(PopUpState.State.PopSkillMaster);
        Assert.False(FacilityCamp.Get<Button>(master, "m_CrystalButton").interactable);
        master.PushedLearnSkillButton(true);
        Assert.Equal(10, Game.m_HaveCrystal);
        // The summed levels equal the starting Heal level, 3 or 0, so no level was added.
        Assert.Equal(_healLevel, d.m_LearnedSkillList.Sum(k => k.level));
    }

    [Fact]
    public void Pulling_the_lever_builds_a_robot_diver_in_the_dead_slot_from_the_memories_spent()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        // Ten each of talent, skill and item memory.
        Game.m_MemoryTalent = Game.m_MemorySkill = Game.m_MemoryItem = 10;
        var flow = FacilityCamp.Base();
        // A hire flow is made in the scene alongside the machine.
        MakeHire();
        var mm = flow.BaseUi.m_UiMemoryMachine;
        Kit.Set(mm, "m_UiCam", null);
        // The lever's full travel is set to -100; the drags below go to -50 and -95.
        Kit.Set(mm, "m_LeverDownMaxPos", -100f);
        FacilityCamp.Tap(PopUpState.State.PopMemoryMachine);
        Assert.True(Engine.RunUntil(() => mm.IsCurrentState(UiMemoryMachine.State.Tutorial), 60));
        mm.CloseTuto();
        // Each add takes 5: two talent adds spend all 10, so the third is refused.
        for (int i = 0; i < 3; i++) mm.PushedAddMemoryButton(0); // the third is short of memory
        mm.PushedAddMemoryButton(1);
        mm.PushedAddMemoryButton(2);
        // Item gets two adds less one, so it and skill each spend 5, leaving 5 of 10.
        mm.PushedAddMemoryButton(2);
        mm.PushedMinusMemoryButton(2);

        Engine.SetMouse(true, new Vector3(0, -50, 0));
        mm.OnDrag(); // half way: nothing yet
        Assert.True(mm.IsCurrentState(UiMemoryMachine.State.Wait));
        // -95 is near the -100 end, which pulls the lever and runs the machine to its end state.
        Engine.SetMouse(true, new Vector3(0, -95, 0));
        mm.OnDrag();
        Assert.True(Engine.RunUntil(() => mm.IsCurrentState(UiMemoryMachine.State.end), 300));
        mm.EndMachine();
        Assert.True(Engine.RunUntil(() => flow.IsCurrentState(BaseMainFlow.State.Wait), 60));
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        var d = saved.m_Deeple02;
        Assert.False(d.IsDead);
        // The built diver wears the robot body.
        Assert.Equal(DeepleDefine.RobotBodyNo, d.m_LooksArray[(int)DEEPLE_LOOKS_ELEMENT.Body]);
        Assert.NotEmpty(d.m_TalentList);
        Assert.Equal(1, d.m_LearnedSkillList.Single().id); // the skill master's only skill
        Assert.Single(saved.m_BackPack02.m_ItemList);
        // Spent memory is saved: talent 0, skill and item 5 each.
        Assert.Equal((0, 5, 5), (saved.m_GameData.m_MemoryTalent, saved.m_GameData.m_MemorySkill, saved.m_GameData.m_MemoryItem));
        Assert.True(saved.m_TutorialData.m_MemoryMachine);
    }

    [Fact]
    public void The_lever_needs_talent_memory_and_shows_only_with_a_dead_slot()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        // Tutorial already done, so the machine opens straight to Wait.
        LocalDataMgr.I.m_TutorialData.m_MemoryMachine = true;
        var flow = FacilityCamp.Base();
        MakeHire();
        var mm = flow.BaseUi.m_UiMemoryMachine;
        FacilityCamp.Tap(PopUpState.State.PopMemoryMachine);
        Assert.True(Engine.RunUntil(() => mm.IsCurrentState(UiMemoryMachine.State.Wait), 60));
        // The lever shows because slot 02 is dead.
        Assert.True(FacilityCamp.Get<GameObject>(mm, "m_LeverObj").activeSelf);
        // Only skill memory added, no talent memory: the pull is refused and slot 02 stays dead.
        mm.PushedAddMemoryButton(1);
        mm.PulledLever();
        Assert.True(mm.IsCurrentState(UiMemoryMachine.State.Wait));
        Assert.True(LocalDataMgr.I.m_Deeple02.IsDead);
        mm.EndMachine();
        Engine.RunSeconds(0.4f);
        Assert.Equal(5, Game.m_MemorySkill); // nothing spent without a pull

        // With slots 02 and 03 alive too, no dead slot remains and the lever is hidden on the next
        // tap.
        LocalDataMgr.I.m_Deeple02.IsDead = LocalDataMgr.I.m_Deeple03.IsDead = false;
        FacilityCamp.Tap(PopUpState.State.PopMemoryMachine);
        Assert.False(FacilityCamp.Get<GameObject>(mm, "m_LeverObj").activeSelf);
    }

    [Fact]
    public void Buying_an_armour_from_the_craftman_dresses_the_diver_and_pays()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        Game.Dep = 99999;
        var flow = FacilityCamp.Base();
        var craft = OpenCraftman(flow);
        // No armour tutorial done in the new game, so it shows first.
        Assert.True(craft.IsCurrentState(UiCraftman.State.Tutorial)); // first visit
        // A buy pressed during the tutorial buys nothing; the later purchase is the only one, as
        // the stock falling from 5 to 4 shows.
        craft.PushedBuyButton();
        craft.PushedOkTutorial();
        var stock = CampData.m_SellArmorList.ToList();
        Assert.Equal(5, stock.Count);
        // Next, Next, Pre lands on index 1 of the stock, the armour bought.
        craft.PushedNextButton();
        craft.PushedNextButton();
        craft.PushedPreButton();
        craft.PushedBuyButton();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Engine.RunSeconds(0.4f);
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        var d = saved.m_Deeple01;
        // The diver takes the armour's durability, protection and body image, and the price leaves
        // the Dep.
        Assert.Equal(stock[1].m_DurabilityMax, d.m_ArmorData.m_DurabilityMax);
        Assert.Equal(stock[1].m_ProtectionRatio, d.m_ArmorData.m_ProtectionRatio);
        Assert.Equal(stock[1].m_BodyImageNo, d.m_LooksArray[(int)DEEPLE_LOOKS_ELEMENT.Body]);
        Assert.Equal(99999 - stock[1].m_Value, saved.m_GameData.Dep);
        // The bought armour leaves the stock: 5 becomes 4.
        Assert.Equal(4, saved.m_BaseCampData.m_SellArmorList.Count);
        Assert.True(saved.m_TutorialData.m_Armor);
    }

    [Fact]
    public void The_stock_is_kept_until_flagged_and_a_short_purse_buys_nothing()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        LocalDataMgr.I.m_TutorialData.m_Armor = true;
        var flow = FacilityCamp.Base();
        var craft = OpenCraftman(flow);
        var stock = CampData.m_SellArmorList;
        // One short of the first armour, which is selected on opening.
        Game.Dep = stock[0].m_Value - 1;
        craft.PushedBuyButton();
        // The refused buy stays in Wait and keeps all 5.
        Assert.True(craft.IsCurrentState(UiCraftman.State.Wait));
        Assert.Equal(5, stock.Count);
        craft.CloseCraftman();
        FacilityCamp.Tap(PopUpState.State.PopCraftMan);
        // Without the flag the very same list object is kept across a reopening.
        Assert.Same(stock, CampData.m_SellArmorList);
        craft.CloseCraftman();
        // Once flagged, the next opening builds a new list and clears the flag.
        Game.m_WillUpdateCraftman = true;
        FacilityCamp.Tap(PopUpState.State.PopCraftMan);
        Assert.NotSame(stock, CampData.m_SellArmorList);
        Assert.False(Game.m_WillUpdateCraftman);
    }

    /// <summary>
    /// Cuts m_UpOrDownImage to its first two images and gives two default colours, so the image and
    /// colour arrays match in length, then taps the craftsman and checks the camp entered CraftMan.
    /// </summary>
    static UiCraftman OpenCraftman(BaseMainFlow flow)
    {
        var craft = flow.BaseUi.m_UiCraftman;
        Kit.Set(craft, "m_UpOrDownImage", FacilityCamp.Get<Image[]>(craft, "m_UpOrDownImage")[..2]);
        Kit.Set(craft, "m_UpOrDownColor", new Color[2]);
        FacilityCamp.Tap(PopUpState.State.PopCraftMan);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.CraftMan));
        return craft;
    }

    [Fact]
    public void The_reward_TV_pays_its_rolled_reward_after_the_ad_and_hides_itself()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        var flow = FacilityCamp.Base();
        // One frame lets the new TV roll its reward, read back from its private fields.
        var tv = FacilityCamp.Make<UiRewardTv>();
        Engine.Step();
        var type = (REWARD_FROM_TV)Kit.Get(tv, "m_CurrentRewardType");
        int value = (int)Kit.Get(tv, "m_CurrentRewardValue");
        // A DEP reward is 200, 300, 400 or 500; any other type gives exactly 1.
        Assert.Contains(value, type == REWARD_FROM_TV.DEP ? new[] { 200, 300, 400, 500 } : new[] { 1 });
        FacilityCamp.Tap(PopUpState.State.RewardTV);
        Assert.True(tv.IsCurrentState(UiRewardTv.State.Wait));
        // After the ad, two frames return the camp to Wait and hide the TV object.
        tv.PushedWatchButton();
        Engine.Steps(2);
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.False(FacilityCamp.Get<GameObject>(flow, "m_RewardTv").activeSelf);
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        // The new game's 500 Dep and 1 crystal gain only the rolled type's value.
        Assert.Equal(500 + (type == REWARD_FROM_TV.DEP ? value : 0), saved.m_GameData.Dep);
        Assert.Equal(1 + (type == REWARD_FROM_TV.CRYSTAL ? 1 : 0), saved.m_GameData.m_HaveCrystal);
        // Claimed: no more reward now, and the TV is flagged to reroll.
        Assert.False(saved.m_GameData.m_CanGetRewardTv);
        Assert.True(saved.m_GameData.m_WillUpdateRewardTv);
    }

    [Fact]
    public void An_ad_that_did_not_load_pays_nothing_and_the_reward_waits_across_a_restart()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        var flow = FacilityCamp.Base();
        var tv = FacilityCamp.Make<UiRewardTv>();
        Engine.Step();
        // The rolled reward is kept to compare after the restart.
        var reward = (Kit.Get(tv, "m_CurrentRewardType"), Kit.Get(tv, "m_CurrentRewardValue"));
        Kit.FailAdLoad();
        FacilityCamp.Tap(PopUpState.State.RewardTV);
        tv.PushedWatchButton();
        Engine.Steps(2);
        Assert.Contains("Could not receive the reward.", FacilityCamp.Dialog());
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        // Nothing paid and the reward still claimable.
        Assert.Equal(500, Game.Dep);
        Assert.True(Game.m_CanGetRewardTv);

        // Restarts; a TV made afterwards shows the same type and value, so the unclaimed roll
        // survives in saved data.
        FacilityCamp.Saved();
        tv = FacilityCamp.Make<UiRewardTv>();
        Engine.Step();
        Assert.Equal(reward, (Kit.Get(tv, "m_CurrentRewardType"), Kit.Get(tv, "m_CurrentRewardValue")));
    }

    [Fact]
    public void After_the_elders_talk_the_diver_goes_on_an_endless_hard_dive_to_the_dive_map()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver(DeepleNo.DEEPLE_02, "Ann");
        var flow = FacilityCamp.Base();
        // Elder fills the logs, so the texts checked below are known.
        var ui = Elder(flow);
        // An empty Scene_DiveMap lets the scene change complete.
        Engine.RegisterScene("Scene_DiveMap", () => { });
        FacilityCamp.Tap(PopUpState.State.EndlessDive);
        // The talk opens on e0 with the dive button off; one NextLog reaches e1, the last line,
        // and turns it on.
        Assert.Equal("e0", FacilityCamp.Text(ui, "m_LogText"));
        Assert.False(ui.m_DiveButton.interactable); // not live before the last line
        ui.NextLog();
        Assert.True(ui.m_DiveButton.interactable);
        // Diving switches the log to the after-dive line; the next NextLog leaves for the dive
        // map.
        ui.PushedDIveButton();
        Assert.Equal("a0", FacilityCamp.Text(ui, "m_LogText"));
        ui.NextLog();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_DiveMap", 300));
        Assert.Empty(Engine.Exceptions);

        var saved = FacilityCamp.Saved();
        // Slot 02's diver is saved as endless and Hard, and the talk is marked held.
        Assert.True(saved.m_Deeple02.m_IsEndlessDive);
        Assert.Equal(DIFFICULTY.Hard, saved.m_Deeple02.m_MyDifficulty);
        Assert.True(saved.m_BaseCampData.m_AlreadyEldersTalk);
    }

    [Fact]
    public void After_a_first_talk_the_dive_button_skips_the_talk_and_closing_goes_back()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        CampData.m_AlreadyEldersTalk = true;
        var flow = FacilityCamp.Base();
        var ui = Elder(flow);
        Engine.RegisterScene("Scene_DiveMap", () => { });
        FacilityCamp.Tap(PopUpState.State.EndlessDive);
        // Closing without diving returns to Wait and sets no endless flag.
        ui.CloseMainPanel();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.False(LocalDataMgr.I.m_Deeple01.m_IsEndlessDive);
        FacilityCamp.Tap(PopUpState.State.EndlessDive);
        Assert.True(ui.m_DiveButton.interactable);
        // With the talk already held the button is live at once; a press shows the skip line and
        // marks the dive straight away.
        ui.PushedDIveButton();
        Assert.Equal("skip", FacilityCamp.Text(ui, "m_LogText"));
        Assert.True(LocalDataMgr.I.m_Deeple01.m_IsEndlessDive);
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_DiveMap", 300));
    }

    [Fact]
    public void An_endless_dive_on_the_tenth_layer_dives_the_deepest_layer()
    {
        Dive.Boot();
        (Dive.Diver.m_IsEndlessDive, Dive.Diver.m_CurrentEndlessStage) = (true, 90);
        // A zero down speed keeps the diver from sinking, so the layer read is the starting one:
        // endless stage 90 gives layer 10.
        Dive.Start(_downSpeed: 0);
        Assert.Equal(10, DiveManager.I.GetDeepLayer());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Gives the endless-dive panel two elder lines, one after-dive line and a skip line, and turns
    /// the dive button off so every check sees it switched on by the panel itself.
    /// </summary>
    static UiEndlessDive Elder(BaseMainFlow flow)
    {
        var ui = flow.BaseUi.m_UiEndlessDive;
        Kit.Set(ui, "m_ElderLogEn", new[] { "e0", "e1" });
        Kit.Set(ui, "m_AfterLogEn", new[] { "a0" });
        Kit.Set(ui, "m_SkipLogEn", "skip");
        ui.m_DiveButton.interactable = false;
        return ui;
    }

    [Fact]
    public void The_ranking_shows_the_local_top_divers_and_reports_scores_and_achievements()
    {
        FacilityCamp.Boot();
        FacilityCamp.Diver();
        var r = LocalDataMgr.I.m_RankingData;
        // 250 kills and two ranked divers, Cid at 300 and Dee at 120.
        r.m_KillTop = 250;
        r.m_RankerDeepleParam.Add(new DeepleParamater { m_Name = "Cid", m_DeepScore = 300, m_TalentList = { 2 } });
        r.m_RankerDeepleParam.Add(new DeepleParamater { m_Name = "Dee", m_DeepScore = 120 });
        var flow = FacilityCamp.Base(); // entering the camp reports the achievements
        Status(flow.BaseUi.m_DeepleStatusUi);
        var ui = flow.BaseUi.m_UiRanking;
        FacilityCamp.Tap(PopUpState.State.Ranking);
        var rows = FacilityCamp.Get<RankSet[]>(ui, "m_RankSet");
        // Rows show ranked divers in list order, with the depth followed by " m".
        Assert.Equal(("Cid", "300 m"), (FacilityCamp.Text(rows[0], "m_NameText"), FacilityCamp.Text(rows[0], "m_DeepScoreText")));
        Assert.Equal("Dee", FacilityCamp.Text(rows[1], "m_NameText"));
        // Rows beyond the ranked divers show dashes.
        Assert.Equal("------", FacilityCamp.Text(rows[2], "m_NameText"));

        ui.PushedStatsButton(2); // nobody there
        Assert.True(ui.IsCurrentState(UiRanking.State.Wait));
        ui.PushedStatsButton(1);
        // A filled row opens the detail with that diver in the status panel.
        Assert.True(ui.IsCurrentState(UiRanking.State.Detail));
        Assert.Equal("Dee", FacilityCamp.Text(flow.BaseUi.m_DeepleStatusUi, "m_NameText"));
        // A ranked diver cannot be dismissed, so the button is hidden.
        Assert.False(FacilityCamp.Get<GameObject>(flow.BaseUi.m_DeepleStatusUi, "m_DismissButton").activeSelf);
        // Cancelling the status returns the ranking to Wait, not the camp.
        flow.PushedCanselStats();
        Assert.True(ui.IsCurrentState(UiRanking.State.Wait));

        ui.PushedSendHighScore();
        // After sending, the button text marks the score as sent.
        Assert.Equal("ALREADY\nSENT", FacilityCamp.Text(ui, "m_SendScoreText"));
        ui.PushedShowLeaderboard();
        ui.ClosePanel();
        Assert.True(flow.IsCurrentState(BaseMainFlow.State.Wait));
        Assert.Empty(Engine.Exceptions);

        // Best returns the first score of a board; v is set only if LoadScores calls back before
        // returning.
        long Best(string board) { long v = 0; Social.LoadScores(board, s => v = s[0].value); return v; }
        // The deepest ranked score and the kill top are reported to their boards.
        Assert.Equal(300, Best(GPGSIds.leaderboard_depth_of_reach__death_cave));
        Assert.Equal(250, Best(GPGSIds.leaderboard_kill_monsters));
        var progress = new Dictionary<string, double>();
        Social.LoadAchievements(a => { foreach (var x in a) progress[x.id] = x.percentCompleted; });
        // 250 kills is 50% of 500 and 25% of 1000; no cave was cleared, so that achievement has no
        // entry.
        Assert.Equal(50, progress[GPGSIds.achievement_kill_500_monsters]);
        Assert.Equal(25, progress[GPGSIds.achievement_kill_1000_monsters]);
        Assert.False(progress.ContainsKey(GPGSIds.achievement_clear_easy_cave));
    }

    [Fact]
    public void A_ranked_diver_takes_its_place_in_the_top_five()
    {
        FacilityCamp.Boot();
        // Rank passes each score on in turn; Scores reads the list back in order.
        void Rank(params uint[] scores) { foreach (var v in scores) GameArchive.I.SetRankDeepleParam(new DeepleParamater { m_DeepScore = v }); }
        uint[] Scores() => LocalDataMgr.I.m_RankingData.m_RankerDeepleParam.Select(d => d.m_DeepScore).ToArray();
        Rank(90, 50, 70, 80);
        // Kept sorted from deepest down: 90, 80, 70, 50.
        Assert.Equal(new uint[] { 90, 80, 70, 50 }, Scores());
        Rank(10);
        // 10 fills the fifth place.
        Assert.Equal(new uint[] { 90, 80, 70, 50, 10 }, Scores());
        Rank(20, 5);
        // 20 pushes 10 out and 5 does not make the top five; the saved list holds the same five.
        Assert.Equal(new uint[] { 90, 80, 70, 50, 20 }, FacilityCamp.Saved().m_RankingData.m_RankerDeepleParam.Select(d => d.m_DeepScore));
    }

    [Fact]
    public void Settings_save_the_volumes_and_the_post_process_choice()
    {
        FacilityCamp.Boot();
        var flow = FacilityCamp.Base();
        var ui = flow.BaseUi.m_SettingUi;
        flow.PushedSettingButton();
        Assert.True(ui.IsCurrentState(SettingUI.State.Wait));
        // The sliders give 0.5, 0.256 and 0; they are saved as 50, 25 and 0, so 25.6 is cut to 25.
        Slider(ui, "m_BgmSlider").value = 0.5f;
        ui.ChangedBgmVolByUser();
        Slider(ui, "m_SeSlider").value = 0.256f;
        ui.ChangedSeVolByUser();
        Slider(ui, "m_EnvSlider").value = 0f;
        ui.ChangedEnvVolByUser();
        // The quality button switches to low, turns the post-process volume off and stores 0 under
        // POSTPROCESS.
        ui.PushedQualityButton();
        Assert.Equal("Quality-Low", FacilityCamp.Text(ui, "m_QualityButtonText"));
        Assert.False(GameArchive.I.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>().enabled);
        ui.OpenCredit();
        ui.SaveSettingData(); // not while the credits show
        Assert.True(ui.IsCurrentState(SettingUI.State.Credit));
        ui.CloseCredit();
        // With the credits closed, saving goes through and the camp returns to Wait within 60
        // frames.
        ui.PushedAchievementButton();
        ui.SaveSettingData();
        Assert.True(Engine.RunUntil(() => flow.IsCurrentState(BaseMainFlow.State.Wait), 60));
        Assert.Empty(Engine.Exceptions);

        // After a restart a fresh SoundMgr reads back the saved volumes.
        Kit.Restart();
        var sound = Kit.Make<SoundMgr>();
        Assert.Equal((50, 25, 0), (sound.m_BgmUserVol, sound.m_SeUserVol, sound.m_EnvUserVol));
        Assert.Equal(0, PlayerPrefs.GetInt("POSTPROCESS", 1));
    }

    [Fact]
    public void Cancel_restores_the_volumes_and_a_new_language_restarts_the_game()
    {
        FacilityCamp.Boot();
        var flow = FacilityCamp.Base();
        var ui = flow.BaseUi.m_SettingUi;
        flow.PushedSettingButton();
        Slider(ui, "m_BgmSlider").value = 0.1f;
        ui.ChangedBgmVolByUser();
        // The language press switches the region to Japanese at once.
        ui.PushedLanguageButton();
        Assert.Equal(REGION.JAPANESE, GameArchive.I.RegionCode);
        Assert.Equal("Japanese", FacilityCamp.Text(ui, "m_LanguageButtonText"));
        // Cancel puts BGM back to 100, but the language change still restarts the game at
        // Scene_GameStart.
        ui.CancelSetting();
        Assert.Equal(100, SoundMgr.I.m_BgmUserVol);
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_GameStart", 300));
        Assert.Empty(Engine.Exceptions);
        // The new language survives the restart under LANGUAGE_KEY.
        Kit.Restart();
        Assert.Equal((int)REGION.JAPANESE, PlayerPrefs.GetInt("LANGUAGE_KEY", -1));
    }

    [Fact]
    public void A_tutorial_reset_deletes_the_tutorial_data_and_restarts_the_game()
    {
        FacilityCamp.Boot();
        // A finished tutorial is saved first, so the reset has stored data to delete.
        LocalDataMgr.I.m_TutorialData.m_SetSkill = true;
        LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);
        var flow = FacilityCamp.Base();
        var ui = flow.BaseUi.m_SettingUi;
        flow.PushedSettingButton();
        ui.PushedTutorialAgain();
        ui.PushedTutorialAgain(); // undone
        // The third press turns the reset back on.
        ui.PushedTutorialAgain();
        // Saving with the reset on deletes the tutorial data and restarts; the reloaded flags are
        // all false.
        ui.SaveSettingData();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_GameStart", 300));
        Assert.Empty(Engine.Exceptions);
        var t = FacilityCamp.Saved().m_TutorialData;
        Assert.False(t.m_Base || t.m_SetSkill);
    }

    [Fact]
    public void A_long_tap_on_an_item_shows_its_name_value_detail_and_icon()
    {
        FacilityCamp.Boot();
        // One frame lets the detail panel start before any long tap reaches it.
        var detail = FacilityCamp.Make<CommonItemDetail>();
        Engine.Step();
        var sell = FacilityCamp.Make<SellItemIcon>();
        sell.SetItemIcon(ITEM_INSIDE.Storage, 44);
        sell.RcvLongTap();
        var item = MasterData.I.GetItemParamFromId(44);
        // Item 44 shows its English name, a sell value of 400, its English detail and an icon.
        Assert.Equal((item.NameEn, "400", item.DetailEn), (FacilityCamp.Text(detail, "m_ItemNameText"), FacilityCamp.Text(detail, "m_SellValueText"), FacilityCamp.Text(detail, "m_DetailText")));
        Assert.NotNull(FacilityCamp.Get<Image>(detail, "m_ItemIconImage").sprite);

        var stored = FacilityCamp.Make<UiButtonStorageItem>();
        stored.SetStorageButton(5, 1, false);
        stored.RcvLongTap(); // ignored while the detail shows
        Assert.Equal(item.NameEn, FacilityCamp.Text(detail, "m_ItemNameText"));
        // After the close and its 0.4-second fade, a long tap opens the panel again with item 5.
        detail.ClosePanel();
        Engine.RunSeconds(0.4f);
        stored.RcvLongTap();
        Assert.Equal(MasterData.I.GetItemParamFromId(5).NameEn, FacilityCamp.Text(detail, "m_ItemNameText"));
        detail.ClosePanel();
        stored.RcvLongTap(); // reopened before the fade-out ends
        Engine.RunSeconds(0.4f);
        // The filter is still on after the fade time, so the reopening outlasts the close.
        Assert.True(FacilityCamp.Get<Image>(detail, "m_CancelFilter").enabled);
        Assert.Empty(Engine.Exceptions);
    }

    static Slider Slider(SettingUI ui, string field) => FacilityCamp.Get<Slider>(ui, field);

    /// <summary>
    /// Cuts m_StatsBar to its first 11 bars and replaces the colour arrays with 4 and 2 default
    /// colours; each test that opens the status panel calls it first.
    /// </summary>
    static void Status(DeepleStatusUi u)
    {
        Kit.Set(u, "m_StatsBar", FacilityCamp.Get<StatsBar[]>(u, "m_StatsBar")[..11]);
        Kit.Set(u, "m_DifficultyColor", new Color[4]);
        Kit.Set(u, "m_TalentColor", new Color[2]);
    }

    /// <summary>
    /// Loads the camp, makes a shop whose sell icons come from a filled SellItemIcon prefab, runs
    /// one frame and presses the shop button, returning the shop in Wait; a fixed stock must be set
    /// with its flag cleared before the call.
    /// </summary>
    static UiShoppingFlow OpenShop()
    {
        var flow = FacilityCamp.Base();
        var shop = FacilityCamp.Make<UiShoppingFlow>(s => Kit.Set(s, "m_PrefabSellIcon", FacilityCamp.Prefab<SellItemIcon>(null).gameObject));
        Engine.Step();
        flow.PushedShopButton();
        Assert.True(shop.IsCurrentState(UiShoppingFlow.State.Wait));
        return shop;
    }

    /// <summary>
    /// Makes the hire flow with two talent colours, its first two recommend buttons and five rarity
    /// sound types; Make has filled the arrays by the time these lines run.
    /// </summary>
    static BaseHireFlow MakeHire() => FacilityCamp.Make<BaseHireFlow>(h =>
    {
        Kit.Set(h, "m_TalentTextColor", new Color[2]);
        Kit.Set(h, "m_RecommendButtons", FacilityCamp.Get<RecommendDeepleButton[]>(h, "m_RecommendButtons")[..2]);
        h.m_RaritySeType = new SeType[5];
    });

    /// <summary>
    /// Makes the hire flow, lets one frame run and puts it in Init, which moves on by itself to
    /// Wait; the camp is not loaded, so the hire's result loads Boot's empty camp.
    /// </summary>
    static BaseHireFlow OpenHire()
    {
        var hire = MakeHire();
        Engine.Step();
        hire.ChangeState(BaseHireFlow.HireState.Init); // StateBaseHire.Enter
        Assert.True(Engine.RunUntil(() => hire.IsCurrentState(BaseHireFlow.HireState.Wait)));
        return hire;
    }
}

/// <summary>The scene's part shared by the facility tests.</summary>
static class FacilityCamp
{
    /// <summary>A new game booted to the title, with the ground colours the camp scene sets and an empty camp scene.</summary>
    public static void Boot()
    {
        Kit.NewGame();
        // Registered empty so a flow that loads the camp, such as the end of a hire, completes
        // without building one.
        Engine.RegisterScene("Scene_BaseCamp", () => { });
        Kit.Boot_ToTitle();
    }

    /// <summary>Kit.Make, with the component arrays a class sizes itself (new Text[5]) filled as well, in it and its filled children.</summary>
    public static T Make<T>(Action<T> before = null, int depth = 2) where T : Component => Kit.Make<T>(c =>
    {
        // Every MonoBehaviour under the new object, inactive ones included, is searched for arrays
        // of components or GameObjects.
        foreach (var m in c.GetComponentsInChildren<MonoBehaviour>(true))
            foreach (var f in m.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.GetValue(m) is UnityEngine.Object[] a && (a is Component[] || a is GameObject[]))
                    for (int i = 0; i < a.Length; i++)
                        if (a[i] == null)
                        {
                            // Each null entry gets a child named after the field and index, such
                            // as m_RecommendButtons0.
                            var go = new GameObject(f.Name + i);
                            go.transform.SetParent(m.transform, false);
                            var t = f.FieldType.GetElementType();
                            // The entry becomes the GameObject itself, its Transform, or a new
                            // component of the element type.
                            a[i] = t == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t);
                            if (a[i] is MonoBehaviour b) Kit.Fill(b, depth: 0);
                        }
        // Arrays are filled before the caller's action runs, so that action can trim them with
        // [..n] as MakeHire does.
        before?.Invoke(c);
    }, depth: depth);

    /// <summary>The base camp loaded from the title with the first tutorials done: its BaseMainFlow in Wait.</summary>
    public static BaseMainFlow Base()
    {
        var t = LocalDataMgr.I.m_TutorialData;
        // These three tutorials are marked done so the camp opens straight into Wait.
        t.m_Base = t.m_CtrlDeepleInBase = t.m_RescueDeeple = true;
        // Replaces Boot's empty scene with one that builds a BaseMainFlow, filled with depth 3.
        Engine.RegisterScene("Scene_BaseCamp", () =>
        {
            Make<BaseMainFlow>(depth: 3);
        });
        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
        // Waits both for a flow to exist and for it to reach Wait.
        Assert.True(Engine.RunUntil(() => BaseMainFlow.I != null && BaseMainFlow.I.IsCurrentState(BaseMainFlow.State.Wait)));
        return BaseMainFlow.I;
    }

    /// <summary>The lines CommonDialog holds to show.</summary>
    public static IEnumerable<string> Dialog() => ((List<DialogData>)Kit.Get(CommonDialog.I, "m_Logs")).Select(d => d.m_Log);

    /// <summary>A tap on the facility the selected diver stands at (BaseObjTrigger has popped its icon up).</summary>
    public static void Tap(PopUpState.State at)
    {
        // PopUpState is made once if missing, with a frame for it to start.
        if (PopUpState.I == null)
        {
            Kit.Make<PopUpState>();
            Engine.Step();
        }
        // The state is set first, since it picks the facility that RcvTap acts on.
        PopUpState.I.ChangeState(at);
        BaseMainFlow.I.RcvTap();
    }

    public static T Get<T>(object o, string field) => (T)Kit.Get(o, field);

    public static string Text(Component c, string field) => Get<Text>(c, field).text;

    /// <summary>A prefab holding a filled T, put into Resources at the path.</summary>
    public static T Prefab<T>(string path) where T : Component
    {
        var go = Engine.CreatePrefab(typeof(T).Name);
        var c = go.AddComponent<T>();
        Kit.Fill(c);
        // With a null path the prefab is only returned, for a caller to store in a field.
        if (path != null) Engine.AddResource(path, go);
        return c;
    }

    /// <summary>A living diver in the slot, selected, with the backpack manager holding its backpack of the given items.</summary>
    public static DeepleParamater Diver(DeepleNo no = DeepleNo.DEEPLE_01, string name = "Ann", params uint[] items)
    {
        // Talents 1 and 11 are always given.
        var d = new DeepleParamater { IsDead = false, m_Name = name, m_TalentList = { 1, 11 } };
        GameArchive.I.SetDeepleParamater(no, d);
        GameArchive.I.m_SelectedDeepleNo = no;
        foreach (var id in items) GameArchive.I.GetBackPackData(no).m_ItemList.Add(new BackpackElement(id, 1));
        // Runs last, after the items are in the slot's backpack.
        BackPackManager.I.SetCurrentBackPack();
        return d;
    }

    /// <summary>The saved data as the next start of the program reads it.</summary>
    public static LocalDataMgr Saved()
    {
        // Restart comes first, so the LocalDataMgr made after it loads from storage and holds only
        // what was saved.
        Kit.Restart();
        return Kit.Make<LocalDataMgr>();
    }
}

/*
 * Drives the dive map scene end to end and checks what survives a restart. MapKit.Diver starts a
 * new game and picks Deeple 01, so it must come first. SavedMap can then plant a fixed layer map.
 * Open or Enter loads a Scene_DiveMap assembled in code and steps the engine until the wanted
 * state is reached. Each test presses buttons or icons directly, then calls Reboot so the final
 * asserts read saved data, not objects still in memory.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MapTests
{
    [Fact]
    public void The_map_is_generated_and_saved_and_a_tapped_dive_stage_loads_Scene_Dive()
    {
        // Stage 1 with no saved map, so opening the map has to generate layer 1 itself.
        var diver = MapKit.Diver(1);
        var map = MapKit.Open();

        // The generated array is read from LocalDataMgr right after opening, so generation also
        // stores it.
        int[,] saved = LocalDataMgr.I.m_MapDataList.m_MapDataList[1];
        Assert.Equal(4, saved.GetLength(0));    // layer 1 has 3 levels: start row, 2 rows, the deep row
        Assert.Equal(6, saved.GetLength(1));
        // The check after this one samples ten fresh arrays rather than the saved one, because one
        // random layout need not hold a row 2 column pair that is both positive.
        Assert.True(diver.m_LookedMap);
        // after row 1 a column pair may open a stage on both sides
        Assert.Contains(Enumerable.Range(0, 10).Select(_ => map.GenerateDiveMapArray(1)),
            m => Enumerable.Range(0, 3).Any(p => m[2, 2 * p] > 0 && m[2, 2 * p + 1] > 0));

        // The diver stands on stage 1, so a level 1 icon is expected to be clickable.
        var icon = MapKit.Icons().First(i => i.m_LevelNo == 1);
        Assert.True(icon.GetComponent<Button>().interactable);
        icon.PushedThisButton();
        // Current reads the private state machine, so this shows the tap moved the map into its
        // prepare state before any frame ran.
        Assert.IsType<StateMapPrepare>(MapKit.Current(map));
        map.PushedCancelButton();    // ignored while the diver moves

        // RunUntil gives up after 600 steps and then returns false, so a stalled flow fails the
        // assert and does not hang.
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Dive", 600));
        Assert.Equal(DIVE_TYPE.NORMAL, GameArchive.I.m_CurrentDiveType);
        Assert.Empty(Engine.Exceptions);

        // After the restart, every value below comes from the save, not from live objects.
        MapKit.Reboot();
        // The chosen column is stored as the tapped icon's m_ArrayXNo.
        Assert.Equal(icon.m_ArrayXNo, LocalDataMgr.I.m_Deeple01.m_ChallengeStageArrayNo);
        Assert.Equal(1u, LocalDataMgr.I.m_Deeple01.m_CurrentStage);
        // The saved layer is compared whole, so entering a stage must not regenerate it.
        Assert.Equal(saved, LocalDataMgr.I.m_MapDataList.m_MapDataList[1]);
    }

    [Fact]
    public void Map_a_tapped_secret_stage_is_revealed_and_saved_and_a_boss_is_rolled_only_below_layer_5()
    {
        // Each case is (stage, layer of the saved map, expected boss flag): stage 17 on layer 6
        // should roll a boss, stage 2 on layer 1 should not.
        foreach (var (stage, layer, boss) in new[] { (17u, 6, true), (2u, 1, false) })
        {
            var diver = MapKit.Diver(stage);
            // Column 2 of the previous row matches the dive cell that SavedMap always puts at row
            // 1 column 2.
            diver.m_PreStageArrayXNo = 2;
            // The tapped cell (2, 2) holds 101, and after the dive it is expected to be saved as
            // 1. Cell (2, 3) gives the diver a second choice.
            MapKit.SavedMap(layer, diver, (2, 2, 101), (2, 3, 4));
            var map = MapKit.Open();
            var icon = MapKit.Icons().Single(i => i.m_LevelNo == 2 && i.m_ArrayXNo == 2);
            // Only the two filled cells of row 2 should be clickable.
            Assert.Equal(2, MapKit.Icons().Count(i => i.GetComponent<Button>().interactable));

            // Seeds Random so the next roll is under the boss rate. The boss flag then depends on
            // the layer alone.
            MapKit.LowRoll();
            icon.PushedThisButton();
            Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Dive", 600));
            Assert.Empty(Engine.Exceptions);

            MapKit.Reboot();
            // The revealed cell is rewritten to 1 in the saved map of that layer.
            Assert.Equal(1, LocalDataMgr.I.m_MapDataList.m_MapDataList[layer][2, 2]);
            Assert.Equal(boss, LocalDataMgr.I.m_Deeple01.m_BossIsCommin);
            Assert.Equal(2, LocalDataMgr.I.m_Deeple01.m_ChallengeStageArrayNo);
        }
    }

    [Fact]
    public void Map_a_stage_chosen_before_is_entered_at_once_and_nightmare_and_deep_stages_set_their_dive_type()
    {
        // The same saved map is used with stage 2 and with stage 3. In this 4 row layer, stage 3
        // is the deep row, which sets DANGER rather than the cell's nightmare type.
        foreach (var (stage, type) in new[] { (2u, DIVE_TYPE.NIGHTMARE), (3u, DIVE_TYPE.DANGER) })
        {
            var diver = MapKit.Diver(stage);
            diver.m_PreStageArrayXNo = 2;
            // A challenge column already set before the map opens makes the map enter that stage
            // without a tap. That is why Open is told not to wait for the Wait state.
            diver.m_ChallengeStageArrayNo = 3;
            MapKit.SavedMap(1, diver, (2, 3, (int)DiveStageType.NightmareDive));
            MapKit.Open(toWait: false);
            Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Dive", 600));
            Assert.Equal(type, GameArchive.I.m_CurrentDiveType);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void Map_an_endless_map_is_kept_with_the_diver_and_cancel_goes_back_to_base()
    {
        // An endless dive on Hard keeps its map on the diver, not in the per-layer list.
        var diver = MapKit.Diver(1);
        diver.m_IsEndlessDive = true;
        diver.m_MyDifficulty = DIFFICULTY.Hard;
        var map = MapKit.Open();
        // Opening starts the endless count at stage 1.
        Assert.Equal(1, diver.m_CurrentEndlessStage);
        Assert.Equal(11, diver.m_EndlessMap.GetLength(0));    // 10 endless levels and the start row
        // Only level 1 icons may be clickable at the start of the endless map.
        Assert.DoesNotContain(MapKit.Icons(), i => i.m_LevelNo > 1 && i.GetComponent<Button>().interactable);

        map.PushedCancelButton();
        // Cancel leaves for Scene_BaseCamp, registered as an empty scene by Open.
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 600));
        Assert.Empty(Engine.Exceptions);
        // Keeps the in-memory endless map to compare with the one read back after the restart.
        var endless = diver.m_EndlessMap;
        MapKit.Reboot();
        Assert.Equal(endless, LocalDataMgr.I.m_Deeple01.m_EndlessMap);
        // The layer 1 entry stays empty, so the endless map never went into the per-layer list.
        Assert.Empty(LocalDataMgr.I.m_MapDataList.m_MapDataList[1]);
    }

    [Fact]
    public void The_merchant_sells_an_item_for_Dep_and_buys_back_within_the_allowance_then_the_map_goes_on()
    {
        var diver = MapKit.Diver(2);
        // Two backpack items of id 2, count 1 each. With the item bought below, there are three
        // sale candidates.
        LocalDataMgr.I.m_BackPack01.m_ItemList.AddRange(new[] { new BackpackElement(2, 1), new BackpackElement(2, 1) });
        // Enter taps the merchant cell at row 2 column 2 and steps until the shop waits for input.
        MapKit.Enter(diver, DiveStageType.Merchant, () => InMapShopFlow.I.IsCurrentState(InMapShopFlow.State.Wait));
        var shop = InMapShopFlow.I;
        Assert.True(DiveMapUi.I.IsCurrentState(DiveMapUi.State.Action));
        // Entering the stage already moves the diver from stage 2 to 3.
        Assert.Equal(3u, diver.m_CurrentStage);

        // The shop's stock is private, so it is read by reflection to price the first item.
        uint item = ((uint[])Kit.Get(shop, "m_BuyItemArray"))[0];
        int price = MasterData.I.GetItemParamFromId(item).BuyValue;
        // Pressing an item only opens the confirmation state; the purchase happens in
        // PushedBuyItemForBp.
        shop.PushedBuyItemButton(0);
        Assert.True(shop.IsCurrentState(InMapShopFlow.State.Wcalling_BuyItem));
        shop.PushedBuyItemForBp();
        // The asserts treat 500 as the Dep of a new game. For example, a price of 120 would leave
        // 380.
        Assert.Equal(500 - price, LocalDataMgr.I.m_GameData.Dep);

        shop.PushedSellButton();
        var icons = (List<SellItemIcon>)Kit.Get(shop, "m_ItemIconList");
        foreach (var icon in icons) icon.PushedButton();    // one purchase allows two sales: the third is refused
        Assert.Equal(2, icons.Count(i => i.m_SellorStay == SELL_OR_STAY.Sell));
        // The sale is only committed here. The sold total is then summed from the icons still
        // marked Sell.
        shop.PushedDisideSellButton();
        int sold = icons.Where(i => i.m_SellorStay == SELL_OR_STAY.Sell).Sum(i => i.m_SellValue);

        // Closing the shop needs one engine step before the map is back in Wait. The last dive
        // button is then expected to be clickable again.
        shop.CloseShpping();
        Engine.Step();
        Assert.True(DiveMapUi.I.IsCurrentState(DiveMapUi.State.Wait));
        Assert.True(((RectTransform)Kit.Get(DiveMapUi.I, "m_LastDiveRect")).GetComponent<Button>().interactable);
        Assert.Empty(Engine.Exceptions);

        MapKit.Reboot();
        // Dep after the restart is the start value minus the price plus both sale values.
        Assert.Equal(500 - price + sold, LocalDataMgr.I.m_GameData.Dep);
        Assert.Equal(3u, LocalDataMgr.I.m_Deeple01.m_CurrentStage);
        // Three items minus the two sold leaves one.
        Assert.Single(LocalDataMgr.I.m_BackPack01.m_ItemList);
    }

    [Fact]
    public void Another_item_pressed_while_the_purchase_is_confirmed_does_not_change_what_is_bought()
    {
        MapKit.Enter(MapKit.Diver(2), DiveStageType.Merchant, () => InMapShopFlow.I.IsCurrentState(InMapShopFlow.State.Wait));
        var shop = InMapShopFlow.I;
        uint[] stock = (uint[])Kit.Get(shop, "m_BuyItemArray");
        shop.PushedBuyItemButton(0);
        // The second press comes while the confirmation for item 0 is open.
        shop.PushedBuyItemButton(1);    // ignored: the confirmation shows item 0
        shop.PushedBuyItemForBp();
        MapKit.Reboot();
        // The backpack started empty, so exactly the first stock item must be in it.
        Assert.Equal(new uint[] { stock[0] }, LocalDataMgr.I.m_BackPack01.m_ItemList.Select(e => e.ItemId));
        Assert.Equal(500 - MasterData.I.GetItemParamFromId(stock[0]).BuyValue, LocalDataMgr.I.m_GameData.Dep);
    }

    [Fact]
    public void Merchant_refuses_a_purchase_without_Dep_a_sale_over_the_allowance_and_closing_during_a_purchase()
    {
        var diver = MapKit.Diver(2);
        // Two items to sell and no purchase yet, so only one sale is allowed.
        LocalDataMgr.I.m_BackPack01.m_ItemList.AddRange(new[] { new BackpackElement(1, 1), new BackpackElement(3, 1) });
        // 50 Dep is taken to be below the price of the first stock item.
        LocalDataMgr.I.m_GameData.Dep = 50;
        MapKit.Enter(diver, DiveStageType.Merchant, () => InMapShopFlow.I.IsCurrentState(InMapShopFlow.State.Wait));
        var shop = InMapShopFlow.I;

        shop.PushedBuyItemButton(0);
        // A refused purchase leaves the shop in Wait instead of the confirmation state.
        Assert.True(shop.IsCurrentState(InMapShopFlow.State.Wait));

        shop.PushedSellButton();
        var icons = (List<SellItemIcon>)Kit.Get(shop, "m_ItemIconList");
        icons[0].PushedButton();
        icons[1].PushedButton();
        // The second item is refused and stays marked Stay.
        Assert.Equal(SELL_OR_STAY.Stay, icons[1].m_SellorStay);
        shop.PushedCanselSellSelect();
        // Cancelling the sale selection sets m_DummyCanSellItem to 1.
        Assert.Equal(1, shop.m_DummyCanSellItem);

        // With enough Dep, the purchase reaches the confirmation state, and closing the shop there
        // must be ignored.
        LocalDataMgr.I.m_GameData.Dep = 5000;
        shop.PushedBuyItemButton(0);
        shop.CloseShpping();
        Assert.True(shop.IsCurrentState(InMapShopFlow.State.Wcalling_BuyItem));
        // Only after the confirmation is cancelled does closing return the map to Wait.
        shop.PushCanselWcallItem();
        shop.CloseShpping();
        Assert.True(DiveMapUi.I.IsCurrentState(DiveMapUi.State.Wait));
        // Nothing was bought or sold, so Dep and the two items are unchanged.
        Assert.Equal(5000, LocalDataMgr.I.m_GameData.Dep);
        Assert.Equal(2, LocalDataMgr.I.m_BackPack01.m_ItemList.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void The_camp_heals_30_percent_of_base_HP_and_the_OK_button_returns_to_the_map_one_stage_on()
    {
        var diver = MapKit.Diver(2);
        // 5 HP of a base of 10, so the 30 percent heal adds 3.
        diver.m_NowHp = 5;
        var camp = MapKit.Enter(diver, DiveStageType.Camp, () => MapBinder.I.m_UiCamp.IsCurrentState(UiCamp.State.Wait)).m_UiCamp;
        // m_CardOpener is the private array set up by Cards(2) in Build.
        Assert.Equal(Vector3.one, ((CardOpener[])Kit.Get(camp, "m_CardOpener"))[1].transform.localScale);    // InitCard restores the whole scale

        camp.SelectedCard(0);
        camp.SelectedCard(1);    // one card only
        var ok = (Button)Kit.Get(camp, "m_OkButton");
        // The OK button turns clickable only after some frames, so the test steps until it does.
        Assert.True(Engine.RunUntil(() => ok.interactable, 600));
        DiveMapUi.I.PushedOkInCamp();
        Assert.True(DiveMapUi.I.IsCurrentState(DiveMapUi.State.Wait));
        // After OK, the camp panel goes back to None while the map waits.
        Assert.True(camp.IsCurrentState(UiCamp.State.None));
        Assert.Empty(Engine.Exceptions);

        MapKit.Reboot();
        Assert.Equal(5 + 3, LocalDataMgr.I.m_Deeple01.m_NowHp);    // base HP 10
        // The heal card leaves the new game's armour durability at 0.
        Assert.Equal(0, LocalDataMgr.I.m_Deeple01.m_ArmorData.m_Durability);
        Assert.Equal(3u, LocalDataMgr.I.m_Deeple01.m_CurrentStage);
    }

    [Fact]
    public void Camp_repairs_armour_by_one_within_its_caps_and_heals_no_higher_than_base_HP()
    {
        var diver = MapKit.Diver(2);
        diver.m_NowHp = 9;
        // Durability 2 of max 3, with protection already at its maximum.
        diver.m_ArmorData = new ArmorData { m_Durability = 2, m_DurabilityMax = 3, m_ProtectionRatio = CommonDefine.ARMOR_PROTECTION_MAX };
        var camp = MapKit.Enter(diver, DiveStageType.Camp, () => MapBinder.I.m_UiCamp.IsCurrentState(UiCamp.State.Wait)).m_UiCamp;
        camp.SelectedCard(1);
        // Card 1 repairs by one, up to the max of 3. It does not raise protection past
        // ARMOR_PROTECTION_MAX and does not heal.
        Assert.Equal(3, diver.m_ArmorData.m_Durability);
        Assert.Equal(CommonDefine.ARMOR_PROTECTION_MAX, diver.m_ArmorData.m_ProtectionRatio);
        Assert.Equal(9, diver.m_NowHp);

        diver = MapKit.Diver(2);
        diver.m_NowHp = 9;
        camp = MapKit.Enter(diver, DiveStageType.Camp, () => MapBinder.I.m_UiCamp.IsCurrentState(UiCamp.State.Wait)).m_UiCamp;
        camp.SelectedCard(0);
        // 9 + 3 would be 12, so the heal is capped at the base HP of 10.
        Assert.Equal(10, diver.m_NowHp);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Map_an_event_stage_rescues_a_diver_lost_on_the_stage_the_diver_leaves()
    {
        var diver = MapKit.Diver(2);
        // The second diver is lost on stage 2 at Normal, matching the difficulty set here.
        diver.m_DummyMyDifficulty = DIFFICULTY.Normal;
        var lost = LocalDataMgr.I.m_Deeple02;
        (lost.IsDead, lost.IsLost, lost.m_CurrentStage, lost.m_MyDifficulty) = (false, true, 2u, DIFFICULTY.Normal);
        // Entering the camp moves the diver off stage 2, the stage where the other diver was lost.
        MapKit.Enter(diver, DiveStageType.Camp, () => MapBinder.I.m_UiCamp.IsCurrentState(UiCamp.State.Wait));
        Assert.Empty(Engine.Exceptions);
        MapKit.Reboot();
        Assert.False(LocalDataMgr.I.m_Deeple02.IsLost);
    }

    [Fact]
    public void A_treasure_skill_card_teaches_the_diver_the_skill_and_OK_returns_to_the_map_one_stage_on()
    {
        var diver = MapKit.Diver(2);
        var treasure = MapKit.Enter(diver, DiveStageType.Treasure, () => MapBinder.I.m_UiTreasure.IsCurrentState(UiTreasure.State.Wait)).m_UiTreasure;

        // Card 0 is the skill card. The second pick is expected to be ignored.
        treasure.SelectedCard(0);
        treasure.SelectedCard(1);    // one card only
        var ok = (Button)Kit.Get(treasure, "m_OkButton");
        Assert.True(Engine.RunUntil(() => ok.interactable, 600));
        DiveMapUi.I.PushedOkInTreasure();
        Assert.True(DiveMapUi.I.IsCurrentState(DiveMapUi.State.Wait));
        Assert.Empty(Engine.Exceptions);

        MapKit.Reboot();
        var skill = Assert.Single(LocalDataMgr.I.m_Deeple01.m_LearnedSkillList);
        Assert.Equal((1, 1), (skill.id, skill.level));    // the skill master's first skill
        // A skill pick raises no stat.
        Assert.Equal(0, LocalDataMgr.I.m_Deeple01.m_ParamUpLevelNum.Sum());
        Assert.Equal(3u, LocalDataMgr.I.m_Deeple01.m_CurrentStage);
    }

    [Fact]
    public void Treasure_raises_a_stat_and_a_successful_meditation_removes_a_bad_talent()
    {
        var diver = MapKit.Diver(2);
        // Card 1 raises one stat level and teaches no skill.
        MapKit.Enter(diver, DiveStageType.Treasure, () => MapBinder.I.m_UiTreasure.IsCurrentState(UiTreasure.State.Wait)).m_UiTreasure.SelectedCard(1);
        Assert.Empty(Engine.Exceptions);
        MapKit.Reboot();
        Assert.Equal(1, LocalDataMgr.I.m_Deeple01.m_ParamUpLevelNum.Sum());
        Assert.Empty(LocalDataMgr.I.m_Deeple01.m_LearnedSkillList);

        diver = MapKit.Diver(2);
        // Talents 1 and 11; the meditation below must remove 11 and keep 1.
        diver.m_TalentList.AddRange(new uint[] { 1, 11 });
        // Each SetAndStart rolls m_ResultTalentSuccess again, so the loop ends on the first
        // success. Half a second then passes before the meditation card is picked.
        var treasure = MapKit.Enter(diver, DiveStageType.Treasure, () => MapBinder.I.m_UiTreasure.IsCurrentState(UiTreasure.State.Wait)).m_UiTreasure;
        while (!(bool)Kit.Get(treasure, "m_ResultTalentSuccess")) treasure.SetAndStart();    // the chest again until the roll succeeds
        Engine.RunSeconds(0.5f);
        treasure.SelectedCard(2);
        Assert.Empty(Engine.Exceptions);
        MapKit.Reboot();
        Assert.Equal(new uint[] { 1 }, LocalDataMgr.I.m_Deeple01.m_TalentList);
        // Base HP ends two above the default once talent 11 is gone.
        Assert.Equal(DeepleDefine.DEFAULT_HP + 2, LocalDataMgr.I.m_Deeple01.BaseParam.Hp);    // Frail's -2 undone
    }

    [Fact]
    public void A_big_treasure_skill_card_gives_the_skill_to_every_future_hire_and_leaves_a_small_treasure_on_the_map()
    {
        var diver = MapKit.Diver(2);
        var big = MapKit.Enter(diver, DiveStageType.BigTreasure, () => MapBinder.I.m_UiBigTreasure.IsCurrentState(UiBigTreasure.State.Wait)).m_UiBigTreasure;

        // On a big treasure, card 0 puts the skill into the game data, not onto the diver.
        big.SelectedCard(0);
        big.SelectedCard(1);    // one card only
        var ok = (Button)Kit.Get(big, "m_OkButton");
        Assert.True(Engine.RunUntil(() => ok.interactable, 600));
        DiveMapUi.I.PushedOkInBigTreasure();
        Assert.True(DiveMapUi.I.IsCurrentState(DiveMapUi.State.Wait));
        Assert.Empty(Engine.Exceptions);

        MapKit.Reboot();
        var skill = Assert.Single(LocalDataMgr.I.m_GameData.m_PersistentLearnedSkill);
        Assert.Equal((1, 1), (skill.id, skill.level));
        Assert.Equal(0, LocalDataMgr.I.m_GameData.m_PersistentParamUpLevelNum.Sum());
        // The diver's own skill list stays empty.
        Assert.Empty(LocalDataMgr.I.m_Deeple01.m_LearnedSkillList);
        // The used big treasure cell becomes a small Treasure cell in the saved layer.
        Assert.Equal((int)DiveStageType.Treasure, LocalDataMgr.I.m_MapDataList.m_MapDataList[1][2, 2]);
        Assert.Equal(3u, LocalDataMgr.I.m_Deeple01.m_CurrentStage);
    }

    [Fact]
    public void Big_treasure_raises_a_stat_for_all_is_a_small_treasure_on_Easy_and_offers_nothing_when_all_is_learned()
    {
        var diver = MapKit.Diver(2);
        // Card 1 raises one persistent stat level shared by later hires.
        MapKit.Enter(diver, DiveStageType.BigTreasure, () => MapBinder.I.m_UiBigTreasure.IsCurrentState(UiBigTreasure.State.Wait)).m_UiBigTreasure.SelectedCard(1);
        Assert.Equal(1, LocalDataMgr.I.m_GameData.m_PersistentParamUpLevelNum.Sum());

        diver = MapKit.Diver(2);
        // On Easy, a big treasure cell opens the small treasure panel, and the big panel stays
        // None.
        diver.m_MyDifficulty = DIFFICULTY.Easy;
        MapKit.Enter(diver, DiveStageType.BigTreasure, () => MapBinder.I.m_UiTreasure.IsCurrentState(UiTreasure.State.Wait));
        Assert.True(MapBinder.I.m_UiBigTreasure.IsCurrentState(UiBigTreasure.State.None));

        diver = MapKit.Diver(2);
        var data = LocalDataMgr.I.m_GameData;
        // The only skill at its master max level and every persistent stat at PARAM_UP_LEVEL_MAX
        // leave nothing to offer.
        data.m_PersistentLearnedSkill.Add(new SkillStruct(1, MasterData.I.GetSkillMaxLvFromId(1)));
        Array.Fill(data.m_PersistentParamUpLevelNum, DeepleDefine.PARAM_UP_LEVEL_MAX);
        // With nothing to offer, the panel is waited for in Open, not Wait. The stage still moves
        // on.
        MapKit.Enter(diver, DiveStageType.BigTreasure, () => MapBinder.I.m_UiBigTreasure.IsCurrentState(UiBigTreasure.State.Open));
        Assert.Equal(3u, diver.m_CurrentStage);
        DiveMapUi.I.PushedOkInBigTreasure();
        Assert.True(DiveMapUi.I.IsCurrentState(DiveMapUi.State.Wait));
        // Nothing is raised past the maximum.
        Assert.Equal(DeepleDefine.PARAM_UP_LEVEL_MAX, data.m_PersistentParamUpLevelNum.Max());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void The_map_tutorial_shows_first_and_its_OK_saves_it_as_done_and_hands_the_map_over()
    {
        // The tutorial is marked not done, so the map opens into the tutorial state instead of
        // Wait.
        MapKit.Diver(1, mapTutorialDone: false);
        var map = MapKit.Open(toWait: false);
        Assert.True(map.IsCurrentState(DiveMapUi.State.MapTutorial));
        Assert.True(MapTutorial.I.m_MapTutoarilObj.activeSelf);
        // Taps are ignored while the tutorial is showing.
        MapKit.Icons().First(i => i.m_LevelNo == 1).PushedThisButton();    // ignored under the tutorial
        Assert.True(map.IsCurrentState(DiveMapUi.State.MapTutorial));

        MapTutorial.I.PushedOkButton();
        // Half a second lets the tutorial close before the map returns to Wait.
        Engine.RunSeconds(0.5f);
        Assert.True(map.IsCurrentState(DiveMapUi.State.Wait));
        Assert.False(MapTutorial.I.m_MapTutoarilObj.activeSelf);
        Assert.Empty(Engine.Exceptions);

        MapKit.Reboot();
        // The tutorial's OK is saved as done.
        Assert.True(LocalDataMgr.I.m_TutorialData.m_Map);
    }
}

/// <summary>The persistent objects after boot with a diver picked in the base, and Scene_DiveMap as the scene file builds it.</summary>
static class MapKit
{
    /// <summary>
    /// Starts a new game and boots to the title, then sets Deeple 01 alive, on the given stage, at
    /// Normal, with the map tutorial flag as given.
    /// </summary>
    public static DeepleParamater Diver(uint stage, bool mapTutorialDone = true)
    {
        Kit.NewGame();
        Kit.Boot_ToTitle();
        var diver = LocalDataMgr.I.m_Deeple01;
        diver.IsDead = false;
        diver.m_CurrentStage = stage;
        diver.m_MyDifficulty = DIFFICULTY.Normal;
        LocalDataMgr.I.m_TutorialData.m_Map = mapTutorialDone;
        GameArchive.I.m_SelectedDeepleNo = DeepleNo.DEEPLE_01;    // what BaseMainFlow.PushedDeeple does
        // Runs last, after the diver is picked.
        BackPackManager.I.SetCurrentBackPack();
        return diver;
    }

    /// <summary>A saved map for the layer (row 1 column 2 a dive; cells given as row, column, type), the diver having looked at it.</summary>
    public static void SavedMap(int layer, DeepleParamater diver, params (int row, int col, int type)[] cells)
    {
        // The fixed 4 by 6 shape matches the layer 1 map the first test expects.
        var map = new int[4, 6];
        map[1, 2] = 1;
        // The given cells are written after the fixed dive cell, so they could overwrite it.
        foreach (var (row, col, type) in cells) map[row, col] = type;
        LocalDataMgr.I.m_MapDataList.m_MapDataList[layer] = map;
        // The map counts as already looked at.
        diver.m_LookedMap = true;
    }

    /// <summary>Opens the map with the diver on level 2 of layer 1, taps the stage of the type and steps until its panel is ready.</summary>
    public static MapBinder Enter(DeepleParamater diver, DiveStageType type, Func<bool> ready)
    {
        // The diver comes from column 2 of row 1, so the tapped stage lies straight below, at
        // level 2 column 2.
        diver.m_PreStageArrayXNo = 2;
        SavedMap(1, diver, (2, 2, (int)type));
        Open();
        // The test fails unless exactly one icon sits at level 2 column 2.
        Icons().Single(i => i.m_LevelNo == 2 && i.m_ArrayXNo == 2).PushedThisButton();
        Assert.True(Engine.RunUntil(ready, 600));
        return MapBinder.I;
    }

    /// <summary>Seeds Random so that its next Range(0, 100) is within the boss rate.</summary>
    public static void LowRoll()
    {
        // Tries seeds 1, 2, 3 and so on until the first draw is at most RateComeBoss. It then
        // seeds that number again, so the next draw repeats the value.
        int seed = 0;
        do Random.InitState(++seed); while (Random.Range(0f, 100f) > CommonDefine.RateComeBoss);
        Random.InitState(seed);
    }

    public static void Reboot()
    {
        // Restarts and boots to the title, so LocalDataMgr is read back from the save.
        Kit.Restart();
        Kit.Boot_ToTitle();
    }

    /// <summary>Loads Scene_DiveMap and steps until the map waits (or shows its tutorial).</summary>
    public static DiveMapUi Open(bool toWait = true)
    {
        // Scene_DiveMap runs Build. The two scenes it can leave to are empty, so reaching them
        // only changes the active scene name.
        Engine.RegisterScene("Scene_DiveMap", Build);
        Engine.RegisterScene("Scene_Dive", () => { });
        Engine.RegisterScene("Scene_BaseCamp", () => { });
        SceneSelecter.I.ChangeScene(SCENE.DiveMap);
        // Waits until the scene is active, DiveMapUi exists and its state machine has a current
        // state.
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_DiveMap" && DiveMapUi.I != null && Current(DiveMapUi.I) != null, 600));
        // Two more frames run before the state is checked.
        Engine.Steps(2);
        if (toWait) Assert.True(DiveMapUi.I.IsCurrentState(DiveMapUi.State.Wait));
        return DiveMapUi.I;
    }

    /// <summary>
    /// Returns null when the flow has no state machine yet; Open relies on this.
    /// </summary>
    public static object Current(object flow) => ((dynamic)Kit.Get(flow, "stateMachine"))?.CurrentState;

    /// <summary>
    /// Takes the children of the private icon parent and keeps only those that carry a StageIcon.
    /// </summary>
    public static StageIcon[] Icons() => ((Transform)Kit.Get(DiveMapUi.I, "m_IconParent")).Cast<Transform>().Select(t => t.GetComponent<StageIcon>()).Where(i => i != null).ToArray();

    /// <summary>
    /// Builds the scene in code: MapBinder with its shop, camp and treasure panels, MapTutorial
    /// with its panel hidden, and DiveMapUi with its icon prefab and layout.
    /// </summary>
    static void Build()
    {
        var binder = Make<MapBinder>(b =>
        {
            b.m_InMapShopFlow = Make<InMapShopFlow>(s =>
            {
                // Five sale slots are given images, value texts and sold markers.
                Kit.Set(s, "m_SellItemImages", Many<Image>(5));
                Kit.Set(s, "m_SellItemValues", Many<Text>(5));
                Kit.Set(s, "m_SoldItemImage", Many<Image>(5).Select(i => i.gameObject).ToArray());
                var icon = Engine.CreatePrefab("SellIcon");
                Kit.Fill(icon.AddComponent<SellItemIcon>());
                Kit.Set(s, "m_PrefabSellIcon", icon);
            });
            // Two camp cards, three treasure cards and two big treasure cards.
            b.m_UiCamp = Make<UiCamp>(c => Kit.Set(c, "m_CardOpener", Cards(2)));
            b.m_UiTreasure = Make<UiTreasure>(c => Kit.Set(c, "m_CardOpener", Cards(3)));
            b.m_UiBigTreasure = Make<UiBigTreasure>(c => Kit.Set(c, "m_CardOpener", Cards(2)));
        });
        // The tutorial panel starts hidden, so only the tutorial state shows it.
        Kit.Make<MapTutorial>(t => t.m_MapTutoarilObj.SetActive(false));
        Make<DiveMapUi>(m =>
        {
            var icon = Engine.CreatePrefab("StageIcon");
            Kit.Fill(icon.AddComponent<StageIcon>());
            // New icons start unclickable, so only icons the map enables can be chosen.
            icon.AddComponent<Button>().interactable = false;
            Kit.Set(m, "m_PrefabStageIcon", icon);
            Kit.Set(m, "m_IconParent", new GameObject("Icons").transform);
            var last = new GameObject("LastDive").AddComponent<StageIcon>();
            Kit.Fill(last);
            last.gameObject.AddComponent<Button>().interactable = false;
            Kit.Set(m, "m_LastDiveRect", last.transform);
            // Six column positions, from -250 to 250 in steps of 100.
            Kit.Set(m, "m_StageIconPosX", Enumerable.Range(0, 6).Select(i => i * 100f - 250f).ToArray());
            // Eleven row positions, from 0 down to -2000, enough for the eleven rows of the
            // endless map.
            Kit.Set(m, "m_StageIconPosY", Enumerable.Range(0, 11).Select(i => i * -200f).ToArray());
        });
    }

    /// <summary>A new object holding T: the fields set first, the rest filled as Kit.Make does, then activated.</summary>
    static T Make<T>(Action<T> first) where T : Component
    {
        // The object stays inactive while its fields are set, so Unity runs the component's Awake
        // and OnEnable only on activation, with every field already filled.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        first(c);
        Kit.Fill(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// n new objects, each holding one T and named after the type and its index.
    /// </summary>
    static T[] Many<T>(int n) where T : Component => Enumerable.Range(0, n).Select(i => new GameObject(typeof(T).Name + i).AddComponent<T>()).ToArray();

    static CardOpener[] Cards(int n) => Enumerable.Range(0, n).Select(_ =>
    {
        // Each card gets its own Button next to the CardOpener.
        var card = Kit.Make<CardOpener>();
        card.gameObject.AddComponent<Button>();
        return card;
    }).ToArray();
}

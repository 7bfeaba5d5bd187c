/*
 * Runs dives without a scene file. `Boot` prepares the title, slot 1's diver and a fixed random
 * seed, and registers `Build` as the Scene_Dive builder. `Start` then loads the scene and skips
 * the intro into DIVING. `Build` and `Add` make every dive singleton with its serialized
 * references wired to each other, while `Asset`, `Prefab`, `Enemies` and `BagPrefabs` register the
 * resources the dive loads at run time. Prefabs are tagged with their component's type name, so
 * `Found` and the tests can find their spawned copies by tag. Tests call `Boot`, then the resource
 * helpers, then `Start`, because `Start` already spawns from those resources.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Scene_Dive as the engine would load it: the dive singletons and the UI binder with their
/// serialized fields filled, a diver in slot 1 selected, and the scene's own values set.
/// </summary>
static class Dive
{
    /// <summary>
    /// Slot 1's parameters, as set by `Boot`. Tests change them before `Start` to shape the dive,
    /// and read them after to check results.
    /// </summary>
    public static DeepleParamater Diver;
    /// <summary>
    /// The player built by the latest `Build`. It is replaced on every scene start.
    /// </summary>
    public static PlayerController Player;

    /// <summary>Boot to the title, then diver 1 alive on the stage, ready to dive.</summary>
    public static void Boot(uint _stage = 1, bool _tutorialSeen = true)
    {
        // Seeding the random generator with 7 fixes the stage layout and spawn rolls, so counts
        // such as the 2 to 4 item points stay repeatable.
        Kit.NewGame();
        UnityEngine.Random.InitState(7);
        Kit.Boot_ToTitle();
        GameArchive.I.m_SelectedDeepleNo = DeepleNo.DEEPLE_01;
        GameArchive.I.m_CurrentDiveType = DIVE_TYPE.NORMAL;
        Diver = LocalDataMgr.I.m_Deeple01;
        Diver.IsDead = false;
        Diver.m_SetSkillList = new List<int> { 0, 0, 0, 0 };
        Diver.m_CurrentStage = _stage;
        Diver.m_MyDifficulty = DIFFICULTY.Normal;
        LocalDataMgr.I.m_TutorialData.m_Dive = _tutorialSeen;
        Engine.RegisterScene("Scene_Dive", Build);
    }

    /// <summary>Scene_Dive loaded: Start runs INIT and INTRO; the intro animation's end event brings DIVING.</summary>
    public static void Start(float _downSpeed = 3f)
    {
        // The scene start builds the objects. Setting the sink speed only after that replaces the
        // filled value. One step lets Start run INIT and INTRO, and `AnimEnd` then stands in for
        // the intro animation's end event.
        Engine.StartScene("Scene_Dive");
        Kit.Set(Player, "m_DownSpeed", _downSpeed);
        Engine.Step();
        DiveMainFlow.I.DiveUi.DiveIntro.AnimEnd();
    }

    /// <summary>
    /// Builds in reference order. Each object is made only after the objects its fields point at,
    /// which is why the UI binder follows the icon and punch objects, and the dive manager follows
    /// the stage, flow, UI and boss.
    /// </summary>
    static void Build()
    {
        // Three icon objects, each holding an Image, are used for `m_IconObj` on the get-item
        // icon.
        var icons = Enumerable.Range(0, 3).Select(i => new GameObject("Icon" + i).AddComponent<Image>().gameObject).ToArray();
        var getIcon = Add<GetItemIcon>(c => Kit.Set(c, "m_IconObj", icons));
        // The punch range has a BoxCollider2D set as `m_AttackRangeColl2D`. The tests read it to
        // see a punch, and pass it to triggers as the thing that hits.
        var punch = new GameObject("Punch");
        Kit.Set(punch.AddComponent<AttackRange>(), "m_AttackRangeColl2D", punch.AddComponent<BoxCollider2D>());
        var ui = Add<UiClassBinder>(c =>
        {
            Kit.Set(c, "m_GetItemIcon", getIcon);
            Kit.Set(c, "m_PunchRange", punch.GetComponent<AttackRange>());
        });
        Player = Add<PlayerController>(c =>
        {
            // The Player tag and a collider let the player object take part in the trigger calls
            // the tests make.
            c.gameObject.tag = "Player";
            c.gameObject.AddComponent<BoxCollider2D>();
            Kit.Fill(c, 4, 0);
            ((SpriteRenderer)Kit.Get(c, "m_SpikeSpriteR")).enabled = false;  // shown only while a spike back is on
        });
        // The stage gets two background materials and painted meshes, so colour changes have
        // renderers and materials to work on.
        var stage = Add<StageManager>(c =>
        {
            Kit.Set(c, "m_BackGroundPatternMaterial", new[] { Mat(), Mat() });
            Kit.Set(c, "m_BgPatMesh", Painted());
            Kit.Set(c, "m_ChangeColorTextures", new Renderer[] { Painted() });
        });
        var flow = Add<DiveMainFlow>(c => Kit.Set(c, "m_Ui", ui));
        var boss = Add<TheHoleAct>(c => Kit.Set(c, "m_SlapHandColor", new[] { Color.white, Color.white }));
        ((Component)Kit.Get(boss, "m_BossWeakCollider")).tag = "Boss";
        // The slapping hand and its shadow each get a sprite and a circle collider on their
        // transforms, because the boss attack needs both.
        foreach (var f in new[] { "m_SlappingHandTransf", "m_SlappingShadowTransf" })
            ((Transform)Kit.Get(boss, f)).gameObject.AddComponent<SpriteRenderer>().gameObject.AddComponent<CircleCollider2D>();
        // The dive manager holds the hub references: stage, flow, UI, player transform, boss
        // object and the DeepleSoul prefab. That prefab comes from `Asset`, so its copies carry
        // the DeepleSoul tag that the boss test searches for.
        Add<DiveManager>(c =>
        {
            Kit.Set(c, "m_stageMgr", stage);
            Kit.Set(c, "m_DiveMainFlow", flow);
            Kit.Set(c, "m_Ui", ui);
            Kit.Set(c, "m_PlayerTransf", Player.transform);
            Kit.Set(c, "m_BossObj", boss.gameObject);
            Kit.Set(c, "m_DeepleSoul", Asset<DeepleSoul>("Prefab/Dive/DeepleSoul").gameObject);
        });
        Add<TouchController>(c => Kit.Set(c, "m_PlayerController", Player));
        Add<BuffMgr>(c =>
        {
            Kit.Set(c, "m_BombPunchMaterial", Mat());
            Kit.Set(c, "m_DefaultPunchMaterial", Mat());
        });
        // One empty entry for each DIVE_EFFECT value, so every effect index has a slot.
        Add<EffectManager>(c => Kit.Set(c, "m_EffectDataArray", new EffectData[Enum.GetValues(typeof(DIVE_EFFECT)).Length]));
        Add<EnemyManager>(c =>
        {
            // The spawn points ride with the diver: the walls and the rope 30 below.
            var at = new[] { new Vector3(8, -30), new Vector3(-8, -30), new Vector3(0, -30), new Vector3(0, -30) };
            // Each spawn point is a child of the player at the given local offset. With x 8 and x
            // -8 for the walls and x 0 for the rope, all 30 below, spawns stay 30 under the diver
            // at any depth.
            c.m_SpawnPoses = at.Select(v => { var t = new GameObject("Spawn").transform; t.SetParent(Player.transform, false); t.localPosition = v; return t; }).ToArray();
        });
        // The remaining singletons need no preset fields, so `Add` fills them on its own.
        Add<SkillAndItemActivater>();
        Add<DiveSkillManager>();
        Add<DeepleLight>();
        Add<DiveTutorialUi>();
        Add<UiRewardEscape>();
        Add<UiSimulator>();
    }

    /// <summary>The bag's button and icon prefabs: a DiveItemButton, and an icon with its Num text and IconImage.</summary>
    public static void BagPrefabs()
    {
        // Registered before the backpack opens, so the bag has a DiveItemButton prefab to copy for
        // each slot.
        Asset<DiveItemButton>("Prefab/UI/Common/DiveItemButton");
        // The item icon is expected to hold children named Num, with a Text, and IconImage, with
        // an Image.
        var icon = Engine.CreatePrefab("ItemIcon");
        new GameObject("Num").AddComponent<Text>().transform.SetParent(icon.transform, false);
        new GameObject("IconImage").AddComponent<Image>().transform.SetParent(icon.transform, false);
        Engine.AddResource("Prefab/UI/Common/ItemIcon", icon);
    }

    /// <summary>Layer 1's enemy prefabs, each an EnemyCommonParam with a Zako AI and a weak-point collider.</summary>
    public static void Enemies()
    {
        // The prefabs for enemy ids 1 to 4 are registered under the PrefabName the master data
        // gives, so the spawner finds them by that name. Each ZakoAi's `m_Transform` is its own
        // transform.
        foreach (uint id in new uint[] { 1, 2, 3, 4 })
        {
            string name = MasterData.I.GetEnemyParamFromId(id).PrefabName;
            Engine.AddResource("Prefab/Enemy/" + name, Prefab<ZakoAi>(name, z => Kit.Set(z, "m_Transform", z.transform)).gameObject);
        }
    }

    /// <summary>A prefab asset at the path holding T, tagged so a test finds its copies.</summary>
    public static T Asset<T>(string _path) where T : Component
    {
        // The prefab is named after the last path segment, "Prefab/Dive/StageItemPoint" becoming
        // StageItemPoint. It is tagged with T's name, so every copy the dive makes can be found by
        // that tag.
        var p = Engine.CreatePrefab(_path.Substring(_path.LastIndexOf('/') + 1));
        p.tag = typeof(T).Name;
        var c = p.AddComponent<T>();
        Kit.Fill(c, 4, 1);
        Engine.AddResource(_path, p);
        return c;
    }

    /// <summary>
    /// Returns the first live T among objects tagged with T's name. The `c =&gt; c` test uses
    /// Unity's object truth check, so destroyed copies are skipped. It returns null when none is
    /// live.
    /// </summary>
    public static T Found<T>() where T : Component => GameObject.FindGameObjectsWithTag(typeof(T).Name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c);

    /// <summary>A prefab asset holding EnemyCommonParam, T and a child weak-point collider.</summary>
    public static T Prefab<T>(string _name, Action<T> _set = null) where T : Component
    {
        // The EnemyCommonParam is added before T and filled first, so T finds it on the same
        // object. The child tagged EnemyWeak gives punches a weak point to hit.
        var p = Engine.CreatePrefab(_name);
        Kit.Fill(p.AddComponent<EnemyCommonParam>(), 1, 0);
        var c = p.AddComponent<T>();
        _set?.Invoke(c);
        Kit.Fill(c, 2, 0);
        var weak = new GameObject("Weak");
        weak.tag = "EnemyWeak";
        weak.AddComponent<BoxCollider2D>();
        weak.transform.SetParent(p.transform, false);
        return c;
    }

    /// <summary>An enemy on the scene whose attack range hits the player when touched.</summary>
    public static EnemyAttackRange Attacker(EnemyNo _no)
    {
        // The enemy carries only the given number. Its attack range is a child, which ties the hit
        // to that enemy's number when it touches the player.
        var enemy = Add<EnemyCommonParam>(e => e.m_EnumyNo = _no);
        var hit = new GameObject("Hit").AddComponent<EnemyAttackRange>();
        hit.transform.SetParent(enemy.transform, false);
        return hit;
    }

    /// <summary>The engine's trigger call: _coll enters _target's trigger.</summary>
    public static void Touch(Component _target, Component _coll) => Kit.Call(_target, "OnTriggerEnter2D", _coll.GetComponentInChildren<Collider2D>());

    /// <summary>
    /// A material with no shader, enough to give renderers and material fields a value.
    /// </summary>
    static Material Mat() => new Material((Shader)null);

    /// <summary>
    /// A mesh renderer that already holds a material, for fields the stage repaints.
    /// </summary>
    static MeshRenderer Painted()
    {
        var r = new GameObject("Mesh").AddComponent<MeshRenderer>();
        r.sharedMaterial = Mat();
        return r;
    }

    /// <summary>A scene object holding T: preset fields first, then every other object field filled.</summary>
    public static T Add<T>(Action<T> _set = null) where T : Component
    {
        // The object stays inactive while its fields are set. In Unity, Awake and OnEnable wait
        // until activation, so they first run with every reference in place.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        _set?.Invoke(c);
        Kit.Fill(c, 4, 1);
        // Arrays the class sizes itself hold nulls; a scene assigns each element.
        foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // Only arrays the class already sized and filled with nulls are handled, and only when
            // their elements are Unity objects. Value arrays and unset arrays are skipped.
            if (!(f.GetValue(c) is Array a) || !typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())) continue;
            var t = f.FieldType.GetElementType();
            for (int i = 0; i < a.Length; i++)
                if (a.GetValue(i) == null)
                {
                    var child = new GameObject(f.Name + i);
                    // A GameObject array takes the new object itself. Any other element type takes
                    // a new component of that type on it. For example, a `Text[3]` with nulls gets
                    // three objects named after the field, numbered 0 to 2.
                    a.SetValue(t == typeof(GameObject) ? child : child.AddComponent(t), i);
                }
        }
        go.SetActive(true);
        return c;
    }
}

public class DiveTests
{
    /// <summary>
    /// Exp starts at 45, so the saved result shows a level-up to 2 with 50 exp, one kill, stage 2,
    /// the interstitial counter at 1 and the kill ranking at 1. The fast 30 sink speed reaches the
    /// goal within the wait.
    /// </summary>
    [Fact]
    public void Diving_a_stage_builds_it_moves_the_player_and_the_goal_saves_the_next_stage()
    {
        Dive.Boot();
        Dive.Enemies();
        Dive.Asset<StageItemPoint>("Prefab/Dive/StageItemPoint");
        Dive.Diver.m_Exp = 45;
        Dive.Start(_downSpeed: 30f);
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING));
        Assert.InRange(StageManager.I.GetComponentsInChildren<StageItemPoint>().Length, 2, 4);

        // Holding the rope keeps the diver in place; a short touch released is a punch.
        Engine.SetMouse(true, new Vector3(100, 100));
        Engine.Step();
        // The height is read one step after pressing and must be equal 30 steps later, which shows
        // the rope hold stops sinking.
        float held = Dive.Player.transform.position.y;
        Engine.Steps(30);
        Assert.Equal(held, Dive.Player.transform.position.y);
        // Releasing after moving only 5 pixels counts as a punch, which turns on the punch
        // collider.
        Engine.SetMouse(false, new Vector3(105, 100));
        Engine.Step();
        Assert.True(((BoxCollider2D)Kit.Get(DiveManager.I.DiveUi.m_PunchRange, "m_AttackRangeColl2D")).enabled);

        // Released, the diver sinks; enemies spawn below and the first one is punched dead.
        Assert.True(Engine.RunUntil(() => EnemyManager.I.GetEnemyTransfList().Count > 0, 300));
        Assert.True(DiveManager.I.GetNowRealDeep() < 0);
        Dive.Touch(DiveManager.I.DiveUi.m_PunchRange, EnemyManager.I.GetEnemyTransfList()[0].m_Transf);
        Assert.Equal(1u, Dive.Diver.m_KillEnemy);

        // The goal ends the stage in RESULT at least 120 into it, with the stage made of more than
        // two blocks and the spawn coroutine cleared.
        Assert.True(Engine.RunUntil(() => DiveMainFlow.I.IsCurrentState(DiveFlowState.RESULT), 600));
        Assert.True(DiveManager.I.GetNowDeepInStage() <= -120);
        Assert.True(((Transform)Kit.Get(StageManager.I, "m_BlockParentTransf")).childCount > 2);
        Assert.Null(Kit.Get(EnemyManager.I, "m_SpawnCoroutine"));  // spawning stops at the goal
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload().m_Deeple01;
        Assert.Equal(2u, saved.m_CurrentStage);
        Assert.Equal((2, 50, 1u), (saved.m_Level, saved.m_Exp, saved.m_KillEnemy));
        Assert.Equal(1, LocalDataMgr.I.m_GameData.m_CountDiveForInterStitial);
        Assert.Equal(1u, LocalDataMgr.I.m_RankingData.m_KillTop);
    }

    [Fact]
    public void Coins_item_points_wonders_and_fallen_divers_memories_pay_out_when_touched()
    {
        // At stage 20, all 21 block paths load the same block prefab, whose inactive coin group
        // holds a StageCoin. Coins therefore come only from stage blocks the dive places and
        // activates. The fallen diver's memory is saved at StageId 19, with talent 3.
        Dive.Boot(20);
        Dive.Asset<StageItemPoint>("Prefab/Dive/StageItemPoint");
        Dive.Asset<StageWonderPoint>("Prefab/Dive/StageWonderPoint");
        Dive.Asset<DeepleMemoryObj>("Prefab/Dive/DeepleMemory");
        var block = Dive.Asset<GroundColorChanger>("Prefab/StageBlock/Block/Block_1");
        var coins = (GameObject)Kit.Get(block, "m_CoinGroup");
        coins.AddComponent<StageCoin>();
        coins.SetActive(false);
        for (int i = 2; i <= 21; i++) Engine.AddResource("Prefab/StageBlock/Block/Block_" + i, block.gameObject);
        var fallen = new DeepleMemoryData { StageId = 19, DeepleName = "Old", MemoryTalent = 3, MemorySkill = 2, MemoryItem = 1 };
        LocalDataMgr.I.m_LostAndDeathData.m_DeathData.Add(fallen);
        var game = LocalDataMgr.I.m_GameData;
        // The Dep and talent values before the dive are kept, so the payouts can be checked as
        // differences: talent plus 3 and Dep plus 1.
        int dep = game.Dep, talent = game.m_MemoryTalent;
        Dive.Start();

        // A punched item point puts its item in the backpack.
        Dive.Touch(Dive.Found<StageItemPoint>(), DiveManager.I.DiveUi.m_PunchRange);
        Assert.Single(BackPackManager.I.m_CurrentBackPack.m_ItemList);

        // The fallen diver's memory adds to the memories and leaves the saved list.
        Dive.Touch(Dive.Found<DeepleMemoryObj>(), Dive.Player);
        Assert.Equal(talent + 3, game.m_MemoryTalent);

        // A coin in a block pays one Dep.
        StageCoin coin = null;
        // Waits for a placed block whose coin is live. The assignment inside the lambda keeps the
        // coin that was found.
        Assert.True(Engine.RunUntil(() => coin = GameObject.FindGameObjectsWithTag("GroundColorChanger").Select(g => g.GetComponentInChildren<StageCoin>()).FirstOrDefault(c => c), 300));
        Dive.Touch(coin, Dive.Player);
        Assert.Equal(dep + 1, game.Dep);

        // A bomb breaks a wonder point: HP is full, so it repairs armour, pays Dep or gives memories.
        var bomb = new GameObject("Bomb").AddComponent<WeaponRange>();
        bomb.m_AttackType = ATTACK_TYPE.Bomb;
        bomb.gameObject.AddComponent<BoxCollider2D>();
        var before = (game.Dep, game.m_MemoryItem, Dive.Diver.m_ArmorData.m_Durability);
        Dive.Touch(Dive.Found<StageWonderPoint>(), bomb);
        Assert.NotEqual(before, (game.Dep, game.m_MemoryItem, Dive.Diver.m_ArmorData.m_Durability));
        Assert.Empty(Engine.Exceptions);

        // Touching the memory removed it from the saved death list.
        Assert.Empty(Kit.Reload().m_LostAndDeathData.m_DeathData);
    }

    [Fact]
    public void The_goal_of_a_layers_last_level_reaches_the_next_base_with_full_hp_and_crystals()
    {
        // Stage 3 ends a layer. HP 3 is carried into the dive as is, and reaching the base sets HP
        // to full, saves stage 4, and records layer 2 as both reached and last reached. It adds
        // `GetAddCrystal(2)` crystal points and makes the reward video available again.
        Dive.Boot(3);
        Dive.Diver.m_NowHp = 3;
        LocalDataMgr.I.m_GameData.m_CanGetRewardTv = false;
        Dive.Start(_downSpeed: 30f);
        Assert.Equal(3, DiveManager.I.m_NowParam.Hp);
        Assert.True(Engine.RunUntil(() => DiveMainFlow.I.IsCurrentState(DiveFlowState.RESULT), 600));
        Assert.True(DiveManager.I.m_ReachedBase);
        Assert.Equal("Set a camp on\nlayer 2", ((Text)Kit.Get(DiveManager.I.DiveUi.m_UiDiveResult, "m_LevelInfoText")).text);
        int crystals = CommonDefine.GetAddCrystal(2);
        Assert.Empty(Engine.Exceptions);

        var saved = Kit.Reload().m_Deeple01;
        Assert.Equal((4u, saved.BaseParam.Hp), (saved.m_CurrentStage, saved.m_NowHp));
        var game = LocalDataMgr.I.m_GameData;
        Assert.Equal((2, 2, crystals, true), (game.ReachLayer, game.m_LastReachLayer, game.m_BaseCrystalPoint, game.m_CanGetRewardTv));
    }

    [Fact]
    public void Enemies_on_screen_are_shown_while_the_see_enemy_buff_lasts_and_hidden_when_it_ends()
    {
        // Sink speed 0 keeps the diver still, and the wait allows up to 1900 steps for the spawn
        // cycle. The buff is requested with 1 as its last argument. Two seconds later the first
        // enemy's sorting order is back to the default.
        Dive.Boot(2);
        Dive.Enemies();
        Dive.Start(_downSpeed: 0);
        var spawned = EnemyManager.I.GetEnemyTransfList();
        Assert.True(Engine.RunUntil(() => spawned.Count > 0, 1900));
        var sort = (UnityEngine.Rendering.SortingGroup)Kit.Get(spawned[0].m_Transf.GetComponent<EnemyCommonParam>(), "m_SortingGroup");
        BuffMgr.I.GetBuff(BUFF_TYPE.SeeEnemy, BUFF_DEBUFF.Buff, 0, 1);
        Assert.Equal(DiveDefine.ENEMY_SPRITE_ORDER_SEE_ENEMY, sort.sortingOrder);
        Engine.RunSeconds(2);
        Assert.Equal(DiveDefine.ENEMY_SPRITE_ORDER_DEFAULT, sort.sortingOrder);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Using_an_item_from_the_backpack_removes_one_and_runs_its_act()
    {
        // Two herbs in backpack 1. Opening the bag pauses time, pushing the herb shows Use with
        // the name Herb, and Use resumes the dive with HP going from 4 to 7 and one herb left. The
        // act prefab at `Prefab/ItemAct/ItemActRecvHp` must be registered first.
        Dive.Boot(2);
        Dive.BagPrefabs();
        Dive.Asset<ItemActRecoveryHp>("Prefab/ItemAct/ItemActRecvHp");
        Dive.Diver.m_NowHp = 4;
        LocalDataMgr.I.m_BackPack01.m_ItemList.Add(new BackpackElement(1, 2));  // two herbs
        Dive.Start();

        DiveMainFlow.I.PushedBackpackButton();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.BACKPACK));
        Assert.Equal(0f, Time.timeScale);
        var button = DiveManager.I.DiveUi.BackPack.GetComponentInChildren<DiveItemButton>();
        button.PushThisButton();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.SELECT_ITEM_ACT));
        Assert.True(((GameObject)Kit.Get(DiveManager.I.DiveUi.m_UiSelectItemAct, "m_UseButton")).activeSelf);
        Assert.Equal("Herb", ((Text)Kit.Get(DiveManager.I.DiveUi.m_UiSelectItemAct, "m_NameText")).text);

        DiveMainFlow.I.PushedUseItem();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(7, DiveManager.I.m_NowParam.Hp);
        Assert.Equal(1u, BackPackManager.I.m_CurrentBackPack.m_ItemList[0].Num);
        Engine.RunSeconds(1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Every_usable_items_result_type_reaches_its_act()
    {
        // Item 41 is put in the backpack and HP is set to 4, so acts that consume an item or heal
        // have something to work on.
        Dive.Boot(2);
        Dive.Diver.m_NowHp = 4;
        LocalDataMgr.I.m_BackPack01.m_ItemList.Add(new BackpackElement(41, 1));
        // Each named prefab holds the act class its name gives; names with no class of their own hold the plain template act.
        var renamed = new Dictionary<string, Type> { ["ItemActRecvHp"] = typeof(ItemActRecoveryHp), ["ItemActRecoverySkillCt"] = typeof(ItemActRecoveryCT),
            ["ItemActEnemySpawnTimeRate"] = typeof(ItemActEnemySpawnRate), ["ItemActSendSellItemToBase"] = typeof(ItemActDeliDep) };
        // Usable items are type 1. Sorting on the Escape result puts false before true, so the
        // escape item runs last, because its balloon ends the dive.
        var items = MasterData.I.GetAllItemParam().param.Where(p => p.ItemType == 1).OrderBy(p => p.ResultType == (int)RESULT_TYPE.Escape).ToList();
        foreach (var name in items.Select(p => p.PrefabName).Where(n => n != "").Distinct())
        {
            // Prefab names are resolved to an act class in this order: the rename table, then a
            // class of the same name in the game assembly, then ItemActTemplate. The name is never
            // left without a class.
            var t = renamed.GetValueOrDefault(name) ?? typeof(GameArchive).Assembly.GetType(name) ?? typeof(ItemActTemplate);
            var asset = Engine.CreatePrefab(name);
            asset.tag = "ItemAct";
            Kit.Fill(asset.AddComponent(t), 3, 1);
            Engine.AddResource("Prefab/ItemAct/" + name, asset);
        }
        Dive.Start();
        foreach (var item in items)
        {
            var type = (RESULT_TYPE)item.ResultType;
            SkillAndItemActivater.I.UseItemOrSkill(type, item.EffectValue, item.EffectTime, item.PrefabName);
            if (item.PrefabName != "")
            {
                // The newest ItemAct copy is the one this use made. Its timer equal to the item's
                // EffectTime shows the parameters reached the base act.
                var act = GameObject.FindGameObjectsWithTag("ItemAct").Select(g => g.GetComponent<ItemActBase>()).Last();
                Assert.Equal(item.EffectTime, act.m_ItemEffectTimer);  // SetParam reached the base
            }
            Engine.RunSeconds(0.2f);
        }
        // The acts with no prefab of their own.
        Assert.True(PlayerController.I.InvisibleNow);
        Assert.Equal(2f, DiveManager.I.m_RateCT);
        Assert.Equal(1.5f, DiveManager.I.m_NowParam.DownSpeedRate);
        Assert.Equal(ATTACK_TYPE.Bomb, DiveManager.I.DiveUi.m_PunchRange.m_AttackType);
        Assert.Equal(DiveDefine.ENEMY_SPRITE_ORDER_SEE_ENEMY, DiveManager.I.m_EnemySpriteOrderInLayer);
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.NONE));  // the escape balloon ended the dive
        Engine.RunSeconds(5);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void The_bag_refuses_when_empty_or_sealed_and_drop_cancel_and_close_lead_back()
    {
        // Pushing the bag button with an empty bag, or while items are sealed, leaves the dive in
        // DIVING. The seal is requested with 5 as its last argument, and after 5.1 seconds
        // `m_IsPreventItem` is off.
        Dive.Boot();
        Dive.BagPrefabs();
        Dive.Start();
        DiveMainFlow.I.PushedBackpackButton();  // empty
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING));

        var bag = BackPackManager.I.m_CurrentBackPack.m_ItemList;
        BackPackManager.I.AddItemToBackpack(41);  // a pebble: sell-only
        BackPackManager.I.AddItemToBackpack(46);  // a big bag: neither used nor dropped
        BuffMgr.I.GetBuff(BUFF_TYPE.PreventItem, BUFF_DEBUFF.Debuff, 0, 5);
        DiveMainFlow.I.PushedBackpackButton();  // sealed
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING));
        Engine.RunSeconds(5.1f);
        Assert.False(DiveManager.I.m_IsPreventItem);

        DiveMainFlow.I.PushedBackpackButton();
        var buttons = DiveManager.I.DiveUi.BackPack.GetComponentsInChildren<DiveItemButton>();
        var select = DiveManager.I.DiveUi.m_UiSelectItemAct;
        // The buttons follow the order items were added: 0 is the pebble and 1 is the big bag. The
        // big bag offers neither use nor drop, and the pebble offers drop only. Dropping it leaves
        // item 46 alone in the bag.
        buttons[1].PushThisButton();
        Assert.False(((GameObject)Kit.Get(select, "m_UseButton")).activeSelf);
        Assert.False(((GameObject)Kit.Get(select, "m_DropButtonObj")).activeSelf);
        DiveMainFlow.I.PushedCanselInSelectItem();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.BACKPACK));
        buttons[0].PushThisButton();
        Assert.False(((GameObject)Kit.Get(select, "m_UseButton")).activeSelf);
        Assert.True(((GameObject)Kit.Get(select, "m_DropButtonObj")).activeSelf);
        DiveMainFlow.I.PushedDropItem();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING));
        Assert.Equal(46u, Assert.Single(bag).ItemId);

        // Closing the bag goes back to DIVING with normal time.
        DiveMainFlow.I.PushedBackpackButton();
        DiveMainFlow.I.PushedCloseBackpack();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING));
        Assert.Equal(1f, Time.timeScale);
        Engine.RunSeconds(1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void An_active_skill_acts_when_its_cooldown_is_over_and_the_cooldown_restarts_and_ticks()
    {
        // Heal at level 2 in slot 0 begins on its level-2 cooldown, so the first push leaves HP at
        // 4. Half the cooldown later the mask is at 0.5. Once the timer reaches 0, a push heals by
        // Value2, restarts the cooldown and clears the mask, and one second later the timer is
        // down by 1.
        Dive.Boot(2);
        Dive.Asset<ItemActRecoveryHp>("Prefab/ItemAct/ItemActRecvHp");
        Dive.Diver.m_NowHp = 4;
        Dive.Diver.m_LearnedSkillList.Add(new SkillStruct(1, 2));  // Heal, level 2
        Dive.Diver.m_SetSkillList[0] = 1;
        Dive.Start();
        var heal = MasterData.I.GetSkillParamFromId(1);
        var timers = (float[])Kit.Get(DiveSkillManager.I, "m_SkillTimer");
        var mask = ((Image[])Kit.Get(DiveSkillManager.I, "m_SkillMasks"))[0];
        Assert.Equal(heal.CoolTime2, timers[0]);  // the dive starts with the skill cooling down

        DiveSkillManager.I.PushedSkillButton(0);
        Assert.Equal(4, DiveManager.I.m_NowParam.Hp);
        Engine.RunSeconds(heal.CoolTime2 / 2f);
        Assert.Equal(0.5f, mask.fillAmount, 2);
        Engine.RunSeconds(heal.CoolTime2 / 2f);
        Assert.True(Engine.RunUntil(() => timers[0] == 0, 2));

        DiveSkillManager.I.PushedSkillButton(0);
        Assert.Equal(4 + (int)heal.Value2, DiveManager.I.m_NowParam.Hp);
        Assert.Equal(heal.CoolTime2, timers[0]);
        Assert.Equal(0f, mask.fillAmount);
        Engine.RunSeconds(1);
        Assert.Equal(heal.CoolTime2 - 1, timers[0], 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Skills_are_refused_while_sealed_or_paused_passives_apply_at_the_start_and_the_random_skill_rerolls()
    {
        // Tough Body in the second slot is passive. It adds 2 HP to the passive-skilled parameters
        // at the start, and its slot's data type is None. The random skill in the third slot
        // starts with a real active type.
        Dive.Boot(2);
        Dive.Diver.m_NowHp = 4;
        Dive.Diver.m_LearnedSkillList.AddRange(new[] { new SkillStruct(1, 1), new SkillStruct(31, 1), new SkillStruct(38, 1) });
        Dive.Diver.m_SetSkillList = new List<int> { 1, 31, 38, 0 };  // Heal, Tough Body (+2 HP), Random Skill
        Dive.Start(_downSpeed: 0.5f);
        Assert.Equal(Dive.Diver.BaseParam.Hp + 2, DiveManager.I.m_PassiveSkilledParam.Hp);
        var timers = (float[])Kit.Get(DiveSkillManager.I, "m_SkillTimer");
        var skills = (List<DiveSkillData>)Kit.Get(DiveSkillManager.I, "m_SkillData");
        Assert.Equal(RESULT_TYPE.None, skills[1].Type);
        Assert.NotEqual(RESULT_TYPE.None, skills[2].Type);

        // Sealed, the cooldowns stand still and the buttons do nothing.
        BuffMgr.I.GetBuff(BUFF_TYPE.PreventSkill, BUFF_DEBUFF.Debuff, 0, 40);
        Engine.RunSeconds(35);
        Assert.Equal(30f, timers[0]);
        Assert.True(Engine.RunUntil(() => !DiveManager.I.m_IsPreventSkill, 400));
        Engine.RunSeconds(30);

        // Paused in the bag, the button does nothing either.
        DiveMainFlow.I.ChangeDiveMainFlow(DiveFlowState.BACKPACK);
        DiveSkillManager.I.PushedSkillButton(0);
        Assert.Equal(0f, timers[0]);
        DiveMainFlow.I.PushedCloseBackpack();

        // The random skill acts, then rolls a new active skill and cools down by its time.
        DiveSkillManager.I.PushedSkillButton(2);
        Assert.Equal(skills[2].CT, timers[2]);
        Assert.Contains(MasterData.I.GetAllSkillParam().param, p => p.SkillType == 1 && (RESULT_TYPE)p.EffectType == skills[2].Type && p.CoolTime1 == skills[2].CT);

        // Set up again with Heal in the random skill's slot, that slot keeps Heal after use.
        Dive.Diver.m_SetSkillList = new List<int> { 0, 0, 1, 0 };
        DiveSkillManager.I.InitSkill();
        DiveSkillManager.I.RecovCT(99);
        DiveSkillManager.I.PushedSkillButton(2);
        skills = (List<DiveSkillData>)Kit.Get(DiveSkillManager.I, "m_SkillData");
        var heal = MasterData.I.GetSkillParamFromId(1);
        Assert.Equal(((RESULT_TYPE)heal.EffectType, heal.CoolTime1), (skills[2].Type, timers[2]));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Hits_break_the_armour_then_take_hp_and_at_zero_an_ad_lets_the_diver_escape_with_half_hp()
    {
        // Armour with durability 1 takes the first hit, leaving HP at 2. After 1.1 seconds the
        // next hit takes 1 HP and saves 1 in HP_DEEPLE_1. The hit right after it is ignored
        // because the diver is still unhurt.
        Dive.Boot(2);
        Dive.Diver.m_NowHp = 2;
        Dive.Diver.m_ArmorData = new ArmorData { m_Durability = 1, m_DurabilityMax = 1 };
        Dive.Start();
        var bat = Dive.Attacker(EnemyNo.Bat_00);
        Dive.Touch(bat, Dive.Player);
        Assert.Equal((0, 2), (Dive.Diver.m_ArmorData.m_Durability, DiveManager.I.m_NowParam.Hp));
        Engine.RunSeconds(1.1f);
        Dive.Touch(bat, Dive.Player);
        Dive.Touch(bat, Dive.Player);  // still unhurt from the last hit
        Assert.Equal(1, DiveManager.I.m_NowParam.Hp);
        Assert.Equal(1, PlayerPrefs.GetInt("HP_DEEPLE_1"));
        Engine.RunSeconds(1.1f);
        Dive.Touch(bat, Dive.Player);

        // At 0 HP the escape offer stops time; the loss is kept in case the game closes now.
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.RewardEscape));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(LocalDataMgr.I.m_LostAndDeathData.m_ForceDeathFromLostData);
        Assert.Equal((int)EnemyNo.Bat_00, Dive.Diver.m_EnemyIdKillHim);
        Engine.RunSeconds(1);
        // Watching the video returns to the base camp with half of the base HP, one escape used,
        // the diver not lost, stage 2 kept, and the force-death flag cleared.
        UiRewardEscape.I.PushedWatchVideoButton();
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 600));
        Assert.Empty(Engine.Exceptions);

        var saved = Kit.Reload().m_Deeple01;
        Assert.Equal((saved.BaseParam.Hp / 2, 1u, false, 2u), (saved.m_NowHp, saved.m_CountRewardEscape, saved.IsLost, saved.m_CurrentStage));
        Assert.False(LocalDataMgr.I.m_LostAndDeathData.m_ForceDeathFromLostData);
        // `CompareHpNowAndTemp` yields the saved HP, which is the value the base camp applies on
        // arrival.
        Assert.Equal(saved.m_NowHp, DiveDefine.CompareHpNowAndTemp(DeepleNo.DEEPLE_01));  // the HP the base camp will take
    }

    [Theory]
    [InlineData(2u)]
    [InlineData(0u)]
    public void Declining_the_escape_or_having_none_left_loses_the_diver_and_the_earlier_lost_one_dies(uint _escapes)
    {
        // Two cases end the same way. With 2 escapes the offer is declined through
        // `CloseMainPanel(true)`, and with 0 escapes no offer opens. The earlier lost diver in
        // slot 2 has a saved lost record and one item in backpack 2.
        Dive.Boot(2);
        Dive.Diver.m_NowHp = 1;
        Dive.Diver.m_CountRewardEscape = _escapes;
        var earlier = LocalDataMgr.I.m_Deeple02;
        (earlier.IsDead, earlier.IsLost, earlier.m_Name) = (false, true, "Earlier");
        LocalDataMgr.I.m_LostAndDeathData.m_LostData = new DeepleMemoryData { StageId = 1, DeepleName = "Earlier" };
        LocalDataMgr.I.m_BackPack02.m_ItemList.Add(new BackpackElement(41, 1));
        Dive.Start();
        Dive.Touch(Dive.Attacker(EnemyNo.Bat_00), Dive.Player);
        if (_escapes > 0)
        {
            Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.RewardEscape));
            UiRewardEscape.I.CloseMainPanel(true);
        }
        // GAMEOVER slows time to 0.2. The wait for the base camp is long to allow for that slowed
        // time.
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.GAMEOVER));
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 1600));
        Assert.Empty(Engine.Exceptions);

        // Slot 1 becomes the lost diver, with HP 0, and its name replaces the lost record. The
        // earlier lost diver in slot 2 becomes dead, is its only death record, and loses its
        // backpack.
        var lost = Kit.Reload().m_Deeple01;
        Assert.Equal((true, false, 0), (lost.IsLost, lost.IsDead, lost.m_NowHp));
        Assert.Equal(lost.m_Name, LocalDataMgr.I.m_LostAndDeathData.m_LostData.DeepleName);
        Assert.Equal((false, true), (LocalDataMgr.I.m_Deeple02.IsLost, LocalDataMgr.I.m_Deeple02.IsDead));
        Assert.Equal("Earlier", Assert.Single(LocalDataMgr.I.m_LostAndDeathData.m_DeathData).DeepleName);
        Assert.Empty(LocalDataMgr.I.m_BackPack02.m_ItemList);
    }

    [Theory]
    [InlineData(DIFFICULTY.Hard, true)]
    [InlineData(DIFFICULTY.Easy, false)]
    public void Passing_the_stage_of_a_lost_diver_rescues_them_unless_the_rescuer_dives_easier(DIFFICULTY _rescuer, bool _rescued)
    {
        // Both divers are at stage 1, and the lost one is saved as Normal. A Hard rescuer passing
        // the stage rescues it: "Rescued Lost" is shown and it is saved not lost, with half of its
        // base HP. An Easy rescuer leaves it lost at 0 HP and the text empty.
        Dive.Boot(1);
        Dive.Diver.m_DummyMyDifficulty = _rescuer;
        var lost = LocalDataMgr.I.m_Deeple02;
        (lost.IsDead, lost.IsLost, lost.m_NowHp, lost.m_Name, lost.m_CurrentStage, lost.m_DummyMyDifficulty) = (false, true, 0, "Lost", 1, DIFFICULTY.Normal);
        LocalDataMgr.I.SaveDeepleData(DeepleNo.DEEPLE_02);
        Dive.Start(_downSpeed: 30f);
        Assert.True(Engine.RunUntil(() => DiveMainFlow.I.IsCurrentState(DiveFlowState.RESULT), 600));
        Assert.Equal(_rescued ? "Rescued Lost" : "", ((Text)Kit.Get(DiveManager.I.DiveUi.m_UiDiveResult, "m_RescueText")).text);
        lost = Kit.Reload().m_Deeple02;
        Assert.Equal(_rescued ? (false, lost.BaseParam.Hp / 2) : (true, 0), (lost.IsLost, lost.m_NowHp));
    }

    [Fact]
    public void Every_enemy_ai_registers_its_states_and_acts_on_frames()
    {
        // Each enemy prefab is built by hand from its AI type, registered under the master data's
        // name for that enemy number. An Animator is added for AIs that play animations.
        Dive.Boot(20);
        var ais = new Dictionary<EnemyNo, Type>
        {
            [EnemyNo.Zako_Free_00] = typeof(ZakoAi), [EnemyNo.Crawler_01] = typeof(AiCrawler), [EnemyNo.Bat_00] = typeof(AiBat),
            [EnemyNo.SpikeSlime] = typeof(AiMaimai), [EnemyNo.Sider_00] = typeof(AiSider), [EnemyNo.Frame] = typeof(AiFrame),
            [EnemyNo.Laser] = typeof(AiLaser), [EnemyNo.Warm] = typeof(AiWarm), [EnemyNo.Faker] = typeof(AiFaker),
            [EnemyNo.Slime_1] = typeof(AiSlime), [EnemyNo.FireGhost] = typeof(AiFireGhost), [EnemyNo.Snowman] = typeof(AiSnowMan),
            [EnemyNo.Kuncho] = typeof(AiKuncho), [EnemyNo.Raba] = typeof(AiRaba), [EnemyNo.Rocket] = typeof(AiRocket),
            [EnemyNo.Gentle] = typeof(AiGentle), [EnemyNo.Cloudy] = typeof(AiEnemyCloud), [EnemyNo.Cutter] = typeof(AiEnemyTemprate),
        };
        foreach (var (no, type) in ais)
        {
            string name = MasterData.I.GetEnemyParamFromId((uint)no).PrefabName;
            var p = Engine.CreatePrefab(name);
            Kit.Fill(p.AddComponent<EnemyCommonParam>(), 1, 0);
            p.AddComponent<Animator>();
            var ai = p.AddComponent(type);
            // The prefab's own values: the moving transform is the enemy itself, a speed, two animation names.
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // The fields are matched by name. Transforms named `m_Transform`, `m_MyTransf` or
                // `m_ThisTransf` point at the enemy itself. `m_MoveSpeed` becomes 2,
                // `m_RotateTime` becomes 0.5, and any string array becomes the two names A and B.
                // `Kit.Fill` comes after, so these values stay in place.
                if (f.FieldType == typeof(Transform) && f.Name is "m_Transform" or "m_MyTransf" or "m_ThisTransf") f.SetValue(ai, p.transform);
                if (f.Name == "m_MoveSpeed") f.SetValue(ai, 2f);
                if (f.Name == "m_RotateTime") f.SetValue(ai, 0.5f);
                if (f.FieldType == typeof(string[])) f.SetValue(ai, new[] { "A", "B" });
            }
            Kit.Fill(ai, 2, 1);
            Engine.AddResource("Prefab/Enemy/" + name, p);
        }
        Dive.Diver.m_NowHp = 6;
        Dive.Start(_downSpeed: 0);
        AiKuncho kuncho = null;
        foreach (var (no, type) in ais)
        {
            // Every enemy is placed at x -8, y -20. After one step, positions, rotations, scales
            // and state are captured, and after three seconds they must differ. The template AI is
            // only checked for having a state.
            var go = Object.Instantiate(Resources.Load<GameObject>("Prefab/Enemy/" + MasterData.I.GetEnemyParamFromId((uint)no).PrefabName));
            go.transform.position = new Vector3(-8, -20);
            var ai = go.GetComponent(type);
            Engine.Step();
            // An AI counts as state-machine based when its direct base is a `StateObjectBase<,>`.
            // Its current state is then read through the `stateMachine` field's CurrentState
            // property.
            bool fsm = type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(StateObjectBase<,>);
            object State() => fsm && Kit.Get(ai, "stateMachine") is object m ? m.GetType().GetProperty("CurrentState").GetValue(m) : null;
            string Snap() => State() + string.Concat(ai.GetComponentsInChildren<Transform>().Select(t => t.position + "" + t.rotation + t.localScale));
            string before = Snap();
            if (ai is AiFaker faker) faker.RcvSensorPlayer();  // its sensor sees the diver
            Engine.RunSeconds(3);
            Assert.True(!fsm || State() != null, type.Name + " has no state");
            if (type != typeof(AiEnemyTemprate)) Assert.True(before != Snap(), type.Name + " did not act");
            // From x -8, the sider must reach exactly x 8, the right wall's x.
            if (ai is AiSider) Assert.True(Engine.RunUntil(() => ai.transform.position.x == 8, 300), "the sider crosses to the right wall");
            kuncho = ai as AiKuncho ?? kuncho;
        }
        // The eater's mouth closes on the diver: the dive ends with the HP it had, back at the base.
        kuncho.GetPlayer();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.NONE));
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 600));
        Assert.Empty(Engine.Exceptions);
        var saved = Kit.Reload().m_Deeple01;
        Assert.Equal((6, false), (saved.m_NowHp, saved.IsLost));
    }

    [Fact]
    public void A_raba_that_steals_drops_its_old_turn_and_one_gone_off_the_side_turns_no_more()
    {
        Dive.Boot();
        Dive.Start(_downSpeed: 0);
        // `m_RotateTime` 2 makes each turn last two seconds. One step later the Raba has started.
        var raba = Kit.Make<AiRaba>(r => { Kit.Set(r, "m_MyTransf", r.transform); Kit.Set(r, "m_RotateTime", 2f); Kit.Set(r, "m_AnimName", new[] { "A", "B" }); });
        raba.gameObject.AddComponent<EnemyCommonParam>();
        Engine.Step();
        // A steal 1 s into the 2 s turn turns again: it moves 2 s after the steal, not 1.
        Engine.RunSeconds(1);
        BackPackManager.I.AddItemToBackpack(41);
        raba.GetSteal();
        Engine.RunSeconds(1.5f);
        Assert.True(raba.IsCurrentState(AiRaba.State.Rotate));
        // Gone past the side while moving: no turn starts a second later.
        Assert.True(Engine.RunUntil(() => raba.IsCurrentState(AiRaba.State.Move), 100));
        // Put at x 19 while moving, past the side. Two seconds later the last animation played is
        // still B.
        raba.transform.position = new Vector3(19, 0);
        Engine.Step();
        Engine.RunSeconds(2);
        Assert.Equal("B", ((Animator)Kit.Get(raba, "m_Anim")).PlayedState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void A_destroyed_cloud_changes_its_drift_no_more()
    {
        Dive.Boot();
        Dive.Start(_downSpeed: 0);
        // The cloud's `moveX` is read after one second of drift. Three seconds after the object is
        // destroyed, the field holds the same value.
        var cloud = Kit.Make<AiEnemyCloud>();
        Engine.RunSeconds(1);
        object drift = Kit.Get(cloud, "moveX");
        Object.Destroy(cloud.gameObject);
        Engine.RunSeconds(3);
        Assert.Equal(drift, Kit.Get(cloud, "moveX"));
    }

    [Fact]
    public void The_boss_of_the_last_stage_acts_is_beaten_by_the_souls_of_its_ghosts_and_the_goal_leads_to_the_ending()
    {
        // Stage 30 is a boss battle. The boss starts inactive and appears as the diver sinks.
        Dive.Boot(30);
        Dive.Enemies();
        Dive.Start(_downSpeed: 30f);
        var boss = TheHoleAct.I;
        Assert.True(DiveManager.I.IsBossBattle && !boss.gameObject.activeSelf);
        Assert.True(Engine.RunUntil(() => boss.gameObject.activeSelf, 300));  // it comes up 50 below the diver

        // The intro sensor and animation events start the fight; in time the boss picks an attack.
        Engine.Step();
        // `AinmComeIn` and `EndIntroStartBattle` stand in for the intro's sensor and animation
        // events. The boss then moves until it picks an attack, and `EndAct` closes that attack.
        boss.AinmComeIn();
        boss.EndIntroStartBattle();
        Assert.True(boss.IsCurrentState(TheHoleAct.State.Move));
        Assert.True(Engine.RunUntil(() => !boss.IsCurrentState(TheHoleAct.State.Move), 700));
        boss.EndAct();

        // Each ghost it summons, punched, frees a soul that strikes the boss for 10.
        for (int hp = DiveDefine.BossHP(10); hp > 0; hp -= DiveDefine.SOUL_DAMAGE)
        {
            boss.SpawnGhost();
            Dive.Touch(DiveManager.I.DiveUi.m_PunchRange, EnemyManager.I.GetEnemyTransfList().Last().m_Transf);
            Dive.Touch(GameObject.FindGameObjectsWithTag("DeepleSoul").Last().GetComponent<DeepleSoul>(), (Component)Kit.Get(boss, "m_BossWeakCollider"));
        }
        // Once beaten, the boss goes Away and the goal leads to Scene_Ending. The diver is saved
        // as cleared, at stage 28 and level 2, and the game data records a normal clear, not a
        // hard one, with layer 10 reached.
        Assert.True(boss.IsCurrentState(TheHoleAct.State.Away));
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_Ending", 600));
        Assert.Empty(Engine.Exceptions);

        var saved = Kit.Reload().m_Deeple01;
        Assert.Equal((true, 28u, 2), (saved.m_ClearedMainDive, saved.m_CurrentStage, saved.m_Level));
        var game = LocalDataMgr.I.m_GameData;
        Assert.Equal((true, true, false, 10), (game.m_CleardMainDIve, game.m_NormalClear, game.m_HardClear, game.ReachLayer));
    }

    [Fact]
    public void A_hard_diver_meets_the_boss_with_its_hard_hp_and_no_boss_among_the_spawned_enemies()
    {
        // On Hard, the boss's maximum HP is `BossHP(10)` times 1.3, cut to an int. Enemy group 0
        // is edited to list TheHole, and the boss must still be missing from the dive's enemy
        // list.
        Dive.Boot(30);
        Dive.Diver.m_MyDifficulty = DIFFICULTY.Hard;
        ((Entity_EnemyGroupParam)Kit.Get(MasterData.I, "m_EnemyGroupParam")).param[0].Eid02 = (int)EnemyNo.TheHole;  // the default group lists the boss
        Dive.Start(_downSpeed: 0);
        Assert.Equal((int)(DiveDefine.BossHP(10) * 1.3f), Kit.Get(DiveManager.I, "m_BossHpMax"));
        Assert.DoesNotContain((uint)EnemyNo.TheHole, DiveManager.I.EnemyList);
    }

    [Fact]
    public void The_spawn_cycle_brings_enemies_a_kill_counts_and_pays_its_drop_and_enemies_left_far_above_go()
    {
        Dive.Boot(2);
        Dive.Enemies();
        Dive.Start(_downSpeed: 0);
        // With the drop rate at 100, the spawned enemy holds its SRareItem. Punching it counts one
        // kill, earns stage 2's exp per enemy, and puts that item alone in the backpack. One step
        // later the spawn list is empty.
        DiveManager.I.m_NowParam.AddDropItemRate = 100;  // every roll hits the rarest drop
        var spawned = EnemyManager.I.GetEnemyTransfList();
        Assert.True(Engine.RunUntil(() => spawned.Count > 0, 1900));
        var enemy = spawned[0].m_Transf.GetComponent<EnemyCommonParam>();
        uint drop = (uint)MasterData.I.GetEnemyParamFromId((uint)enemy.m_EnumyNo).SRareItem;
        Assert.Equal(drop, enemy.m_haveItemId);
        Dive.Touch(DiveManager.I.DiveUi.m_PunchRange, enemy);
        Assert.Equal(1u, DiveManager.I.DivingPlayerParam.m_KillEnemy);
        Assert.Equal(MasterData.I.GetStageParamFromId(2).ExpPerEnemy, Kit.Get(DiveManager.I, "m_CurrentEarnExpInStage"));
        Assert.Equal(drop, Assert.Single(BackPackManager.I.m_CurrentBackPack.m_ItemList).ItemId);
        Engine.Step();
        Assert.Empty(spawned);

        Assert.True(Engine.RunUntil(() => spawned.Count > 0, 1900));
        var far = spawned[0].m_Transf;
        // With sink speed 0 the diver stays near the top, so y 31 is far above it. After one step
        // that enemy is out of the list and destroyed.
        far.position = new Vector3(0, 31);
        Engine.Step();
        Assert.Empty(spawned);
        Assert.True(far == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void The_first_dive_shows_the_tutorial_pages_and_the_first_clear_adds_the_present()
    {
        // The first dive shows two tutorial pages with time stopped. Only the second OK resumes
        // DIVING at normal time, and a further OK with no page open does nothing.
        Dive.Boot(1, _tutorialSeen: false);
        Dive.Start(_downSpeed: 30f);
        var tuto = DiveTutorialUi.I;
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.TUTORIAL) && tuto.IsCurrentState(DiveTutorialUi.State.DiveMain));
        Assert.Equal(0f, Time.timeScale);
        tuto.PushedOkButton();
        Assert.True(tuto.IsCurrentState(DiveTutorialUi.State.DiveCtrl));
        tuto.PushedOkButton();
        Assert.True(DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING) && tuto.IsCurrentState(DiveTutorialUi.State.None));
        Assert.Equal(1f, Time.timeScale);
        tuto.PushedOkButton();  // nothing open: ignored

        // At the first goal the result hands over to the first-clear page, which adds the present.
        Assert.True(Engine.RunUntil(() => tuto.IsCurrentState(DiveTutorialUi.State.FirstClearStage), 900));
        tuto.PushedOkButton();
        Assert.True(DiveManager.I.DiveUi.m_UiDiveResult.IsCurrentState(UiDiveResult.State.SelectButton));
        Assert.Empty(Engine.Exceptions);

        Assert.True(Kit.Reload().m_TutorialData.m_Dive && LocalDataMgr.I.m_GameData.m_AlreadyGetFirstClearBox);
        var present = Assert.Single(LocalDataMgr.I.m_BaseCampData.m_PresentList);
        Assert.Equal((REACH_REWARD.Dep, 2500), (present.m_RewardType, present.m_RewardValue));
    }
}

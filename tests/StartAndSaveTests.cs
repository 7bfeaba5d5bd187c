/*
 * Drives the game through a test kit: each test starts a new game with Kit.NewGame, boots to the
 * title, then acts on the game's singletons and asserts on them. Persistence tests write values,
 * call Kit.Restart and boot again, so a value passes only if it comes back from storage rather
 * than from memory. Private fields are reached by their string names through Kit.Get, so renaming
 * such a field breaks these tests.
 */
using UnityEngine;

/// <summary>Boot, title, saved data, and the rules the start rests on.</summary>
public class StartAndSaveTests
{
    [Fact]
    public void Boot_reaches_the_title_with_the_master_data_loaded()
    {
        Kit.NewGame();
        Kit.Boot_ToTitle();
        Assert.Equal(SCENE.Title, SceneSelecter.I.GetCurrentScene());
        Assert.Equal(30, MasterData.I.GetStageParamFromId(30).Id);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void The_opening_end_and_skip_change_to_the_base_camp_once()
    {
        Kit.NewGame();
        Kit.Boot_ToTitle();
        var opening = Kit.Make<OpeningAnim>();
        Kit.Call(opening, "PlayBgm");
        // Reads the private field m_Bgm from the sound manager, then its private m_Source, to
        // reach the AudioSource that plays the music.
        var bgm = (AudioSource)Kit.Get(Kit.Get(SoundMgr.I, "m_Bgm"), "m_Source");
        Assert.True(bgm.isPlaying);
        Assert.EndsWith(bgm.clip.name, SoundDefine.GetBgmPath(BgmType.DangerDive));
        opening.ChangeTimeScale();
        Assert.Equal(0.2f, Time.timeScale);
        var sort = (UnityEngine.Rendering.SortingGroup)Kit.Get(opening, "m_RescuredDeepleSort");
        // Sets a non-zero order first so that the reset to 0 by GoBackSort can be observed.
        sort.sortingOrder = 5;
        opening.GoBackSort();
        Assert.Equal(0, sort.sortingOrder);
        opening.EndOpeningAnim();
        opening.SkipTitle();
        // Both EndOpeningAnim and SkipTitle were called, yet the scene must end up as the base
        // camp; RunUntil is given a limit of 600.
        Assert.True(Engine.RunUntil(() => Kit.ActiveScene == "Scene_BaseCamp", 600));
        Assert.Equal(SCENE.BASE_CAMP, SceneSelecter.I.GetCurrentScene());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Every_slot_survives_a_restart_and_deleting_clears_what_it_names()
    {
        Kit.NewGame();
        Kit.Boot_ToTitle();
        var data = LocalDataMgr.I;
        data.m_GameData.Dep = 1234;
        data.m_Deeple02.IsDead = false;
        data.m_Deeple02.m_Name = "Tess";
        data.m_Deeple02.m_EndlessMap = new int[,] { { 1, 2, 3 }, { 4, 5, 6 } };
        data.m_BackPack02.m_ItemList.Add(new BackpackElement(5, 2));
        data.m_Storage.m_ItemList.Add(new BackpackElement(7, 1));
        data.m_BaseCampData.m_LevelSkillMaster = 3;
        data.m_LostAndDeathData.m_DeathDeepleName = "Ann";
        data.m_MapDataList.m_MapDataList[0] = new int[,] { { 9 }, { 8 } };
        data.m_RankingData.m_KillTop = 42;
        data.m_TutorialData.m_Map = true;
        // The diver and its backpack are not in this slot list; they are written by SaveDeepleData
        // below with its default flags.
        foreach (var slot in new[] { LOCAL_DATA.GAME_DATA, LOCAL_DATA.STORAGE, LOCAL_DATA.BASECAMP_DATA, LOCAL_DATA.LOST_AND_DEATH_DATA,
                                     LOCAL_DATA.MAP_DATA_LIST, LOCAL_DATA.RANKING_DATA, LOCAL_DATA.TUTORIAL_DATA })
            data.Save(slot);
        data.SaveDeepleData(DeepleNo.DEEPLE_02);

        // Restart drops the old instances, so data is fetched again afterwards instead of reusing
        // the stale reference.
        Kit.Restart();
        Kit.Boot_ToTitle();
        data = LocalDataMgr.I;
        Assert.Equal(1234, data.m_GameData.Dep);
        Assert.False(data.m_Deeple02.IsDead);
        Assert.Equal("Tess", data.m_Deeple02.m_Name);
        // Index [1, 2] is the second row's third value: row {4, 5, 6} gives 6.
        Assert.Equal(6, data.m_Deeple02.m_EndlessMap[1, 2]);
        Assert.Equal(5u, data.m_BackPack02.m_ItemList[0].ItemId);
        Assert.Equal(7u, data.m_Storage.m_ItemList[0].ItemId);
        Assert.Equal(3, data.m_BaseCampData.m_LevelSkillMaster);
        Assert.Equal("Ann", data.m_LostAndDeathData.m_DeathDeepleName);
        // Entry 0 is {{9},{8}}, so [1, 0] is 8.
        Assert.Equal(8, data.m_MapDataList.m_MapDataList[0][1, 0]);
        Assert.Equal(42u, data.m_RankingData.m_KillTop);
        Assert.True(data.m_TutorialData.m_Map);

        // Only the tutorial slot is reset, in memory and in storage; the Dep check after the
        // restart shows that game data is kept.
        data.DeleteLocalData(LOCAL_DATA.TUTORIAL_DATA);
        Assert.False(data.m_TutorialData.m_Map);
        Kit.Restart();
        Kit.Boot_ToTitle();
        Assert.False(LocalDataMgr.I.m_TutorialData.m_Map);
        Assert.Equal(1234, LocalDataMgr.I.m_GameData.Dep);

        LocalDataMgr.I.DeleteAllLocalData();
        // After everything is deleted, Dep reads 500, the starting value.
        Assert.Equal(500, LocalDataMgr.I.m_GameData.Dep);
        Kit.Restart();
        Kit.Boot_ToTitle();
        Assert.True(LocalDataMgr.I.m_Deeple02.IsDead);
        Assert.Empty(LocalDataMgr.I.m_Storage.m_ItemList);
    }

    [Fact]
    public void SaveDeepleData_saves_only_what_its_flags_name_and_nothing_for_no_diver()
    {
        Kit.NewGame();
        Kit.Boot_ToTitle();
        LocalDataMgr.I.m_Deeple01.m_Level = 7;
        LocalDataMgr.I.m_BackPack01.m_MaxSlot = 9;
        // The flags save the diver but not its backpack; the DEEPLE_NONE call that follows must
        // write nothing.
        LocalDataMgr.I.SaveDeepleData(DeepleNo.DEEPLE_01, true, false);
        LocalDataMgr.I.SaveDeepleData(DeepleNo.NONE);
        Kit.Restart();
        Kit.Boot_ToTitle();
        Assert.Equal(7, LocalDataMgr.I.m_Deeple01.m_Level);
        // The slot count of 9 was never saved, so it must not return after the restart.
        Assert.NotEqual(9, LocalDataMgr.I.m_BackPack01.m_MaxSlot);
    }

    [Fact]
    public void The_language_follows_the_system_until_saved_and_the_review_state_persists()
    {
        Kit.NewGame();
        // The system language is set before boot, so the region is taken from it.
        Engine.SystemLanguage = SystemLanguage.Japanese;
        Kit.Boot_ToTitle();
        Assert.Equal(REGION.JAPANESE, GameArchive.I.RegionCode);
        Assert.Equal(REVIEW_STATE.Later, GameArchive.I.NowReviewState);
        // The change moves the region away from Japanese; saving it makes it win over the system
        // language after the restart.
        GameArchive.I.ChangeLanguageSetting();
        GameArchive.I.SaveLanguageSetting();
        // The review state is only assigned, with no explicit save, yet it must survive the
        // restart.
        GameArchive.I.NowReviewState = REVIEW_STATE.Never;

        Kit.Restart();
        Kit.Boot_ToTitle();
        Assert.Equal(REGION.OTHER, GameArchive.I.RegionCode);
        Assert.Equal(REVIEW_STATE.Never, GameArchive.I.NowReviewState);
    }
}

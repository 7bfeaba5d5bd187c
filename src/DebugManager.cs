/*
 * Handles the buttons of a debug panel in the base scene. Each handler changes save or session
 * data held by LocalDataMgr and GameArchive and saves the data block it touched. It then refreshes
 * the matching UI or reloads the base camp scene so the change shows. The panel opens only while
 * BaseMainFlow is in its Wait state, and data deletion ends by loading the game start scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_BackFilter = null;

    [SerializeField]
    private GameObject m_Panel = null;

    [SerializeField]
    private bool m_Deleting = false;

    public static DebugManager I { get; private set; }

    /// <summary>
    /// Only the first instance becomes I; a later one destroys its own component.
    /// </summary>
    private void Awake()
    {
        //ガーベージ
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }


    /// <summary> デバッグ開始ボタンが押されて時にデバッグパネルのアクティブ状態を切り替える </summary>
    public void ActiveDebugPanel()
    {
        // フィルターとパネルが表示状態だったらオフにする
        if (m_BackFilter.activeSelf)
        {
            // The back filter's visibility stands for the state of the whole panel. Closing is
            // allowed in any state.
            m_BackFilter.SetActive(false);
            m_Panel.SetActive(false);
        }
        // フィルターとパネルが非表示状態だったらオンにする
        else
        {
            // 待機状態の時だけ開く
            if(!BaseMainFlow.I.IsCurrentState(BaseMainFlow.State.Wait))  return;

            m_BackFilter.SetActive(true);
            m_Panel.SetActive(true);
        }
    }

    public void PushedDeleteData()
    {
        // m_Deleting blocks a second press before the scene changes. It is not reset here.
        if(m_Deleting)
        {
            return;
        }
        m_Deleting = true;

        // Saved data, PlayerPrefs and the deeples' temporary HP are all wiped before the
        // persistent managers are reset and the start scene is loaded.
        LocalDataMgr.I.DeleteAllLocalData();
        PlayerPrefs.DeleteAll();

        //ダイブ系のピンポイントの処理がある
        DiveDefine.DeleteAllDeepleTtempHp();

        //再度読み込み直す前に呼ぶ
        GameArchive.I.ResetDontDestroyManager();


        //ローカルデータを削除デバックせずにする事がないのでここで直でゲームスタートシーンに戻している
        SceneManager.LoadScene(CommonDefine.GetSceneString(SCENE.GAME_START));
    }

    public void PushedInfiniteDep()
    {
        //Depを2000追加する
        GameArchive.I.AddDep(2000);
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
        BaseMainFlow.I.BaseUi.m_UiBaseStats.SetDepText();
    }

    public void PushedUpdateShop()
    {
        //本日上書き
        GameArchive.I.AllowUpdateShop(false);
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

        UiSkillMasterFlow.I.SetSkillLesson();
    }

    public void PushedLearnAllSkill()
    {
        List<SkillStruct> settingData = new List<SkillStruct>();

        int skillLevel = 1;

        // Skill IDs 1 to param.Count - 1 are learned at level 1. Each deeple's learned list is
        // replaced, not merged.
        for (int i = 1; i < MasterData.I.GetAllSkillParam().param.Count; ++i)
        {
            settingData.Add(new SkillStruct(i, skillLevel));
        }

        // Each deeple gets its own copy, so a later change to one deeple's skills stays its own.
        // The same holds in PushedLearnAllSkillLevelMax.
        LocalDataMgr.I.m_Deeple01.m_LearnedSkillList = settingData;
        LocalDataMgr.I.m_Deeple02.m_LearnedSkillList = settingData.ConvertAll(s => new SkillStruct(s.id, s.level));
        LocalDataMgr.I.m_Deeple03.m_LearnedSkillList = settingData.ConvertAll(s => new SkillStruct(s.id, s.level));

        //セーブ
        //スキルだけ変えたので
        LocalDataMgr.I.SaveDeepleData(DeepleNo.DEEPLE_01, true, false);
        LocalDataMgr.I.SaveDeepleData(DeepleNo.DEEPLE_02, true, false);
        LocalDataMgr.I.SaveDeepleData(DeepleNo.DEEPLE_03, true, false);
    }

    public void PushedLearnAllSkillLevelMax()
    {
        List<SkillStruct> settingData = new List<SkillStruct>();

        // Works like PushedLearnAllSkill, except that each skill gets its Max_Lv from the master
        // data.
        for (int i = 1; i < MasterData.I.GetAllSkillParam().param.Count; ++i)
        {
            Entity_SkillParam.Param skillParam = MasterData.I.GetSkillParamFromId(i);
            settingData.Add(new SkillStruct(i, skillParam.Max_Lv));
        }

        LocalDataMgr.I.m_Deeple01.m_LearnedSkillList = settingData;
        LocalDataMgr.I.m_Deeple02.m_LearnedSkillList = settingData.ConvertAll(s => new SkillStruct(s.id, s.level));
        LocalDataMgr.I.m_Deeple03.m_LearnedSkillList = settingData.ConvertAll(s => new SkillStruct(s.id, s.level));

        //セーブ
        //スキルだけ変えたので
        LocalDataMgr.I.SaveDeepleData(DeepleNo.DEEPLE_01,true, false);
        LocalDataMgr.I.SaveDeepleData(DeepleNo.DEEPLE_02,true, false);
        LocalDataMgr.I.SaveDeepleData(DeepleNo.DEEPLE_03,true, false);
    }

    public void SetMemoryMax()
    {
        // All three memory values are set to the same cap, and then every base stat is redrawn.
        LocalDataMgr.I.m_GameData.m_MemoryTalent = CommonDefine.HaveMemoryMax;
        LocalDataMgr.I.m_GameData.m_MemorySkill = CommonDefine.HaveMemoryMax;
        LocalDataMgr.I.m_GameData.m_MemoryItem = CommonDefine.HaveMemoryMax;
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

        BaseMainFlow.I.BaseUi.m_UiBaseStats.SetAllStats();
    }

    public void SetCrystalMax()
    {
        // Adds 20 crystals to the current total rather than setting it to a maximum.
        GameArchive.I.AddCrystal(20);
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
        BaseMainFlow.I.BaseUi.m_UiBaseStats.SetCrystalText();
    }

    public void SetBaseCrystalMax()
    {
        // Reloading the base camp scene makes it show the new base crystal points.
        LocalDataMgr.I.m_GameData.m_BaseCrystalPoint = CommonDefine.CRYSTAL_POINT_MAX;
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1F, false);
    }

    public void SetClearNextLayer()
    {
        // ReachLayer is capped at 10. From 9 it becomes 10, and at 10 or above nothing is saved or
        // reloaded.
        if (LocalDataMgr.I.m_GameData.ReachLayer >= 10)
        {
            return;
        }

        LocalDataMgr.I.m_GameData.ReachLayer = LocalDataMgr.I.m_GameData.ReachLayer + 1;
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1F, false);
    }

    public void SetReachLayerPreEnd()
    {
        // Sets the reached layer straight to 10, the same cap that SetClearNextLayer uses.
        LocalDataMgr.I.m_GameData.ReachLayer = 10;
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
        SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1F, false);
    }

    public void PushedHardClear()
    {
        // Marks all three difficulty clears. No scene reload or UI refresh follows.
        LocalDataMgr.I.m_GameData.m_EasyClear = true;
        LocalDataMgr.I.m_GameData.m_NormalClear = true;
        LocalDataMgr.I.m_GameData.m_HardClear = true;
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
    }

    public void PushedAddKill()
    {
        // Adds 250 to the top kill count, saves the ranking block, then shows the new total.
        LocalDataMgr.I.m_RankingData.m_KillTop += 250;
        LocalDataMgr.I.Save(LOCAL_DATA.RANKING_DATA);

        CommonDialog.I.AddText("現在のキル数は" + LocalDataMgr.I.m_RankingData.m_KillTop + "になりました。", 3F);
    }

    public void VisibleDebugButton()
    {
        // Any alpha above 0 hides the debug button canvas, and an alpha of 0 shows it fully.
        if (BaseUiBinder.I.m_DebugButtonCanvas.alpha > 0)
        {
            BaseUiBinder.I.m_DebugButtonCanvas.alpha = 0;
        }
        else
        {
            BaseUiBinder.I.m_DebugButtonCanvas.alpha = 1;
        }
    }

    /// <summary>
    /// Toggles GameArchive.m_AllBossAttack and reports the new state; nothing is saved.
    /// </summary>
    public void PushedAllBoss()
    {
        //全ボス出現の切り替え
        if (GameArchive.I.m_AllBossAttack)
        {
            GameArchive.I.m_AllBossAttack = false;
            CommonDialog.I.AddText("全部ボスをOFF", 3F);
        }
        else
        {
            GameArchive.I.m_AllBossAttack = true;
            CommonDialog.I.AddText("全部ボスをON", 3F);
        }
    }

    /// <summary>
    /// Toggles GameArchive.m_QuickClear and reports the new state; nothing is saved.
    /// </summary>
    public void PushQuickClear()
    {
        if (GameArchive.I.m_QuickClear)
        {
            GameArchive.I.m_QuickClear = false;
            CommonDialog.I.AddText("速攻クリアオフにしました", 3F);
        }
        else
        {
            GameArchive.I.m_QuickClear = true;
            CommonDialog.I.AddText("速攻クリアオンにしました", 3F);
        }
    }

}

/*
 * Keeps the game's master tables as one shared instance and loads them from resources once in
 * Awake. Most getters index a table's param list directly by id or level, so those values act as
 * row positions. A few lookups check the upper bound and return null, an empty list or a fixed row
 * instead. Composite helpers build lists from rows: the enemy ids of a layer, and the shop items
 * and skills unlocked up to the player's current master levels read from LocalDataMgr. Other code
 * reaches it through MasterData.I, which must be set before any lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasterData : MonoBehaviour
{
    public static MasterData I { get; private set; } = null;

    private Entity_ItemParam m_ItemParam = null;
    private Entity_EnemyParam m_EnemyParam = null;
    private Entity_StageParam m_StageParam = null;
    private Entity_TalentParam m_TalentParam = null;
    private Entity_LevelParam m_LevelParam = null;
    private Entity_SkillParam m_SkillParam = null;
    private Entity_ShopMasterParam m_ShopMasterParam = null;
    private Entity_SkillMasterParam m_SkillMasterParam = null;
    private Entity_SeParam m_SeParam = null;
    private Entity_EnemyGroupParam m_EnemyGroupParam = null;

    /// <summary>
    /// Only the first instance registers and loads the tables; a later instance removes this
    /// component and keeps the existing tables.
    /// </summary>
    void Awake()
    {
        if( I != null )
        {
            Destroy( this );
            return;
        }

        I = this;

        m_ItemParam = LoadResource.LoadAt<Entity_ItemParam>( "MasterData/ItemParam" );
        m_EnemyParam = LoadResource.LoadAt<Entity_EnemyParam>( "MasterData/EnemyParam" );
        m_StageParam = LoadResource.LoadAt<Entity_StageParam>( "MasterData/StageParam" );
        m_TalentParam = LoadResource.LoadAt<Entity_TalentParam>( "MasterData/TalentParam" );
        m_LevelParam = LoadResource.LoadAt<Entity_LevelParam>( "MasterData/LevelParam" );
        m_SkillParam = LoadResource.LoadAt<Entity_SkillParam>( "MasterData/SkillParam" );
        m_ShopMasterParam = LoadResource.LoadAt<Entity_ShopMasterParam>( "MasterData/ShopMasterParam" );
        m_SkillMasterParam = LoadResource.LoadAt<Entity_SkillMasterParam>( "MasterData/SkillMasterParam" );
        m_SeParam = LoadResource.LoadAt<Entity_SeParam>( "MasterData/SeParam" );
        m_EnemyGroupParam = LoadResource.LoadAt<Entity_EnemyGroupParam>( "MasterData/EnemyGroupParam" );
    }

    /// <summary>
    /// The id is cast to int and used as the row index, so the row order in the table must match
    /// the ids.
    /// </summary>
    public Entity_ItemParam.Param GetItemParamFromId( uint _id )
    {
        return m_ItemParam.param[(int)_id];
    }

    public Entity_EnemyParam.Param GetEnemyParamFromId( uint _id )
    {
        return m_EnemyParam.param[(int)_id];
    }

    public Entity_StageParam.Param GetStageParamFromId( uint _id )
    {
        return m_StageParam.param[(int)_id];
    }

    public Entity_TalentParam.Param GetTalentParamFromId( uint _id )
    {
        return m_TalentParam.param[(int)_id];
    }

    /// <summary>
    /// Indexes by the level value as is, with no offset.
    /// </summary>
    public Entity_LevelParam.Param GetLevelParamFromLevel( int _level )
    {
        return m_LevelParam.param[_level];
    }

    public Entity_SkillParam.Param GetSkillParamFromId( int _id )
    {
        return m_SkillParam.param[_id];
    }

    public Entity_SeParam.Param GetSeParamFromId( int _id )
    {
        // Ids at or past the row count fall back to the row at index 2 instead of throwing.
        if (_id >= m_SeParam.param.Count) return m_SeParam.param[2];
        return m_SeParam.param[_id];
    }

    public Entity_ShopMasterParam.Param GetShopMasterParamFromLevel( int _level )
    {
        // Levels past the last row return null, and GetShopItemListFromShopMasterLevel relies on
        // that to skip them.
        if (_level >= m_ShopMasterParam.param.Count) return null;
        return m_ShopMasterParam.param[_level];
    }

    public Entity_SkillMasterParam.Param GetSkillMasterParamFromLevel( int _level )
    {
        if (_level >= m_SkillMasterParam.param.Count) return null;
        return m_SkillMasterParam.param[_level];
    }

    public List<uint> GetEnemyGroupParamFromLayer( int _Layer )
    {
        // A layer with no row logs an error and returns an empty list, so callers receive no ids.
        if (_Layer >= m_EnemyGroupParam.param.Count)
        {
            Debug.LogError("敵グループデータが存在しません。空のままを返します");
            return new List<uint>();
        }

        Entity_EnemyGroupParam.Param eneGroupParam = m_EnemyGroupParam.param[_Layer];

        // The ten Eid columns are gathered in order so that one loop can filter them.
        List<int> eneGroup = new List<int>() 
        {
            eneGroupParam.Eid01,
            eneGroupParam.Eid02,
            eneGroupParam.Eid03,
            eneGroupParam.Eid04,
            eneGroupParam.Eid05,
            eneGroupParam.Eid06,
            eneGroupParam.Eid07,
            eneGroupParam.Eid08,
            eneGroupParam.Eid09,
            eneGroupParam.Eid10
        };

        List<uint> eneGroupValid = new List<uint>();
        for( int i =0;i<eneGroup.Count;i++ )
        {
            // Zero marks an empty slot and is dropped. For example, Eid01=3, Eid02=0, Eid03=5 with
            // the rest 0 gives [3, 5], with order kept.
            if (eneGroup[i] == 0) continue;
            eneGroupValid.Add( (uint)eneGroup[i] );
        }

        return eneGroupValid;
    }
    public Entity_ItemParam GetAllItemParam()
    {
        return m_ItemParam;
    }
    public Entity_EnemyParam GetAllEnemyParam()
    {
        return m_EnemyParam;
    }
    public Entity_StageParam GetAllStageParam()
    {
        return m_StageParam;
    }
    public Entity_TalentParam GetAllTalentParam()
    {
        return m_TalentParam;
    }

    public Entity_SkillParam GetAllSkillParam()
    {
        return m_SkillParam;
    }

    public Entity_ShopMasterParam GetAllShopMasterParam()
    {
        return m_ShopMasterParam;
    }

    public Entity_SkillMasterParam GetAllSkillMasterParam()
    {
        return m_SkillMasterParam;
    }

    public Entity_SeParam GetAllSeParam()
    {
        return m_SeParam;
    }

    public Entity_StageParam.Param GetStageParamFromLayer( int _layer,int _level)
    {
        // Scans linearly and returns the first row whose Layer and Level both match; with no match
        // it logs an error and returns the row at index 1.
        for( int i = 0; i < m_StageParam.param.Count;i++)
        {
            if (m_StageParam.param[i].Layer == _layer && m_StageParam.param[i].Level == _level) return m_StageParam.param[i];
        }
        Debug.LogError("該当のStageが存在しません。念のためダミーを返します");
        return m_StageParam.param[1];
    }

    public int GetSkillMaxLvFromId( int _skillId)
    {
        Entity_SkillParam.Param skillParam = this.GetSkillParamFromId(_skillId);
        // A null row reports a max level of 1.
        if (skillParam == null) return 1;
        return skillParam.Max_Lv;
    }

    public List<int> GetShopItemListFromShopMasterLevel()
    {
        List<int> _itemList = new List<int>();

        // Walks every level from 0 up to and including the current shop master level and collects
        // each non-zero UnlockItemId. For example, at level 2 with rows holding 0, 4 and 7, the
        // result is [4, 7].
        for (int i = 0; i <= LocalDataMgr.I.m_BaseCampData.m_LevelShopMaster; i++)
        {
            Entity_ShopMasterParam.Param shopParam = this.GetShopMasterParamFromLevel(i);
            if (shopParam == null) continue;
            if (shopParam.UnlockItemId == 0) continue;
            _itemList.Add(shopParam.UnlockItemId);
        }

        return _itemList;
    }

    public List<int> GetSkillListFromSkillMasterLevel()
    {
        List<int> _skillList = new List<int>();

        // Same walk as the shop list, over skill master levels 0 through the current one,
        // collecting the non-zero UnlockSkillId values.
        for (int i = 0; i <= LocalDataMgr.I.m_BaseCampData.m_LevelSkillMaster; i++)
        {
            Entity_SkillMasterParam.Param skillParam = this.GetSkillMasterParamFromLevel(i);
            if (skillParam == null) continue;
            if (skillParam.UnlockSkillId == 0) continue;
            _skillList.Add(skillParam.UnlockSkillId);
        }

        return _skillList;
    }
}

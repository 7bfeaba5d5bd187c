/*
 * Loads every LOCAL_DATA slot once when the singleton wakes. After that, the public fields are the
 * live data that the rest of the game edits and writes back through Save or SaveDeepleData. Map
 * grids are flattened on save and rebuilt on load, so each map's shape survives the round trip.
 * Deleting a slot removes its JSON key and the companion endless-map key, then reloads it, which
 * leaves the new-game values in the field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that holds every saved slot of LOCAL_DATA and loads them all in Awake. Each slot is
/// one PlayerPrefs string under the enum name, written with JsonUtility; a missing slot gives the
/// new-game values. JsonUtility skips int[,], so the maps are stored as Grid beside the JSON.
/// </summary>
public class LocalDataMgr : MonoBehaviour
{
    public static LocalDataMgr I { get; private set; } = null;

    // セーブ形式の版 (VERSION_NO)
    private const int VERSION = 1;
    // デプルのエンドレスマップを保存するキーの後ろに付ける
    private const string ENDLESS_MAP_KEY = "_ENDLESS_MAP";

    public DeepleParamater m_Deeple01;
    public DeepleParamater m_Deeple02;
    public DeepleParamater m_Deeple03;
    public BackPack m_BackPack01;
    public BackPack m_BackPack02;
    public BackPack m_BackPack03;
    public GameData m_GameData;
    public Storage m_Storage;
    public BaseCampData m_BaseCampData;
    public LostAndDeathData m_LostAndDeathData;
    public MapDataList m_MapDataList;
    public RankingData m_RankingData;
    public TutorialData m_TutorialData;

    /// <summary>
    /// int[,] in a form JsonUtility keeps: the two lengths and the cells row by row, or IsNull.
    /// </summary>
    [Serializable]
    private class Grid
    {
        /// <summary>
        /// A null map is recorded here rather than in the lengths, so FromGrid can return null
        /// instead of an empty array.
        /// </summary>
        public bool m_IsNull;
        public int m_Length0;
        public int m_Length1;
        public int[] m_Cells;
    }

    [Serializable]
    private class GridList
    {
        /// <summary>
        /// The list is wrapped in an object because JsonUtility serializes objects, not a bare list
        /// at the top level.
        /// </summary>
        public List<Grid> m_Grids = new List<Grid>();
    }

    private void Awake()
    {
        // A second instance removes only this component, and the first stays as I.
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;

        // Loading walks the LOCAL_DATA values from 0 to NUM - 1; slots with no case in Load, such
        // as VERSION_NO, are skipped.
        for (int i = 0; i < (int)LOCAL_DATA.NUM; i++)
        {
            Load((LOCAL_DATA)i);
        }
    }

    public void Save(LOCAL_DATA _slot)
    {
        string key = _slot.ToString();
        // The version key is rewritten on every save, whatever slot is being written.
        PlayerPrefs.SetInt(LOCAL_DATA.VERSION_NO.ToString(), VERSION);
        switch (_slot)
        {
            case LOCAL_DATA.VERSION_NO:
                break;
            // The map list bypasses GetData because each entry is an int[,]; it is saved as a list
            // of flattened grids.
            case LOCAL_DATA.MAP_DATA_LIST:
                GridList list = new GridList();
                foreach (int[,] map in m_MapDataList.m_MapDataList)
                {
                    list.m_Grids.Add(ToGrid(map));
                }
                PlayerPrefs.SetString(key, JsonUtility.ToJson(list));
                break;
            default:
                object data = GetData(_slot);
                PlayerPrefs.SetString(key, JsonUtility.ToJson(data));
                // A diver also carries an endless map that JsonUtility leaves out, so that map
                // goes to a second key made from the slot name.
                if (data is DeepleParamater)
                {
                    PlayerPrefs.SetString(key + ENDLESS_MAP_KEY, JsonUtility.ToJson(ToGrid(((DeepleParamater)data).m_EndlessMap)));
                }
                break;
        }
        // Each single save is flushed to disk at once.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saves the diver's parameters and/or backpack. NONE (no slot) saves nothing.
    /// </summary>
    public void SaveDeepleData(DeepleNo _deepleNo, bool _isParam = true, bool _isBackpack = true)
    {
        if (_deepleNo == DeepleNo.NONE)
        {
            return;
        }
        if (_isParam)
        {
            // Diver numbers map onto slots by offset: diver 1 goes to the _01 slots and diver 2 to
            // the _02 slots, which relies on the _01 to _03 values being consecutive.
            Save(LOCAL_DATA.DEEPLE_01 + ((int)_deepleNo - 1));
        }
        if (_isBackpack)
        {
            Save(LOCAL_DATA.BACKPACK_01 + ((int)_deepleNo - 1));
        }
    }

    /// <summary>
    /// Deletes the saved slot and puts its new-game value in the live field.
    /// </summary>
    public void DeleteLocalData(LOCAL_DATA _slot)
    {
        PlayerPrefs.DeleteKey(_slot.ToString());
        // Adding the suffix to the enum gives the slot name plus _ENDLESS_MAP, so this also clears
        // a diver's map; for other slots the key is absent and the call does nothing.
        PlayerPrefs.DeleteKey(_slot + ENDLESS_MAP_KEY);
        PlayerPrefs.Save();
        // With the key gone, the reload reads an empty string and builds new-game values.
        Load(_slot);
    }

    public void DeleteAllLocalData()
    {
        for (int i = 0; i < (int)LOCAL_DATA.NUM; i++)
        {
            DeleteLocalData((LOCAL_DATA)i);
        }
    }

    private object GetData(LOCAL_DATA _slot)
    {
        switch (_slot)
        {
            case LOCAL_DATA.BACKPACK_01: return m_BackPack01;
            case LOCAL_DATA.BACKPACK_02: return m_BackPack02;
            case LOCAL_DATA.BACKPACK_03: return m_BackPack03;
            case LOCAL_DATA.DEEPLE_01: return m_Deeple01;
            case LOCAL_DATA.DEEPLE_02: return m_Deeple02;
            case LOCAL_DATA.DEEPLE_03: return m_Deeple03;
            case LOCAL_DATA.GAME_DATA: return m_GameData;
            case LOCAL_DATA.STORAGE: return m_Storage;
            case LOCAL_DATA.BASECAMP_DATA: return m_BaseCampData;
            case LOCAL_DATA.LOST_AND_DEATH_DATA: return m_LostAndDeathData;
            case LOCAL_DATA.RANKING_DATA: return m_RankingData;
            case LOCAL_DATA.TUTORIAL_DATA: return m_TutorialData;
            default: return null;
        }
    }

    private void Load(LOCAL_DATA _slot)
    {
        // A missing key reads as an empty string, which every branch treats as no save.
        string json = PlayerPrefs.GetString(_slot.ToString(), string.Empty);
        switch (_slot)
        {
            case LOCAL_DATA.BACKPACK_01: m_BackPack01 = FromJson<BackPack>(json); break;
            case LOCAL_DATA.BACKPACK_02: m_BackPack02 = FromJson<BackPack>(json); break;
            case LOCAL_DATA.BACKPACK_03: m_BackPack03 = FromJson<BackPack>(json); break;
            case LOCAL_DATA.DEEPLE_01: m_Deeple01 = LoadDeeple(_slot, json); break;
            case LOCAL_DATA.DEEPLE_02: m_Deeple02 = LoadDeeple(_slot, json); break;
            case LOCAL_DATA.DEEPLE_03: m_Deeple03 = LoadDeeple(_slot, json); break;
            case LOCAL_DATA.GAME_DATA: m_GameData = FromJson<GameData>(json); break;
            case LOCAL_DATA.STORAGE: m_Storage = FromJson<Storage>(json); break;
            case LOCAL_DATA.BASECAMP_DATA: m_BaseCampData = FromJson<BaseCampData>(json); break;
            case LOCAL_DATA.LOST_AND_DEATH_DATA: m_LostAndDeathData = FromJson<LostAndDeathData>(json); break;
            case LOCAL_DATA.RANKING_DATA: m_RankingData = FromJson<RankingData>(json); break;
            case LOCAL_DATA.TUTORIAL_DATA: m_TutorialData = FromJson<TutorialData>(json); break;
            case LOCAL_DATA.MAP_DATA_LIST:
                // A fresh MapDataList is made first, so a slot with no save still leaves an object
                // holding its constructor values.
                m_MapDataList = new MapDataList();
                if (json != string.Empty)
                {
                    // ConvertAll rebuilds each entry with FromGrid, restoring nulls and each map's
                    // two lengths.
                    m_MapDataList.m_MapDataList = JsonUtility.FromJson<GridList>(json).m_Grids.ConvertAll(FromGrid);
                }
                break;
        }
    }

    private DeepleParamater LoadDeeple(LOCAL_DATA _slot, string _json)
    {
        // The map key is read separately; if it is absent, the diver keeps the default value of
        // m_EndlessMap.
        DeepleParamater param = FromJson<DeepleParamater>(_json);
        string map = PlayerPrefs.GetString(_slot + ENDLESS_MAP_KEY, string.Empty);
        if (map != string.Empty)
        {
            param.m_EndlessMap = FromGrid(JsonUtility.FromJson<Grid>(map));
        }
        return param;
    }

    // 保存が無ければ新規ゲームの値
    private static T FromJson<T>(string _json) where T : new()
    {
        return _json == string.Empty ? new T() : JsonUtility.FromJson<T>(_json);
    }

    private static Grid ToGrid(int[,] _map)
    {
        Grid grid = new Grid();
        grid.m_IsNull = _map == null;
        if (_map != null)
        {
            grid.m_Length0 = _map.GetLength(0);
            grid.m_Length1 = _map.GetLength(1);
            grid.m_Cells = new int[_map.Length];
            // _map.Length is the total cell count, for example 12 for a 3 by 4 map, and BlockCopy
            // counts bytes, hence the sizeof(int) factor: 48 bytes here, taken in the array's row
            // order.
            Buffer.BlockCopy(_map, 0, grid.m_Cells, 0, _map.Length * sizeof(int));
        }
        return grid;
    }

    private static int[,] FromGrid(Grid _grid)
    {
        if (_grid.m_IsNull)
        {
            return null;
        }
        // The shape is rebuilt from the lengths first; a 3 by 4 grid gives 12 cells and copies 48
        // bytes back in the same row order.
        int[,] map = new int[_grid.m_Length0, _grid.m_Length1];
        Buffer.BlockCopy(_grid.m_Cells, 0, map, 0, map.Length * sizeof(int));
        return map;
    }
}

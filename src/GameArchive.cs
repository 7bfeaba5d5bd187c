/*
 * A single persistent manager that survives scene loads and serves as the hub for game-wide
 * settings and diver data. On Start it sets up DOTween, the screen resolution, ranking login, the
 * saved boss-scene flags and post-processing. Its methods read and replace per-diver parameters
 * and backpacks held in LocalDataMgr, switching on DeepleNo slots 01 to 03. Several methods act on
 * m_SelectedDeepleNo, so that field must be set before they are called. ForceLostDeeple builds the
 * m_LostData record that ForceDeathFromLost later moves into the death list. Currencies are
 * clamped on every change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using UnityEngine.Rendering.PostProcessing;

public class GameArchive : MonoBehaviour
{
    #region メンバ変数
    // 外部引用用のインスタンス
    public static GameArchive I
    {
        get;
        // Only Awake assigns this. It stays null until the first GameArchive wakes.
        private set;
    } = null;

    //言語
    private REGION m_Region = REGION.NONE;

    //スクリーンサイズ
    [SerializeField] private int m_Width = 720;
    [SerializeField] private int m_Height = 1280;
    private Vector2 m_ScreenSize = Vector2.zero;

    //現在選択されているデプル
    public DeepleNo m_SelectedDeepleNo = DeepleNo.NONE;

    public DIVE_TYPE m_CurrentDiveType = DIVE_TYPE.NONE;

    /// <summary>
    /// Overwritten by the LostDeepleNo getter on every read and cleared by ResetDontDestroyManager,
    /// so read the property rather than this field.
    /// </summary>
    private DeepleNo m_LostDeepleNo = DeepleNo.NONE;
    public GroundColors[] m_GroundColors;

    //言語設定のデータセーブ用キー
    private string m_PrefsKeyLanguageSetting = "LANGUAGE_KEY";

    public bool m_IsPleaseReview = false;

    //レビュー画面の状態
    private REVIEW_STATE m_ReviewPanelState = REVIEW_STATE.Later;
    /// <summary>
    /// PlayerPrefs key for the review panel state. Start loads it with Later as the default, and
    /// the NowReviewState setter writes it.
    /// </summary>
    private string REVIEW_STATE_KEY = "NOW_REVIEW_STATE";

    public bool m_IsLogin = false;

    public bool m_AllBossAttack = false;
    public bool m_QuickClear = false;

    public bool m_IsDivingSimulator = false;
    public SIMULATOR_MODE m_CurrentSimulatorMode = SIMULATOR_MODE.None;
    //------------ シミュレータモード用 ------------//
    private int m_SimulatorDepStock = 0;
    //----------------------------------------------//

    //-------- ボス演出を見たか判定する変数 Saveはしない --------//
    public int m_WatchedBossStep = 0;
    /// <summary>
    /// Start loads these two flags from PlayerPrefs with a default of 0, and SaveWatchedPrefs sets
    /// them to 1 in memory and in PlayerPrefs.
    /// </summary>
    private string m_WatchedBossStepKey = "WATCHED01";
    public int m_WatchedBossFind = 0;
    private string m_WatchedBossFindKey = "WATCHED02";
    //---------------------------------------------------------//


    bool m_IsPostprocess = true;
    /// <summary>
    /// The post-processing flag is stored as an int. A missing key reads as 1, so effects start
    /// enabled on first run.
    /// </summary>
    string m_PostprocessKey = "POSTPROCESS";
    #endregion

    private void Awake()
    {
        if (I != null)
        {
            Destroy(gameObject);
            return;
        }

        I = this;
        DontDestroyOnLoad(gameObject);
    }

    #region プロパティ
    // 言語取得プロパティ
    public REGION RegionCode
    {
        get
        {
            // NONE marks "not loaded yet", so the prefs lookup runs again after
            // ResetDontDestroyManager clears the field.
            if (m_Region == REGION.NONE)
            {
                // 最初に触れられたときだけ設定を取得する
                int _loadNum = PlayerPrefs.GetInt(m_PrefsKeyLanguageSetting, -1);
                // The -1 default for a missing key and any stored value of 0 or below both fall
                // back to the system language.
                if (_loadNum <= 0)
                {
                    //セーブを読めなかったら、デフォルトの言語を使う
                    if (Application.systemLanguage == SystemLanguage.Japanese)   //日本語を設定したい時に
                    {
                        m_Region = REGION.JAPANESE;
                    }
                    else
                    {
                        m_Region = REGION.OTHER;
                    }
                    // Saving the chosen default here means later launches take the else branch and
                    // read it back.
                    SaveLanguageSetting();
                }
                else
                {
                    //セーブから取得
                    m_Region = (REGION)_loadNum;
                }
            }
            return m_Region;
        }
    }

    //レビュー画面の状態プロパティ
    public REVIEW_STATE NowReviewState
    {
        get
        {
            return m_ReviewPanelState;
        }
        set
        {
            // The setter writes to PlayerPrefs at once, so every assignment persists.
            m_ReviewPanelState = value;
            PlayerPrefs.SetInt(REVIEW_STATE_KEY, (int)value);
        }
    }
    #endregion
    #region Start Update
    private void Start()
    {
        // DOTweenの初期化
        DOTween.Init();

        //レビュー画面の状態をセーブから取得
        m_ReviewPanelState = (REVIEW_STATE)PlayerPrefs.GetInt(REVIEW_STATE_KEY, (int)REVIEW_STATE.Later);

        //スクリーンサイズ初期化
        var _width = Screen.width;
        var _height = Screen.height;
        // The native size is kept unless the screen height is greater than m_Width. For example,
        // 1080x2340 gives a ratio of 2340/1080 ≈ 2.1667, so the target becomes 720 wide and
        // (int)(720 × 2.1667) = 1560 high, keeping the aspect ratio.
        if (_height > m_Width)
        {
            float _screenRatio = (float)_height / _width;

            _width = m_Width;
            _height = (int)(m_Width * _screenRatio);

            Debug.Log("スクリーンサイズを変更します" + _width + " : " + _height);
        }
        bool _isFullScreen = true;
        int _refreshRate = 60;       // 更新頻度
        // 画面サイズ変更
        Screen.SetResolution(_width, _height, _isFullScreen, _refreshRate);

        //ランキングログイン
        RankingUtility.Auth();

        //ボス演出をしたか取得
        m_WatchedBossStep = PlayerPrefs.GetInt(m_WatchedBossStepKey, 0);
        m_WatchedBossFind = PlayerPrefs.GetInt(m_WatchedBossFindKey, 0);

        //ポストエフェクトの適用
        SetPostProcessing();
    }

    /// <summary>
    /// Comma slows game time and Period speeds it up through SelnobexTime. These keys are checked
    /// every frame.
    /// </summary>
    void Update()
    {
        //テスト用処理 SlowToTime、スローします
        if (Input.GetKeyDown(KeyCode.Comma))
        {
            SelnobexTime.DebugSlow();
        }
        if (Input.GetKeyDown(KeyCode.Period))
        {
            SelnobexTime.DebugFast();
        }
    }
    #endregion


    /// <summary>
    /// Applies the saved flag to the PostProcessVolume on this same GameObject. With no volume
    /// attached it returns before updating m_IsPostprocess, so IsQualityHigh keeps its previous
    /// value.
    /// </summary>
    void SetPostProcessing()
    {
        // 前回の設定を読み込み
        int _processFlag = PlayerPrefs.GetInt(m_PostprocessKey, 1);

        //ポストエフェクトをセットする
        PostProcessVolume _postProcess = GetComponent<PostProcessVolume>();
        if (!_postProcess)
        {
            return;
        }

        // Only an exact 1 enables the volume. Any other stored number disables it.
        if (_processFlag == 1)
        {
            _postProcess.enabled = true;
            m_IsPostprocess = true;
        }
        else
        {
            _postProcess.enabled = false;
            m_IsPostprocess = false;
        }
    }

    /// <summary>
    /// Toggles based on the saved flag, not on m_IsPostprocess, then writes the new flag before
    /// SetPostProcessing reads it back and applies it.
    /// </summary>
    public void ChangePostProcess()
    {
        // 前回の設定を読み込み
        int _processFlag = PlayerPrefs.GetInt(m_PostprocessKey, 1);
        //ポストプロセスをチェンジ
        if (_processFlag == 1)
        {
            _processFlag = 0;
            m_IsPostprocess = false;
        }
        else
        {
            _processFlag = 1;
            m_IsPostprocess = true;
        }
        //データのセーブ
        PlayerPrefs.SetInt(m_PostprocessKey, _processFlag);
        //ポストエフェクトのセット
        SetPostProcessing();

    }

    /// <summary>
    /// Reports m_IsPostprocess, which reflects the last applied or toggled post-processing state.
    /// </summary>
    public bool IsQualityHigh
    {
        get { return m_IsPostprocess; }
    }

    public void SaveWatchedPrefs(BossActType _type)
    {
        // BossActType values other than these two cases leave both flags unchanged.
        switch (_type)
        {
            case BossActType.ShoutAndStep:
                m_WatchedBossStep = 1;
                PlayerPrefs.SetInt(m_WatchedBossStepKey, 1);
                break;
            case BossActType.FindTheHole:
                m_WatchedBossFind = 1;
                PlayerPrefs.SetInt(m_WatchedBossFindKey, 1);
                break;
        }
    }

    //ゲームスタートとゲームオーバー時にリセットするもの
    public void ResetDontDestroyManager()
    {
        // Clearing the region makes the next RegionCode read reload from PlayerPrefs, so a
        // language change survives only if SaveLanguageSetting was called first.
        m_Region = REGION.NONE;
        m_SelectedDeepleNo = DeepleNo.NONE;
        m_CurrentDiveType = DIVE_TYPE.NONE;
        m_LostDeepleNo = DeepleNo.NONE;

        //バックパック削除
        BackPackManager.I.ResetMe();
    }


    #region セッター ゲッター

    // パラメータのセッターゲッター
    public void SetDeepleParamater(DeepleNo _deepleNo,DeepleParamater _newParam)
    {
        // Replaces the slot's stored object in LocalDataMgr. This method does not save, and NONE
        // only logs.
        switch (_deepleNo)
        {
            case DeepleNo.DEEPLE_01:
                LocalDataMgr.I.m_Deeple01 = _newParam;
                
                break;
            case DeepleNo.DEEPLE_02:
                LocalDataMgr.I.m_Deeple02 = _newParam;
                break;
            case DeepleNo.DEEPLE_03:
                LocalDataMgr.I.m_Deeple03 = _newParam;
                break;

            default:
                Debug.Log("行方不明のDeepleはいません");
                break;
        }
    }

    //言語設定
    public void ChangeLanguageSetting()
    {
        // Reading RegionCode first forces the lazy load, so the flip is based on the real current
        // language. The change stays in memory until SaveLanguageSetting runs.
        if (RegionCode == REGION.JAPANESE)
        {
            m_Region = REGION.OTHER;
        }
        else
        {
            m_Region = REGION.JAPANESE;
        }
    }

    public void SaveLanguageSetting()
    {
        PlayerPrefs.SetInt(m_PrefsKeyLanguageSetting, (int)m_Region);
    }

    // バックパックのセッターゲッター
    public void SetDeepleBackpack(DeepleNo _deepleNo, BackPack _newBackPack)
    {
        // Same slot switch as SetDeepleParamater. The backpack is replaced in memory only.
        switch (_deepleNo)
        {
            case DeepleNo.DEEPLE_01:
                LocalDataMgr.I.m_BackPack01 = _newBackPack;
                break;
            case DeepleNo.DEEPLE_02:
                LocalDataMgr.I.m_BackPack02 = _newBackPack;
                break;
            case DeepleNo.DEEPLE_03:
                LocalDataMgr.I.m_BackPack03 = _newBackPack;
                break;

            default:
                Debug.Log("行方不明のDeepleはいません");
                break;
        }
    }

    #endregion

    /// <summary>
    /// 売却用アイテムをすべて売却し、売却額をデプに加算する
    /// </summary>
    public int SellAllItemForSell(DeepleNo _deepleNo)
    {
        int _total = 0;
        // GetBackPackData returns null for NONE, so _deepleNo must be one of the three diver
        // slots.
        BackPack _backpackdata = GetBackPackData(_deepleNo);

        // Walks backwards so that RemoveAt(i) shifts only entries already visited.
        for (int i = _backpackdata.m_ItemList.Count - 1; i > -1; i--)
        {
            uint _itemId = _backpackdata.m_ItemList[i].ItemId;
            var _param = MasterData.I.GetItemParamFromId(_itemId);
            if (_param == null)
            {
                // Items whose id has no master entry are skipped and stay in the backpack.
                continue;
            }

            if (_param.ItemType != (int)ITEM_TYPE.OnlySell)
            {
                continue;
            }

            // Each item's price is truncated on its own. For example, SellValue 100 ×
            // AddSellValueRate 1.2 × DepRate 1.5 gives 180.
            int _value = (int)(_param.SellValue * DiveManager.I.m_NowParam.AddSellValueRate * DiveManager.I.m_DifficultyDepRate);
            _total += _value;
            _backpackdata.m_ItemList.RemoveAt(i);
        }

        // AddDep clamps the wallet to 0–99999, but the unclamped total is returned. For example,
        // 99950 Dep plus 180 leaves 99999 while 180 is reported.
        I.AddDep(_total);
        return _total;
    }

    /// <summary>
    /// バックパックのアイテムを倉庫の空きがある分だけ移動する
    /// </summary>
    public void MoveAllItemToStorage(DeepleNo _deepleNo)
    {
        BackPack _backpackdata = GetBackPackData(_deepleNo);

        for (int i = _backpackdata.m_ItemList.Count - 1; i > -1; i--)
        {
            uint _itemId = _backpackdata.m_ItemList[i].ItemId;
            // Storage capacity is checked again before each call, so once the count reaches
            // m_MaxNum the remaining lower-index items are not passed on.
            if (StorageMgr.I.MyStaroge.m_ItemList.Count < StorageMgr.I.MyStaroge.m_MaxNum)
            {
                StorageMgr.I.MoveItemToStrage(i, _itemId, false);
            }
        }
    }


    #region 他クラスに投げる用の計算処理系
    // 選択中のデプルのパラメータを取得
    public DeepleParamater GetSelectedDeepleParam()
    {
        // For NONE this returns a fresh default object that is not stored anywhere. For a real
        // slot it returns LocalDataMgr's own object, so changes made by callers land in the stored
        // data.
        DeepleParamater _param = new DeepleParamater();
        switch (m_SelectedDeepleNo)
        {
            case DeepleNo.DEEPLE_01:
                _param = LocalDataMgr.I.m_Deeple01;
                break;
            case DeepleNo.DEEPLE_02:
                _param = LocalDataMgr.I.m_Deeple02;
                break;
            case DeepleNo.DEEPLE_03:
                _param = LocalDataMgr.I.m_Deeple03;
                break;

            default:
                Debug.Log("Deepleのデータがありません！");
                break;
        }
        return _param;
    }

    public DeepleParamater GetDeepleParamater(DeepleNo _no)
    {
        // Same lookup as GetSelectedDeepleParam but for an explicit slot. An unknown number yields
        // a new default object, not null.
        DeepleParamater _param = new DeepleParamater();
        switch (_no)
        {
            case DeepleNo.DEEPLE_01:
                _param = LocalDataMgr.I.m_Deeple01;
                break;
            case DeepleNo.DEEPLE_02:
                _param = LocalDataMgr.I.m_Deeple02;
                break;
            case DeepleNo.DEEPLE_03:
                _param = LocalDataMgr.I.m_Deeple03;
                break;

            default:
                Debug.Log("Deepleのデータがありません！");
                break;
        }
        return _param;
    }


    /// <summary>
    /// 行方不明になっているデプルを返す
    /// </summary>
    public DeepleNo LostDeepleNo
    {
        get
        {
            // Checks slots 01, 02 and 03 in that order. If several divers are lost only the
            // lowest-numbered one is reported, and NONE means none is lost.
            m_LostDeepleNo = DeepleNo.NONE;

            //全てのデプルの失踪フラグをチェック
            if (LocalDataMgr.I.m_Deeple01.IsLost)
            {
                m_LostDeepleNo = DeepleNo.DEEPLE_01;
            }
            else if (LocalDataMgr.I.m_Deeple02.IsLost)
            {
                m_LostDeepleNo = DeepleNo.DEEPLE_02;
            }
            else if (LocalDataMgr.I.m_Deeple03.IsLost)
            {
                m_LostDeepleNo = DeepleNo.DEEPLE_03;
            }

            return m_LostDeepleNo;
        }
    }

    /// <summary>
    /// 実際に行方不明になっているデプルを返す
    /// </summary>
    public DeepleParamater GetLostDeepleParamater()
    {
        // Unlike the other parameter getters, this returns null when no diver is lost.
        DeepleParamater _param = new DeepleParamater();
        switch (LostDeepleNo)
        {
            case DeepleNo.DEEPLE_01:
                _param = LocalDataMgr.I.m_Deeple01;
                break;
            case DeepleNo.DEEPLE_02:
                _param = LocalDataMgr.I.m_Deeple02;
                break;
            case DeepleNo.DEEPLE_03:
                _param = LocalDataMgr.I.m_Deeple03;
                break;

            default:
                Debug.Log("行方不明のDeepleはいません");
                return null;
        }
        return _param;
    }

    /// <summary>
    /// 死んでないデプルのうち一人を返します
    /// </summary>
    public DeepleNo CanOrderToDeeple()
    {
        DeepleNo _Val = DeepleNo.NONE;

        // Integers from 1 up to the DeepleNo member count minus one are cast to DeepleNo, so 0 is
        // skipped. The first diver that is neither dead nor lost wins, and NONE means every slot
        // was rejected.
        int _DeepleEnumNum = Enum.GetValues(typeof(DeepleNo)).Length;
        for (int i = 1; i < _DeepleEnumNum; i++)
        {
            if (GetDeepleParamater(((DeepleNo)i)).IsDead == false && GetDeepleParamater(((DeepleNo)i)).IsLost == false)
            {
                _Val = (DeepleNo)i;
                break;
            }
        }
        return _Val;
    }

    /// <summary>
    /// 死んでいるデプルを一人返す
    /// </summary>
    public DeepleNo GetDeadDeepleNoFirst()
    {
        // Checks slots in order 01 to 03 and returns the first dead one, or NONE if none is dead.
        DeepleNo _Val = DeepleNo.NONE;

        if (LocalDataMgr.I.m_Deeple01.IsDead)
        {
            _Val = DeepleNo.DEEPLE_01;

        }
        else if (LocalDataMgr.I.m_Deeple02.IsDead)
        {
            _Val = DeepleNo.DEEPLE_02;

        }
        else if (LocalDataMgr.I.m_Deeple03.IsDead)
        {
            _Val = DeepleNo.DEEPLE_03;

        }
        return _Val;
    }

    /// <summary>
    /// 該当するデプルがいなければnullを返す
    /// </summary>
    public BackPack GetBackPackData(DeepleNo _no)
    {
        // Returns the stored BackPack object itself, so edits to it change LocalDataMgr's data
        // directly.
        switch (_no)
        {
            case DeepleNo.DEEPLE_01:
                return LocalDataMgr.I.m_BackPack01;
            case DeepleNo.DEEPLE_02:
                return LocalDataMgr.I.m_BackPack02;
            case DeepleNo.DEEPLE_03:
                return LocalDataMgr.I.m_BackPack03;

            default:
                return null;
        }
    }


    /// <summary>
    /// すべてのパッシブスキルのIDを取得
    /// </summary>
    public List<int> GetAllPassiveSkillId()
    {
        List<int> l_List = new List<int>();

        // Each index from 0 to Count−1 is passed to GetSkillParamFromId as a skill id. Ids with no
        // param are skipped.
        for (int i = 0; i < MasterData.I.GetAllSkillParam().param.Count; i++)
        {
            var _param = MasterData.I.GetSkillParamFromId(i);
            if (_param == null)
            {
                continue;
            }

            if (_param.SkillType == (int)SKILL_TYPE.Passive)
            {
                l_List.Add(i);
            }
        }
        return l_List;
    }


    /// <summary>
    /// 指定したレイヤーにいるデプルのダイビングデータのリストを返す
    /// </summary>
    /// <param name="_layerNo">レイヤー番号</param>
    public List<DivingData> GetDivingDataFromLayerNo(int _layerNo)
    {
        List<DivingData> l_DiveDataList = new List<DivingData>();

        //3人分回す
        for (int i = 1; i < Enum.GetValues(typeof(DeepleNo)).Length; i++)
        {
            var _param = GetDeepleParamater((DeepleNo)i);
            // The diver's layer and level come from the master stage entry for m_CurrentStage.
            var _stageParam = MasterData.I.GetStageParamFromId(_param.m_CurrentStage);

            //指定したレイヤーのデプルならデータを取る
            if (_stageParam.Layer == _layerNo)
            {
                // Dead divers never appear in the list.
                if (_param.IsDead)
                {
                    continue;
                }

                // At level 1 a diver is listed only if it is lost, has m_ChallengeStageArrayNo set
                // to something other than −1, or has m_LookedMap set. Otherwise it is skipped.
                if (_stageParam.Level == 1)
                {
                    if (!_param.IsLost && _param.m_ChallengeStageArrayNo == -1 && !_param.m_LookedMap)
                    {
                        continue;
                    }
                }

                var l_DiveData = new DivingData();

                //行方不明かどうか格納
                l_DiveData.isLost = _param.IsLost;
                //現在のレベルを格納
                l_DiveData.m_CurrrentLevel = _stageParam.Level;
                //現在の配置場所No
                l_DiveData.m_ArrayNo = _param.m_PreStageArrayXNo;
                //指定したデプル
                l_DiveData.m_DeepleNo = (DeepleNo)i;
                //難易度
                l_DiveData.m_MyDifficulty = _param.m_MyDifficulty;

                //リストに追加
                l_DiveDataList.Add(l_DiveData);
            }
            else
            {
                continue;
            }
        }
        return l_DiveDataList;
    }


    /// <summary>
    /// 指定したレイヤーにあるステージの数を格納
    /// </summary>
    public int GetLevelNumInLayer(int _layer)
    {
        // Counts master stage entries whose Layer equals _layer, and returns 0 if there are none.
        int _NumCount = 0;
        //ステージ全探索
        for (int i = 0; i < MasterData.I.GetAllStageParam().param.Count; i++)
        {
            if (MasterData.I.GetAllStageParam().param[i].Layer == _layer)
            {
                _NumCount++;
            }
        }
        return _NumCount;
    }
    #endregion


    public bool RegionIsJapan()
    {
        // Reading RegionCode may trigger the lazy load from PlayerPrefs.
        if (RegionCode == REGION.JAPANESE)
        {
            return true;
        }

        return false;
    }

    static Comparison<SkillStruct> sc;

    public void AddSkillToSelectedDeeple(int _skillId)
    {
        // This relies on GetSelectedDeepleParam returning the stored object. With
        // m_SelectedDeepleNo at NONE, the change goes to a throwaway default.
        DeepleParamater _deepleparam = GetSelectedDeepleParam();

        bool _isFirst = true;
        for (int i = 0; i < _deepleparam.m_LearnedSkillList.Count; i++)
        {
            if (_deepleparam.m_LearnedSkillList[i].id == _skillId)
            {
                _isFirst = false;
                // The list entry is modified in place, so the stored level rises by one.
                _deepleparam.m_LearnedSkillList[i].level++;
                break;
            }
        }

        if (_isFirst)
        {
            // A newly learned skill starts at level 1, and the list is then re-sorted in ascending
            // id order.
            _deepleparam.m_LearnedSkillList.Add(new SkillStruct(_skillId, 1));
            _deepleparam.m_LearnedSkillList.Sort((SkillStruct a, SkillStruct b) =>
            {
                return (a.id - b.id);
            });
        }

        //セーブする
        LocalDataMgr.I.SaveDeepleData(m_SelectedDeepleNo, true, false);
    }

    public int GetSelectedDeepleSkillLevel(int _skillid)
    {
        // Returns 0 for a skill the selected diver has not learned.
        DeepleParamater _deepleparam = GetSelectedDeepleParam();

        for (int i = 0; i < _deepleparam.m_LearnedSkillList.Count; i++)
        {
            if (_deepleparam.m_LearnedSkillList[i].id == _skillid)
            {
                return _deepleparam.m_LearnedSkillList[i].level;
            }
        }

        return 0;

    }

    public void SetBackPackSizeAfterChangeParam()
    {
        //持っていない場合はバックパックを作る
        BackPack _backpackdata = I.GetBackPackData(I.m_SelectedDeepleNo);
        // If no backpack is stored, a new one is created and given the size below.
        // SetDeepleBackpack ignores it for NONE.
        if (_backpackdata == null)
        {
            _backpackdata = new BackPack();
        }
        // Capacity equals the shared default slot count plus the diver's AddBackPackSlot bonus,
        // recomputed from scratch on each call.
        _backpackdata.m_MaxSlot = CommonDefine.BACKPACK_SLOT_DEFAULT + I.GetSelectedDeepleParam().BaseParam.AddBackPackSlot;

        //セーブ
        I.SetDeepleBackpack(I.m_SelectedDeepleNo, _backpackdata);
        LocalDataMgr.I.SaveDeepleData(I.m_SelectedDeepleNo, false, true);
    }


    //ショップを更新許可
    public void AllowUpdateShop(bool _notRewardTv = false)
    {
        LocalDataMgr.I.m_GameData.m_WillUpdateShop = true;
        LocalDataMgr.I.m_GameData.m_WillUpdateRecommend = true;
        LocalDataMgr.I.m_GameData.m_WillUpdateSkillLesson = true;
        LocalDataMgr.I.m_GameData.m_WillUpdateCraftman = true;
        // Passing true leaves the reward-TV flag as it was while the other four flags are set. The
        // game data is saved immediately.
        if (_notRewardTv == false)
        {
            LocalDataMgr.I.m_GameData.m_WillUpdateRewardTv = true;
        }

        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
    }

    /// <summary>
    /// デプを増減する
    /// </summary>
    public void AddDep(int _add)
    {
        // The result is clamped to 0–99999. For example, 30 Dep plus −50 ends at 0, not −20.
        // Nothing is saved here.
        LocalDataMgr.I.m_GameData.Dep += _add;
        LocalDataMgr.I.m_GameData.Dep = Mathf.Clamp(LocalDataMgr.I.m_GameData.Dep, 0, 99999);
    }

    /// <summary>
    /// クリスタルを増減する
    /// </summary>
    public void AddCrystal(int _add)
    {
        // Clamped to 0..HAVE_CRYSTAL_MAX the same way, and not saved here.
        LocalDataMgr.I.m_GameData.m_HaveCrystal += _add;
        LocalDataMgr.I.m_GameData.m_HaveCrystal = Mathf.Clamp(LocalDataMgr.I.m_GameData.m_HaveCrystal, 0, CommonDefine.HAVE_CRYSTAL_MAX);
    }


    /// <summary>
    /// 消費アイテムのすべてのIDを格納したリストを取得する
    /// </summary>
    public List<uint> GetConsumeItemList(bool _delRandomEffect = false)
    {
        List<uint> l_List = new List<uint>();

        // Uses the same index-as-id lookup as GetAllPassiveSkillId.
        for (uint i = 0; i < MasterData.I.GetAllItemParam().param.Count; i++)
        {
            var _param = MasterData.I.GetItemParamFromId(i);
            if (_param == null)
            {
                continue;
            }

            //具体消費アイテムかどうかチェック
            if (_param.ItemType == (int)ITEM_TYPE.ConsumeDive)
            {
                //ランダム効果系を除去する場合
                if (_delRandomEffect)
                {
                    // With _delRandomEffect set, ConsumeDive items whose ResultType is
                    // RandomEffect are left out.
                    if (_param.ResultType == (int)RESULT_TYPE.RandomEffect)
                    {
                        continue;
                    }
                }
                l_List.Add(i);
            }
        }
        return l_List;
    }


    /// <summary>
    /// ランキングに追加する
    /// </summary>
    public int SetRankDeepleParam(DeepleParamater _param)
    {
        List<DeepleParamater> _newList = new List<DeepleParamater>();

        List<DeepleParamater> _currentParamList = LocalDataMgr.I.m_RankingData.m_RankerDeepleParam;

        //追加してるかどうか
        bool _IsAdd = false;

        //新スコアが入ったランキング順位
        int _newRankNum = 0;

        //ランキングを走査
        for (int i = 0; i < _currentParamList.Count; i++)
        {
            //もう追加して後がなかったら残りを流し込み
            if (_IsAdd)
            {
                // After insertion every later slot takes the previous old entry. For example, old
                // [100, 80, 50] plus 90 gives [100, 90, 80] with rank 2 returned.
                _newList.Add(_currentParamList[i - 1]);
            }

            else if (_param.m_DeepScore > _currentParamList[i].m_DeepScore)   //ランカーのスコアを走査
            {
                _newList.Add(_param);
                _newRankNum = i + 1;
                _IsAdd = true;
            }
            else  //スコアが、現在のランカーに負けてたら次に行く
            {
                _newList.Add(_currentParamList[i]);
            }
        }

        //ランキングに空きがあれば、押し出された最後のランカーも残す
        if (_IsAdd && _currentParamList.Count < CommonDefine.RANKING_DEEPLE_MAX)
        {
            // The old last entry, left out by the shift, is kept only while the old list is
            // shorter than RANKING_DEEPLE_MAX. In the example that makes [100, 90, 80, 50].
            _newList.Add(_currentParamList[_currentParamList.Count - 1]);
        }

        //新スコアを追加していない場合
        if (!_IsAdd)
        {
            if (_newList.Count >= CommonDefine.RANKING_DEEPLE_MAX)
            {
                //0は圏外判定（一応。ランキング表記からわざわざ外さない）
                _newRankNum = 0;
            }
            else
            {
                     // With room left, a score that beats no one is appended at the bottom. The
                     // returned rank stays 0 here too. An empty ranking ends here as well.
                     _newList.Add(_param);
            }
        }
        //新しいランキングにして更新
        LocalDataMgr.I.m_RankingData.m_RankerDeepleParam = _newList;
        LocalDataMgr.I.Save(LOCAL_DATA.RANKING_DATA);

        return _newRankNum;
    }

    /// <summary>
    /// 雇用するのに必要なコストを出す
    /// </summary>
    public int GetCostForHire(List<uint> _talentList)
    {
        int _val = 0;

        // Sums Point over the talent ids, and an empty list costs 0.
        for (int i = 0; i < _talentList.Count; i++)
        {
            var _paramater = MasterData.I.GetTalentParamFromId(_talentList[i]);

            _val += _paramater.Point;
        }
        return _val;
    }


    public bool SelectDeepleHaveItem(uint _itemId)
    {
        bool _val = false;

        // Searches BackPackManager's current backpack rather than any backpack chosen by DeepleNo.
        for (int i = 0; i < BackPackManager.I.m_CurrentBackPack.m_ItemList.Count; i++)
        {
            if (BackPackManager.I.m_CurrentBackPack.m_ItemList[i].ItemId == _itemId)
            {
                _val = true;
                break;
            }
        }
        return _val;
    }

    /// <summary>
    /// 死んだデプルの死因を格納『あの犬がデプルを殺した』みたいな
    /// </summary>
    public string GetDeathLog(int enemyNo, GENDER _gender)
    {
        string _Val = string.Empty;
        string _EnemyName = string.Empty;

        var _param = MasterData.I.GetEnemyParamFromId((uint)enemyNo);
        if (_param == null)
        {
            // An unknown enemy id yields an empty string.
            return _Val;
        }

        if (I.RegionCode == REGION.JAPANESE)
        {
            _Val = _param.DeathLogJp;
            _EnemyName = _param.NameJp;

            // Any gender other than Man gets the female pronoun.
            if (_gender == GENDER.Man)
            {
                _Val = _Val.Replace("xxGENxx", "彼");
            }
            else
            {
                _Val = _Val.Replace("xxGENxx", "彼女");
            }
        }
        else
        {
            _Val = _param.DeathLogEn;
            _EnemyName = _param.NameEn;

            if (_gender == GENDER.Man)
            {
                _Val = _Val.Replace("xxGENxx", "he");
            }
            else
            {
                _Val = _Val.Replace("xxGENxx", "she");
            }
        }
        // The pronoun placeholder is replaced before the enemy name, and each Replace covers every
        // occurrence.
        _Val = _Val.Replace("xxNAMExx", _EnemyName);
        return _Val;
    }

    /// <summary>
    /// デプルを強制的に行方不明にしてロストデータを作成する
    /// </summary>
    public void ForceLostDeeple(DeepleNo _deepleNo)
    {
        DeepleMemoryData _DeepleMemoryData = new DeepleMemoryData();

        // Selecting this diver is required first, because GetSelectedDeepleSkillLevel below reads the
        // selected diver's skill levels.
        I.m_SelectedDeepleNo = _deepleNo;

        // m_SelectedDeepleNo stays set to this diver after the method returns.
        DeepleParamater _param = I.GetDeepleParamater(_deepleNo);

        //ランダム雇用のコストを計算
        List<UInt32> _talentList = _param.m_TalentList;
        int _talentMemory = I.GetCostForHire(_talentList);

        //雇用コストが0なら、ランダムで最初にもらえるデータが作られているので、500デフォで代入しておく
        if (_talentMemory <= 0)
        {
            _talentMemory = 500;
        }

        // Integer division drops any remainder, so a cost below TalentCostToMemory gives 0.
        _talentMemory = _talentMemory / CommonDefine.TalentCostToMemory;


        //習得スキルのコストを計算
        List<int> _skillList = _param.m_SetSkillList;
        int _skillMemory = 0;
        for (int i = 0; i < _skillList.Count; i++)
        {
            var _skillParam = MasterData.I.GetSkillParamFromId(_skillList[i]);
            if (_skillParam == null)
            {
                continue;
            }

            // The contribution is BuyValue times the learned level. A set skill that is not in
            // m_LearnedSkillList has level 0 and adds nothing.
            int _plusValue = ((_skillParam.BuyValue) * I.GetSelectedDeepleSkillLevel(_skillList[i]));
            _skillMemory += _plusValue;
        }
        _skillMemory = _skillMemory / CommonDefine.SkillCostToMemory;


        //アイテムのコストを計算
        int _itemValue = 0;
        // The diver must have a backpack here, because GetBackPackData gives null for NONE.
        List<BackpackElement> _itemList = I.GetBackPackData(_deepleNo).m_ItemList;
        for (int i = 0; i < _itemList.Count; i++)
        {
            var _itemParam = MasterData.I.GetItemParamFromId(_itemList[i].ItemId);

            if (_itemParam == null)
            {
                continue;
            }
            _itemValue += _itemParam.BuyValue;
        }

        int _itemMemory = _itemValue / CommonDefine.ItemCostToMemory;



        //リストに格納
        _DeepleMemoryData.LooksList = _param.m_LooksArray;
        _DeepleMemoryData.StageId = _param.m_CurrentStage;
        _DeepleMemoryData.DeepleName = _param.m_Name;
        // The position is taken from the fixed force-lost offsets stored in LostAndDeathData.
        _DeepleMemoryData.PosY = LocalDataMgr.I.m_LostAndDeathData.m_ForceLostPosY;
        _DeepleMemoryData.PosX = LocalDataMgr.I.m_LostAndDeathData.m_ForceLostPosX;
        _DeepleMemoryData.MemoryTalent = _talentMemory;
        _DeepleMemoryData.MemorySkill = _skillMemory;
        _DeepleMemoryData.MemoryItem = _itemMemory;

        //格納
        LocalDataMgr.I.m_LostAndDeathData.m_LostData = _DeepleMemoryData;

        //Hpを0にしてから失踪する
        _param.m_NowHp = 0;
        // Setting IsLost makes LostDeepleNo report this diver unless a lower-numbered slot is
        // already lost.
        _param.IsLost = true;
        // Resetting to −1 means GetDivingDataFromLayerNo's level-1 filter no longer counts a
        // pending challenge for this diver.
        _param.m_ChallengeStageArrayNo = -1;
        // Clears the pending force-lost request so it is not applied a second time.
        LocalDataMgr.I.m_LostAndDeathData.m_ForceLostFromDeepleNo = DeepleNo.NONE;

        //セーブ
        LocalDataMgr.I.SaveDeepleData(_deepleNo, true, true);
        LocalDataMgr.I.Save(LOCAL_DATA.LOST_AND_DEATH_DATA);
    }

    /// <summary>
    /// 行方不明の日数が尽きた時に死亡判定に変換する
    /// </summary>
    public void ForceDeathFromLost()
    {
        // Looks up the lost diver through the slot-order check, so only the lowest-numbered lost
        // diver is converted.
        DeepleNo _lostNo = I.LostDeepleNo;

        //リストに行方不明になっている人が発見できなかったらリターン
        if (_lostNo == DeepleNo.NONE)
        {
            // The pending flag is cleared and saved even when nobody is lost, so the conversion is
            // not retried.
            LocalDataMgr.I.m_LostAndDeathData.m_ForceDeathFromLostData = false;
            LocalDataMgr.I.Save(LOCAL_DATA.LOST_AND_DEATH_DATA);
            return;
        }

        DeepleParamater param = I.GetLostDeepleParamater();

        // Copies the killer id, name and gender into LostAndDeathData for later use such as
        // GetDeathLog.
        LocalDataMgr.I.m_LostAndDeathData.m_EnemyNoKillWho = param.m_EnemyIdKillHim;

        LocalDataMgr.I.m_LostAndDeathData.m_DeathDeepleName = param.m_Name;
        LocalDataMgr.I.m_LostAndDeathData.m_DeathDeepleGender = param.m_Gender;

        param.IsLost = false;
        param.IsDead = true;

        //上限以上なら一番最初のデータを消す
        if(LocalDataMgr.I.m_LostAndDeathData.m_DeathData.Count >= CommonDefine.DEATH_DATA_MAX)
        {
            // When the history is full, the oldest entry at index 0 is removed first, keeping at
            // most DEATH_DATA_MAX records.
            LocalDataMgr.I.m_LostAndDeathData.m_DeathData.RemoveAt(0);
        }

        //リストに死亡データを追加する
        LocalDataMgr.I.m_LostAndDeathData.m_DeathData.Add(LocalDataMgr.I.m_LostAndDeathData.m_LostData);

        //いろいろ消す
        BackPack _backpackdata = I.GetBackPackData(_lostNo);
        // The dead diver's backpack is emptied, so its items are not carried over.
        _backpackdata.m_ItemList.Clear();

        LocalDataMgr.I.m_LostAndDeathData.m_ForceDeathFromLostData = false;

        //セーブ
        LocalDataMgr.I.SaveDeepleData(_lostNo, true, true);
        LocalDataMgr.I.Save(LOCAL_DATA.LOST_AND_DEATH_DATA);
    }

    //シミュレータ用のデプのストック
    public int StockDep
    {
        get
        {
            // Read-only view of the simulator stock, changed only by AddStockDep and
            // ResetStockDep.
            return m_SimulatorDepStock;
        }
    }
    public void AddStockDep(int _value)
    {
        m_SimulatorDepStock += _value;
        // Clamped to 0–300. For example, 250 plus 80 ends at 300.
        m_SimulatorDepStock = Mathf.Clamp(m_SimulatorDepStock, 0, 300);
    }
    public void ResetStockDep()
    {
        m_SimulatorDepStock = 0;
    }
}

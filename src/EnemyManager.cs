/*
 * Spawns enemies during a dive in two ways. SetSpawnEnemyList, called per stage, loads the prefabs
 * for the stage's enemy ids, sets the timed spawn period and, outside boss battles, plans a
 * depth-sorted list of enemies that Update spawns one per frame as the player nears each depth.
 * SpawnCycle(true) starts a coroutine that spawns a random enemy on a jittered timer in both
 * normal and boss play, and ForceSpawnEnemy places one at a given point. Every spawn goes through
 * InstanceEnemy, which records its transform so Update can drop destroyed enemies and delete those
 * out of range.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エネミー構造体
/// </summary>
[Serializable]
public class EnemySpawnData
{
    /// <summary>
    /// Planned depth; Update spends entries in descending order of this value.
    /// </summary>
    public float m_PosY; // 生成位置(高さ)
    /// <summary>
    /// 0 means no enemy, and InstanceEnemy skips it.
    /// </summary>
    public uint m_EnemyId;
    /// <summary>
    /// Drop item id chosen by SetHaveItem; 0 means none.
    /// </summary>
    public uint m_HaveItemId;

    /// <summary>
    /// エネミーのデータ
    /// </summary>
    public EnemySpawnData(float _posY, uint _enemyId, uint _haveItemId)
    {
        m_PosY = _posY;
        m_EnemyId = _enemyId;
        m_HaveItemId = _haveItemId;
    }
}

/// <summary>
/// Pairs an enemy id with its prefab, loaded once per stage by SetSpawnEnemyList.
/// </summary>
public struct EnemyObj
{
    public uint m_EnemyId;
    public GameObject m_EnemyObj;

    public EnemyObj(uint _id, GameObject _Obj)
    {
        m_EnemyId = _id;
        m_EnemyObj = _Obj;
    }
}

/// <summary>
/// エネミーのトランスフォームを記録しておく型
/// </summary>
public class EnemyTransfData
{
    /// <summary>
    /// Compares as null in Unity once the enemy object is destroyed, which Update uses to drop the
    /// record.
    /// </summary>
    public Transform m_Transf; // トランスフォーム
    public EnemyNo m_EnemyNo; // 特定の敵いない時にチェックする用
}

public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// エネミーの状態
    /// </summary>
    public enum STATE
    {
        /// <summary>スポーンする前</summary>
        SPAWN,

        /// <summary>スポーンしない</summary>
        NOT_SPAWN
    }

    #region publicクラス変数

    /// <summary>エネミーマネージャー本体</summary>
    public static EnemyManager I { get; private set; }

    #endregion

    #region private変数

    // エネミーの生成場所リスト
    [SerializeField] [Header("エネミーの生成場所リスト")]
    public Transform[] m_SpawnPoses = new Transform[Enum.GetValues(typeof(SPAWN_POS)).Length];

    // エネミーの生成親Objリスト
    [SerializeField] [Header("エネミーの生成親Objリスト")]
    private GameObject[] m_SpawnParentObjs = new GameObject[Enum.GetValues(typeof(SPAWN_PARENT)).Length];

    /// <summary>
    /// Cursor into m_SpawnEnemyList: the next planned entry to spawn.
    /// </summary>
    private int m_SpawnEnemyCount;
    private List<EnemySpawnData> m_SpawnEnemyList = new List<EnemySpawnData>();

    float m_TimeRealSpawnCycle = 15.0f; // 発生周期の時間m_TimeRealSpawnCycle秒ごとに発生
    /// <summary>
    /// Wait before the next timed spawn: the base period plus jitter, clamped in SpawnCycle.
    /// </summary>
    [SerializeField] float m_RandomTimeSpawnEnemy = 15.0f;

    /// <summary>
    /// Holds only ids whose prefab loaded; InstanceEnemy looks prefabs up by id here.
    /// </summary>
    private List<EnemyObj> m_EnemyObjPool = new List<EnemyObj>(); // エネミーObjのデータプール
    private List<EnemyTransfData> m_SpawnedEnemyTransforms = new List<EnemyTransfData>();

    float m_ReduceTimePer1Second = 0.0208f; // 1秒ごとに減る時間(最短20秒周期になるように)

    /// <summary>
    /// For example, a 15 second period yields a wait between 14 and 16 seconds before clamping.
    /// </summary>
    float m_TimeRndSpawn = 1.0f; // ランダム範囲

    // 敵が画面内に入るまでの余裕
    int m_SpawnDistanceFromPlayer = 30;

    // 実行中のスポーンコルーチン
    private Coroutine m_SpawnCoroutine;

    #endregion

    /// <summary>
    /// 敵のスポーンの流れの開始
    /// </summary>
    /// <param name="_startCycle">false:終了</param>
    public void SpawnCycle(bool _startCycle)
    {
        // エディタ用
        if (GameArchive.I.m_IsDivingSimulator)
        {
            // The simulator flag disables spawning here and in Update.
            return;
        }

        // スポーン情報の書き換え
        if (_startCycle)
        {
            // The handle is kept so StopSpawnEnemy can stop this coroutine.
            m_SpawnCoroutine = StartCoroutine(SpawnCycle());
        }
        else
        {
            StopSpawnEnemy();
        }
    }

    /// <summary>
    /// 湧き率倍率の変更
    /// </summary>
    public void AddSpawnRate(float _rate)
    {
        // 倍率分は引く
        m_TimeRealSpawnCycle *= _rate;
    }

    #region private関数

    // シングルトン
    private void Awake()
    {
        if (I) { Destroy(this); return; }
        I = this;
    }

    private void Update()
    {
        // エディタ用
        if (GameArchive.I.m_IsDivingSimulator)
        {
            return;
        }

        // ダイブ中以外は何もしない
        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING))
        {
            return;
        }

        // 通常ダイブ
        if (!DiveManager.I.IsBossBattle)
        {
            // In normal dives the base period shrinks continuously; at world speed 1, sixty frames
            // take about 1.25 off it.
            m_TimeRealSpawnCycle -= m_ReduceTimePer1Second * SelnobexTime.GetWorldSpeed();

            if (m_SpawnEnemyList.Count <= 0)
            {
                // With no planned list this also skips the cleanup below; in boss battles the
                // whole block is skipped and cleanup still runs.
                return;
            }

            if (m_SpawnEnemyCount < m_SpawnEnemyList.Count)
            {
                // Example: at depth -100 the threshold is -130, so an entry at -120 spawns now and
                // one at -140 waits; at most one entry spawns per frame.
                float spawnPoint = DiveManager.I.GetNowDeepInStage()
                                   - m_SpawnDistanceFromPlayer;

                if (spawnPoint < m_SpawnEnemyList[m_SpawnEnemyCount].m_PosY)
                {
                    InstanceEnemy(m_SpawnEnemyList[m_SpawnEnemyCount]);
                    m_SpawnEnemyCount++;
                }
            }
        }

        // 敵の削除判定(マジックナンバーを使わないのはカンスト防止)
        if (m_SpawnedEnemyTransforms.Count > 0)
        {
            // Walked backwards so RemoveAt does not shift entries still to be visited.
            for (int i = m_SpawnedEnemyTransforms.Count - 1; i > -1; i--) // からの場合には取得失敗
            {
                // 敵が削除された場合はリストから削除する
                // スポーンさせてはいるけど死亡回避で削除=>スポーン数を増やしすぎないために必要
                if (!m_SpawnedEnemyTransforms[i].m_Transf)
                {
                    // Records of enemies destroyed elsewhere are dropped so the list does not keep
                    // growing.
                    m_SpawnedEnemyTransforms.RemoveAt(i);
                }
                else
                {
                    // 範囲外の敵を削除
                    if (DiveManager.I.HaveToDeleteEnemy(m_SpawnedEnemyTransforms[i].m_Transf.position))
                    {
                        // Out-of-range enemies are deleted through their own DeleteEnemy and
                        // unrecorded at once.
                        m_SpawnedEnemyTransforms[i].m_Transf.GetComponent<EnemyCommonParam>().DeleteEnemy();
                        m_SpawnedEnemyTransforms.RemoveAt(i);
                    }
                }
            }
        }
    }

    public List<EnemyTransfData> GetEnemyTransfList()
    {
        // Returns the live list, so callers see later changes and any change they make is seen
        // here.
        return m_SpawnedEnemyTransforms;
    }

    /// <summary>
    /// 敵出現リストの設定
    /// </summary>
    public void SetSpawnEnemyList()
    {
        // リストの初期化
        m_SpawnEnemyCount = 0;
        // エネミー生成率の設定
        if (DiveManager.I.IsBossBattle)
        {
            // エンドレスダイブのとき
            if (DiveManager.I.DivingPlayerParam.m_IsEndlessDive)
            {
                // ボス戦中の生成時の時間を設定する
                m_TimeRealSpawnCycle =
                    EndlessDefine.GetTimeEnemySpawnInEndlessBoss(DiveManager.I.DivingPlayerParam.m_CurrentEndlessStage);
                // The first timed wait equals the base period; SpawnCycle adds jitter only after
                // that first wait.
                m_RandomTimeSpawnEnemy = m_TimeRealSpawnCycle;
            }
            else
            {
                // ボス戦中の生成時間を設定
                m_TimeRealSpawnCycle =
                    DiveDefine.TimeEnemySpawnInBossBattle(DiveManager.I.GetDeepLayer()) /
                    DiveManager.I.m_DifficultyEnemySpawnRate;
                m_RandomTimeSpawnEnemy = m_TimeRealSpawnCycle;
            }
        }
        else
        {
            // 難度補正分倍する
            m_TimeRealSpawnCycle = DiveManager.I.TimeSpawnEnemy / DiveManager.I.m_DifficultyEnemySpawnRate;
            m_RandomTimeSpawnEnemy = m_TimeRealSpawnCycle;
        }

        m_SpawnEnemyList = new List<EnemySpawnData>();
        // Replacing the record list means enemies from earlier calls are no longer checked for
        // range deletion.
        m_SpawnedEnemyTransforms = new List<EnemyTransfData>();

        // 危険なダイブの場合敵の数を増やす
        float DANGER_DIVE_ENEMY_RATIO = 1.0f;
        if (GameArchive.I.m_CurrentDiveType == DIVE_TYPE.DANGER
            || GameArchive.I.m_CurrentDiveType == DIVE_TYPE.NIGHTMARE)
        {
            // A ratio above 1 shrinks the spacing below and so plans more enemies.
            DANGER_DIVE_ENEMY_RATIO = DiveDefine.DANGER_DIVE_ENEMY_RATE;
        }

        uint[] enemyIds = DiveManager.I.EnemyList;

        m_EnemyObjPool.Clear();
        // 生成するエネミーの抽選
        for (int i = 0; i < enemyIds.Length; i++)
        {
            string path = ResourcePath.GetEnemyPath(enemyIds[i]);
            GameObject enemyPrefab = LoadResource.LoadAt<GameObject>(path);

            // Ids without a prefab are left out; if such an id is drawn later, InstanceEnemy logs
            // an error and spawns nothing.
            if (enemyPrefab)
            {
                m_EnemyObjPool.Add(new EnemyObj(enemyIds[i], enemyPrefab));
            }
        }

        if (DiveManager.I.IsBossBattle)
        {
            // Boss battles rely only on the timed coroutine, so no depth plan is built.
            return;
        }

        /*
         * 敵の抽選開始
         */
        float averaging =
            DiveDefine.GetMaterPerBlock() /
            DiveManager.I.GetEnemyPerBlock() / DANGER_DIVE_ENEMY_RATIO / DiveManager.I.m_DifficultyEnemySpawnRate;

        // すこしスタート地点からズレていたから調整
        int spawnNum = (int)(-DiveManager.I.GetGoalDeepInStage() / averaging);
        // Example: with 10 meters per block, 2 enemies per block and both rates 1, spacing is 5; a
        // goal depth of -500 gives 100 entries, each at i times -5 shifted by up to 5 either way.
        float LOTTERY_RND = DiveDefine.GetMaterPerBlock() / 2;

        // Jitter can move an entry past its neighbour, which is why the list is sorted by depth,
        // highest first, after this loop.
        for (int i = 0; i < spawnNum; i++)
        {
            float posY = i * -averaging + UnityEngine.Random.Range(-LOTTERY_RND, LOTTERY_RND);

            // Entries 0 and 1 keep id 0, so they use up cursor steps but spawn nothing.
            uint enemyId = 0;
            // 最初は何も出ないように(最初から壁で詰まることを防ぐため)
            if (i == 0 || i == 1)
            {
            }
            else
            {
                // 生成するエネミー
                enemyId = enemyIds[UnityEngine.Random.Range(0, enemyIds.Length)];
                // ヤモリだったら確定でもう一回振らせることで出現率を下げる
                if (enemyId == (int)EnemyNo.Crawler_00)
                {
                    // The reroll can draw the crawler again, so with 4 ids that include it once,
                    // its odds drop from 1 in 4 to 1 in 16.
                    enemyId = enemyIds[UnityEngine.Random.Range(0, enemyIds.Length)];
                }
            }

            uint itemId = SetHaveItem(enemyId);
            m_SpawnEnemyList.Add(new EnemySpawnData(posY, enemyId, itemId));
        }
        
        // 大きい順に使われるので並べ替えておく
        m_SpawnEnemyList.Sort((EnemySpawnData a, EnemySpawnData b)
            => (int)(b.m_PosY * 10000) - (int)(a.m_PosY * 10000));
    }

    /// <summary>
    /// エネミーのインスタンッス
    /// </summary>
    /// <param name="_data"></param>
    private void InstanceEnemy(EnemySpawnData _data, bool _forcePos = false, Vector3 _pos = default)
    {
        if (_data.m_EnemyId == 0) // 敵用意されていない
        {
            return;
        }

        GameObject enemyPrefab = null;
        // 敵の代入
        for (int i = 0; i < m_EnemyObjPool.Count; i++)
        {
            if (_data.m_EnemyId == m_EnemyObjPool[i].m_EnemyId)
            {
                enemyPrefab = m_EnemyObjPool[i].m_EnemyObj;
                break;
            }
        }

        if (enemyPrefab == null)
        {
            Debug.LogError("ObjPoolにEnemyObjがありません");
            return;
        }

        // 生成
        GameObject enemy = Instantiate(enemyPrefab);

        // エネミーのパラメーターを探索する
        EnemyCommonParam enemyParam = enemy.GetComponent<EnemyCommonParam>();
        // 敵の種類
        if (!enemyParam)
        {
            Debug.LogError("EnemyCommonParamがありません" + _data.m_EnemyId);
            return;
        }

        enemyParam.m_EnumyNo = (EnemyNo)_data.m_EnemyId;
        enemyParam.m_haveItemId = _data.m_HaveItemId; // Itemをもってるかどうか

        // 生成座標の決定
        SPAWN_POS_KIND spawnPosKind = enemyParam.GetSpawnPos();

        // ROPE enemies go under the rope parent, all others under the world parent.
        GameObject spawnParent = GetSpawnParent(spawnPosKind);

        // 生成方式はここで切り替える
        enemy.transform.SetParent(spawnParent.transform, false);

        SetRandomPos(enemyParam, _forcePos, _pos);

        // キモだからエネミーが近づきすぎないように調整する
        CheckNearEnemy(enemyParam.m_EnumyNo, enemy.transform);

        // スポーンされた敵の位置と種類を記録する
        EnemyTransfData spawnedData = new EnemyTransfData();
        spawnedData.m_Transf = enemy.transform;
        spawnedData.m_EnemyNo = enemyParam.m_EnumyNo;

        // Recorded only after CheckNearEnemy, so the spacing check never compares the new enemy
        // with itself.
        m_SpawnedEnemyTransforms.Add(spawnedData);
    }

    /// <summary>
    /// 敵のスポーン流れ
    /// </summary>
    /// <returns></returns>
    private IEnumerator SpawnCycle()
    {
        // Runs until StopSpawnEnemy; the first pass waits the period set by SetSpawnEnemyList
        // before any spawn.
        while (true)
        {
            // 死んでコルーチンばっくんする時はすぐ呼ばずに抜ける
            // 次の生成までにランダムに少しプラスする(種類被らないように)
            yield return new WaitForSeconds(m_RandomTimeSpawnEnemy);

            // The next wait is the current base period plus up to one second either way, then
            // clamped to the normal or boss range.
            m_RandomTimeSpawnEnemy = m_TimeRealSpawnCycle + UnityEngine.Random.Range(-m_TimeRndSpawn, m_TimeRndSpawn);
            // 最低時間より下回らないようにする
            if (!DiveManager.I.IsBossBattle)
            {
                m_RandomTimeSpawnEnemy = Mathf.Clamp(m_RandomTimeSpawnEnemy, DiveDefine.TimeSpawnEnemyMinLong,
                    DiveDefine.TimeSpawnEnemyMaxLong);
            }
            else
            {
                m_RandomTimeSpawnEnemy = Mathf.Clamp(m_RandomTimeSpawnEnemy, DiveDefine.TimeSpawnEnemyMinBoss,
                    DiveDefine.TimeSpawnEnemyMaxBoss);
            }


            // Draws from the full stage list, not the loaded pool, with the same crawler reroll as
            // the planned list.
            uint _instanceEnemyId = DiveManager.I.EnemyList[UnityEngine.Random.Range(0, DiveManager.I.EnemyList.Length)];

            // 敵(ヤモリ)の場合はもう一回抽選する
            if (_instanceEnemyId == (int)EnemyNo.Crawler_00)
            {
                _instanceEnemyId = DiveManager.I.EnemyList[UnityEngine.Random.Range(0, DiveManager.I.EnemyList.Length)];
            }

            uint _haveItem = SetHaveItem(_instanceEnemyId);
            // 位置は仮置き
            float _posY = 0.0f;
            // The 0 depth is not used for placement: InstanceEnemy picks the place from the
            // enemy's spawn kind.
            EnemySpawnData _data = new EnemySpawnData(_posY, _instanceEnemyId, _haveItem);

            // エネミー生成
            InstanceEnemy(_data);
        }
    }

    /// <summary>
    /// 特定のIDの敵を強制発生する
    /// </summary>
    /// <param name="_no"></param>
    public void ForceSpawnEnemy(EnemyNo _no, Vector3 _pos, bool _canHaveItem)
    {
        uint id = (uint)_no;

        Entity_EnemyParam.Param enemyData =
            MasterData.I.GetEnemyParamFromId(id);

        // Unknown ids spawn nothing.
        if (enemyData == null)
        {
            return;
        }

        // ヤモリだったらそのまま
        if (id == (int)EnemyNo.Crawler_00)
        {
            // The crawler is never force-spawned.
            return;
        }

        uint _haveItem;

        if (_canHaveItem)
        {
            _haveItem = SetHaveItem(id);
        }
        else
        {
            _haveItem = 0;
        }

        // 位置は仮置き
        float _posY = 0.0f;
        EnemySpawnData _data = new EnemySpawnData(_posY, id, _haveItem);

        // エネミー生成
        InstanceEnemy(_data, true, _pos);
    }

    /// <summary>
    /// スポーンの親設定を取得する
    /// </summary>
    /// <param name="_spawnPosKind"></param>
    /// <returns></returns>
    private GameObject GetSpawnParent(SPAWN_POS_KIND _spawnPosKind)
    {
        switch (_spawnPosKind)
        {
            case SPAWN_POS_KIND.ROPE: return m_SpawnParentObjs[(int)SPAWN_PARENT.IN_ROPE];
        }

        // デフォルトのワールドにくっつける
        return m_SpawnParentObjs[(int)SPAWN_PARENT.WORLD];
    }

    /// <summary>
    /// 座標とサイドをランダム設定する
    /// </summary>
    /// <param name="_param"></param>
    private void SetRandomPos(EnemyCommonParam _param, bool _forcePos = false, Vector3 _pos = default)
    {
        SPAWN_POS_KIND spawnPosKind = _param.GetSpawnPos();
        Vector2 spawnPos = new Vector2();
        // デフォルトは向き指定なし
        SIDE side = SIDE.NONE;

        if (_forcePos)
        {
            // The forced point's z is dropped on conversion to Vector2.
            spawnPos = _pos;
        }
        else
        {
            switch (spawnPosKind)
            {
                // こんままにしておきたい座標入力がわからないから
                case SPAWN_POS_KIND.FREE:
                default:
                    // Free and unknown kinds take y from the FREE point and a uniform x within
                    // plus or minus EnemySpawnVectMaxX.
                    spawnPos.y = m_SpawnPoses[(int)SPAWN_POS.FREE].position.y;

                    float MaxRndpos = EnemyDefine.EnemySpawnVectMaxX;
                    spawnPos.x = UnityEngine.Random.Range(-MaxRndpos, MaxRndpos);
                    break;
                case SPAWN_POS_KIND.WALL:
                    // Random.Range(0, 2) yields 0 or 1, an even choice of wall.
                    int lr = UnityEngine.Random.Range(0, 2);
                    if (lr == 0)
                    {
                        spawnPos = m_SpawnPoses[(int)SPAWN_POS.WALL_RIGHT].position;
                        side = SIDE.RIGHT;
                    }
                    else
                    {
                        spawnPos = m_SpawnPoses[(int)SPAWN_POS.WALL_LEFT].position;
                        side = SIDE.LEFT;
                    }

                    break;
                case SPAWN_POS_KIND.ROPE:
                    // Rope enemies all start at the rope point, and only their facing side is
                    // random.
                    spawnPos = m_SpawnPoses[(int)SPAWN_POS.ROPE].position;

                    int rndSide = UnityEngine.Random.Range(0, 2);
                    if (rndSide == 0)
                    {
                        side = SIDE.RIGHT;
                    }
                    else
                    {
                        side = SIDE.LEFT;
                    }

                    break;
            }
        }
        
        // Side stays NONE for free and forced placements.
        _param.SetPosAndSide(spawnPos, side);

        // ナイトメアの場合大きさが変わる
        if (GameArchive.I.m_CurrentDiveType == DIVE_TYPE.NIGHTMARE)
        {
            // Scale grows by a random factor from 1 up to the nightmare maximum, multiplying the
            // current scale.
            float rate = UnityEngine.Random.Range(1.0f, EnemyDefine.NIGHTMARE_ENEMY_SIZE_RATE_MAX);
            Vector3 scl = _param.transform.localScale;
            scl *= rate;
            _param.transform.localScale = scl;
        }
    }

    /// <summary>
    /// 敵の生成停止
    /// </summary>
    public void StopSpawnEnemy()
    {
        // With no running coroutine this does nothing.
        if (m_SpawnCoroutine != null)
        {
            StopCoroutine(m_SpawnCoroutine);
            m_SpawnCoroutine = null;
        }
    }

    /// <summary>
    /// 近すぎるエネミーを確認する関数
    /// </summary>
    /// <param name="_ene"></param>
    public void CheckNearEnemy(EnemyNo _eneNo, Transform _eneTransf)
    {
        // 対象敵じゃないから終了
        float chackRange = 0;
        // Only these four kinds are spaced; others return at once. posOffset is minus the range, so
        // a new enemy within range below one of its kind is pushed a full range below it. For
        // example, a Laser at -50 and a new one at -53 moves the new one to -57.
        float posOffset = 0;
        switch (_eneNo)
        {
            default: return;
            case EnemyNo.Kuncho:
                chackRange = 10;
                posOffset = -10;
                break;
            case EnemyNo.Laser:
                chackRange = 7;
                posOffset = -7;
                break;
            case EnemyNo.Crawler_00:
                chackRange = 4;
                posOffset = -4;
                break;
            case EnemyNo.Crawler_01:
                chackRange = 6;
                posOffset = -6;
                break;
        }

        // 生成済みの自分を探索してもし近くの同じEnemyが居たらいい感じに生成をずらす
        for (int i = 0; i < m_SpawnedEnemyTransforms.Count; i++)
        {
            if (m_SpawnedEnemyTransforms[i].m_EnemyNo != _eneNo)
            {
                continue;
            }

            // The new enemy's position is updated inside the loop, so later records are compared
            // with the moved value and the push can chain: Lasers at -50 then -57 move a new one
            // at -53 to -57 and then to -64.
            float enemyPosY = m_SpawnedEnemyTransforms[i].m_Transf.position.y;
            // 敵専用の距離チェック(自分は判定したくないのでイコールを使用しない)
            if (enemyPosY >= _eneTransf.position.y)
            {
                if (enemyPosY <= _eneTransf.position.y + chackRange)
                {
                    Vector3 newPos = _eneTransf.position;
                    newPos.y = enemyPosY + posOffset;
                    _eneTransf.position = newPos;
                }
            }
        }
    }

    /// <summary>
    /// Rolls one drop for an enemy from cumulative thresholds on a 0 to 100 roll, with every
    /// rarity's rate scaled by the drop rate bonus.
    /// </summary>
    private uint SetHaveItem(uint _enemyId)
    {
        // 0に初期化する(NULLをなくす)
        int dropItemId = 0;
        Entity_EnemyParam.Param enemyData =
            MasterData.I.GetEnemyParamFromId(_enemyId);

        // ドロップテーブルの実装()
        float random = UnityEngine.Random.Range(0.0f, 100.0f);

        float[] RATE = new float[3];
        float dropRate = DiveManager.I.m_NowParam.AddDropItemRate;

        RATE[0] = CommonDefine.GetDropRate(DROP_ITEM_RARITY.SRARE) * dropRate;
        RATE[1] = CommonDefine.GetDropRate(DROP_ITEM_RARITY.RARE) * dropRate + RATE[0];
        // Example: rates 1, 4 and 15 at bonus 1 give thresholds 1, 5 and 20, so a roll of 3.2
        // drops the rare item and 20 or more drops nothing; bonus 2 doubles them to 2, 10 and 40.
        RATE[2] = CommonDefine.GetDropRate(DROP_ITEM_RARITY.COMMON) * dropRate + RATE[1];

        if (random < RATE[0])
        {
            dropItemId = enemyData.SRareItem;
        }
        else if (random < RATE[1])
        {
            dropItemId = enemyData.RareItem;
        }
        else if (random < RATE[2])
        {
            dropItemId = enemyData.CommonItem;
        }
        else
        {
            dropItemId = 0;
        }

        return (uint)dropItemId;
    }

    #endregion
}

/*
 * Builds and streams the dive stage. SetDiveStage reads the stage parameters for the current mode,
 * sets the block count and pre-rolls a block prefab for each slot, and places items and wonder
 * points. It also sets the coin chance, the background textures, the colors and the stage effect,
 * then starts LoopCheckStageBlock. That coroutine checks the player's depth once a second and asks
 * GenerateBlock for the slot two ahead; GenerateBlock instantiates, tints and may give a coin to
 * the block, keeping at most five live blocks. Both share m_AlreadySetBlockNum so a slot is built
 * once, and after SetBossGoal every later GenerateBlock call returns without building.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageManager : MonoBehaviour
{
    public static StageManager I { get; private set; }
    /// <summary>
    /// The first instance is kept in I. A later instance removes only this component through
    /// Destroy(this) and leaves its GameObject in place.
    /// </summary>
    private void Awake()
    {
        //すでに、別のインスタンスが存在していたら、自身を抹消する
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }
    [SerializeField, Header("Block生成の親Obj")]
    private Transform m_BlockParentTransf;
    // ステージに配置するアイテム
    [SerializeField, Header("ステージ生成アイテムの親Obj")]
    private Transform m_StageItemParent;
    [SerializeField]
    private MeshRenderer m_BgMesh;
    [SerializeField]
    private MeshRenderer m_BgPatMesh;
    [SerializeField, Header("色変えするTexture")]
    private Renderer[] m_ChangeColorTextures;
    [SerializeField]
    private List<GameObject> m_SpawnBlockList = new List<GameObject>();
    [SerializeField]
    private GameObject m_StageEffectParent;
    /// <summary>
    /// Non-goal blocks currently spawned, oldest first. SetDiveStage creates this list, so it must
    /// run before any block is generated.
    /// </summary>
    private List<GameObject> m_ActiveBlocks;
    public Color m_CurrentStageColor = Color.white;
    /// <summary>
    /// Number of block slots in the stage. The slot whose number equals this count is built as the
    /// goal block.
    /// </summary>
    private int m_BlockNum;
    private const int m_BlockMax = 5;
    /// <summary>
    /// Highest slot number generated so far. The coroutine only builds slots above it.
    /// </summary>
    private int m_AlreadySetBlockNum;
    /// <summary>
    /// One pre-rolled prefab index per slot, length m_BlockNum, each pointing into
    /// m_SpawnBlockList.
    /// </summary>
    private int[] m_StageBlocks;
    private bool[] m_IsStageBlockActive;
    [SerializeField]
    private Material[] m_BackGroundPatternMaterial;
    private int m_RndMaxNum;
    /// <summary>
    /// Percent chance that a block gets a coin. The roll in GenerateBlock is below 100, so any
    /// value of 100 or more always gives a coin.
    /// </summary>
    private float m_HaveCoinRate = 100.0f;
    /// <summary>
    /// Set by SetBossGoal. Once it is true, GenerateBlock returns at once.
    /// </summary>
    private bool m_BossWasBeated = false;

    public void SetDiveStage()
    {
       
        //アクティブになるブロックの情報を入れるリスト
        m_ActiveBlocks = new List<GameObject>();
        Entity_StageParam.Param _stageParam;
        // MAIN mode reads the stage master data. Any other mode converts the endless stage number
        // into layer data.
        if (DiveManager.I.GetDiveMode() == DIVE_MODE.MAIN)
        {
            //球のステージのパラメータを取得
            _stageParam = MasterData.I.GetStageParamFromId(GameArchive.I.GetSelectedDeepleParam().m_CurrentStage);
        }
        else
        {
            _stageParam = EndlessDefine.ConvertEndlessLevelForLayerData(GameArchive.I.GetSelectedDeepleParam().m_CurrentEndlessStage);
        }
        //ステージで存在するブロック総数
        m_BlockNum = -(int)(DiveManager.I.GetGoalDeepInStage() / DiveDefine.GetMaterPerBlock());
        //ステージ内に配置されるブロックを番号で配列で取得
        m_StageBlocks = SetStageBlockArry(m_BlockNum, _stageParam.Layer);
        // アイテム配置
        if (!GameArchive.I.m_IsDivingSimulator)
        {
            SetStageItem();
            // The wonder count is derived from m_BlockNum, so this call has to come after the
            // block count above is set.
            SetWonderInStage();
        }
        if (GameArchive.I.m_IsDivingSimulator)
        {
            // The simulator uses 200, so every block gets a coin.
            m_HaveCoinRate = 200f;
        }
        else
        {
            int _baseLayerNo = DiveManager.I.GetDeepLayer();
            var _stageMode = DiveManager.I.DivingPlayerParam.m_MyDifficulty;
            if (DiveManager.I.GetDiveMode() == DIVE_MODE.ENDLESS)
            {
                int _stageNoInEndless = EndlessDefine.LayerInEndless(DiveManager.I.DivingPlayerParam.m_CurrentEndlessStage);
                // In endless mode the layer used for the coin table is the endless stage's layer,
                // clamped to 1 through 10.
                _baseLayerNo = Mathf.Clamp(_stageNoInEndless, 1, 10);
            }
            // The table rate is then divided by 3 in boss battles; for example, 30 becomes 10.
            m_HaveCoinRate = CommonDefine.BlockHaveCoinRate(_baseLayerNo, _stageMode);
            if (DiveManager.I.IsBossBattle)
            {
                //ボス戦ならコイン確率を下げる
                m_HaveCoinRate /= 3f;
            }
        }
        //背景柄
        GROUND_COLOR _groundcolor = (GROUND_COLOR)_stageParam.GroundColor;
        // GroundColor doubles as an index into m_GroundColors. This color tints each block in
        // GenerateBlock and the emission of m_ChangeColorTextures below.
        m_CurrentStageColor = GameArchive.I.m_GroundColors[(int)_groundcolor].m_Color;
        //背景に掛けるカラー調整
        DeepleLight.I.SetDarkColor();
        //　地面ブロックに掛けるマテリアルをセット
        if (_stageParam.GroundColor == 1)
        {
            // Ground color 1 gets the second background material; every other value gets the
            // first.
            m_BgMesh.material = m_BackGroundPatternMaterial[1];
        }
        else
        {
            m_BgMesh.material = m_BackGroundPatternMaterial[0];
        }
        //背景パターンをロードしてセット
        string _patPath = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Texture_Bg_Pat) + _stageParam.BgPattern;
        Texture _pat = LoadResource.LoadAt<Texture>(_patPath);
        if (_pat)
        {
            // If the texture is missing, the error branch only logs and leaves the material's
            // current texture in place.
            m_BgMesh.material.mainTexture = _pat;
        }
        else
        {
            Debug.LogError("ステージ背景のテクスチャがありません");
        }
        //背景模様
        string _bgPath = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Texture_Bg_Color) + _stageParam.BgTex;
        Texture _bgTex = LoadResource.LoadAt<Texture>(_bgPath);
        if (_bgTex)
        {
            m_BgPatMesh.material.mainTexture = _bgTex;
        }
        else
        {
            Debug.LogError("背景パターンのテクスチャがありません");
        }
        for (int i = 0; i < m_ChangeColorTextures.Length; i++)
        {
            //ステージの色を変更するTextureをカラーを変更
            m_ChangeColorTextures[i].material.SetColor("_EmisColor", m_CurrentStageColor);
        }
        // ステージのエフェクトを生成
        GameObject _StageEffectPrefab = DiveDefine.GetStageEffectFromLayerNo(_stageParam.Layer);
        // Instantiated under m_StageEffectParent with worldPositionStays false, so the prefab
        // keeps its local placement.
        GameObject _instanceStageEffectParent = GameObject.Instantiate(_StageEffectPrefab, m_StageEffectParent.transform, false);
        // 生成したエフェクトのシュミレーション空間が指定されてたら設定を行う
        var _partiCompo = _instanceStageEffectParent.GetComponent<ParticleSystem>();
        if (_partiCompo)
        {
            var _main = _partiCompo.main;
            // Only effects authored with the Custom space are attached to the slow-follow object,
            // so their particles simulate relative to it.
            if (_main.simulationSpace == ParticleSystemSimulationSpace.Custom)
            {
                //設定
                _main.customSimulationSpace = DiveManager.I.DiveUi.m_SlowFollowPlayerObj.transform;
            }
        }
        if (DiveManager.I.IsBossBattle)
        {
            int _allBlocknum = DiveDefine.GetAllBlockInResource();
            int _maxBlockNo ;
            if (DiveManager.I.GetDiveMode() == DIVE_MODE.ENDLESS)
            {
                _maxBlockNo = _allBlocknum;
            }
            else
            {
                _maxBlockNo = DiveDefine.GetStageBlockNoMax(DiveManager.I.GetDeepLayer());
            }
            StartCoroutine(LoopCheckStageBlock());
        }
        else
        {
            StartCoroutine(LoopCheckStageBlock());
        }
    }
    /// <summary>
    /// ステージに配置するブロックの配列を生成
    /// </summary>
    /// <param name="_BlockNum"></param>
    private int[] SetStageBlockArry(int _BlockNum, int _layerNo)
    {
        // Rebuilt on each call. Index i holds block prefab i, and a prefab that fails to load is
        // later skipped by GenerateBlock.
        m_SpawnBlockList.Clear();
        int[] _blockNums = new int[_BlockNum];
        int _allBlockNum = DiveDefine.GetAllBlockInResource();
        int _blockMax;
        // Endless mode and the simulator may use every block in resources; main stages go only up
        // to the layer's limit.
        if (DiveManager.I.GetDiveMode() == DIVE_MODE.ENDLESS || GameArchive.I.m_IsDivingSimulator)
        {
            _blockMax = _allBlockNum;
        }
        else
        {
            _blockMax = DiveDefine.GetStageBlockNoMax(_layerNo);
        }        
        // The inclusive bound loads _blockMax + 1 prefabs, indexed 0 to _blockMax.
        for (int i = 0; i <= _blockMax; ++i)
        {
            //使用するブロックを決めてリストに追加
            string _path = ResourcePath.GetStageBlockPath(i);
            GameObject _spawnBlock = LoadResource.LoadAt<GameObject>(_path);
            m_SpawnBlockList.Add(_spawnBlock);
        }
        for (int i = 0; i < _BlockNum; ++i)
        {
            //ステージのブロック番号の初期化
            int _rndBlock = Random.Range(1, _blockMax + 1);
            _blockNums[i] = _rndBlock;
        }
        return _blockNums;
    }
    /// <summary>
    /// ステージ内に配置するアイテムの当選者をセットする
    /// </summary>
    public void SetStageItem()
    {
        //取得出来るアイテムのリスト
        List<uint> _itemList = new List<uint>();
        //取得出来るアイテムのリストを生成
        for (uint i = 0; i < MasterData.I.GetAllItemParam().param.Count; i++)
        {
            // Only items whose GetInStage is non-zero can be placed. Ids are taken as 0 to one
            // less than the param count.
            if (MasterData.I.GetItemParamFromId(i).GetInStage == 0)
            {
                continue;
            }
            _itemList.Add(i);
        }
        int _itemNum;
        if (DiveManager.I.GetDiveMode() == DIVE_MODE.MAIN)
        {
            _itemNum = MasterData.I.GetStageParamFromId(DiveManager.I.DivingPlayerParam.m_CurrentStage).ItemNum;
        }
        else
        {
            _itemNum = EndlessDefine.ITEM_NUM_ENDLESS_DIVE(DiveManager.I.DivingPlayerParam.m_CurrentEndlessStage);
        }
        //アイテム総数にプラスマイナス1個でランダム
        int _rndItem = Random.Range(-1, 2);
        _itemNum += _rndItem;
        float _goalDeep = DiveManager.I.GetGoalDeepInStage();
        float _top = -50f;
        for (int i = 0; i < _itemNum; ++i)
        {
            // Float range between the goal depth and -50, so items sit anywhere from 50 below the
            // top down to the goal.
            float _spawnY = Random.Range(_goalDeep, _top);
            float _spawnX = 0f;
            // Picks LEFT or RIGHT, with +1 making RIGHT reachable. Any other value would leave X
            // at 0.
            SIDE _side = (SIDE)Random.Range((int)SIDE.LEFT, (int)SIDE.RIGHT + 1);
            switch (_side)
            {
                case SIDE.LEFT:
                    _spawnX = EnemyDefine.EnemySpawnVectMaxX * (-1f);
                    break;
                case SIDE.RIGHT:
                    _spawnX = EnemyDefine.EnemySpawnVectMaxX;
                    break;
                default:
                    break;
            }
            uint _rndItemId = _itemList[Random.Range(0, _itemList.Count)];
            // A failed load, a failed instantiate or a missing StageItemPoint logs and returns, so
            // the rest of this call's items are not placed.
            GameObject _stageItemPoint = LoadResource.LoadAt<GameObject>(ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Prefab_StageItemPoint));
            if (!_stageItemPoint)
            {
                Debug.LogError("アイテム生成時にエラー！");
                return;
            }
            var _insSItemPoint = Instantiate(_stageItemPoint, new Vector2(_spawnX, _spawnY), Quaternion.identity, m_StageItemParent);
            if (!_insSItemPoint)
            {
                Debug.LogError("アイテム生成時にエラー！");
                return;
            }
            // Left-side points are mirrored horizontally by negating the X scale.
            if (_side == SIDE.LEFT)
            {
                var _insScale = _insSItemPoint.transform.localScale;
                _insScale.x *= (-1f);
                _insSItemPoint.transform.localScale = _insScale;
            }
            var _pointCompo = _insSItemPoint.GetComponent<StageItemPoint>();
            if (!_pointCompo)
            {
                Debug.LogError("アイテム生成時にエラー！");
                return;
            }
            // Each id is drawn independently, so the same item can appear more than once.
            _pointCompo.SetItemId(_rndItemId);
        }
    }
    /// <summary>
    /// ステージ内にワンダーポイントをセットする
    /// </summary>
    public void SetWonderInStage()
    {
        // Integer division gives one wonder point per 12 slots. For example, 30 slots give 2
        // points and fewer than 12 slots give none.
        int _wonderNum = m_BlockNum / 12;
        float _goalDeep = DiveManager.I.GetGoalDeepInStage();
        float _top = -50f;
        for (int _itemLoop = 0; _itemLoop < _wonderNum; _itemLoop++)
        {
            float _spawnY = Random.Range(_goalDeep, _top);
            float _spawnX = 0f;
            SIDE _side = (SIDE)Random.Range((int)SIDE.LEFT, (int)SIDE.RIGHT + 1);
            switch (_side)
            {
                case SIDE.LEFT:
                    _spawnX = EnemyDefine.EnemySpawnVectMaxX * (-1f);
                    break;
                case SIDE.RIGHT:
                    _spawnX = EnemyDefine.EnemySpawnVectMaxX;
                    break;
                default:
                    break;
            }
            GameObject _stageItemPoint = LoadResource.LoadAt<GameObject>(ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Prefab_StageWonderPoint));
            if (!_stageItemPoint)
            {
                Debug.LogError("アイテム生成時にエラー！");
                return;
            }
            var _insSItemPoint = Instantiate(_stageItemPoint, new Vector2(_spawnX, _spawnY), Quaternion.identity, m_StageItemParent);
            // Uses the same side choice and mirroring rule as the stage items.
            if (_side == SIDE.LEFT)
            {
                var _insScale = _insSItemPoint.transform.localScale;
                _insScale.x *= (-1f);
                _insSItemPoint.transform.localScale = _insScale;
            }
        }
    }

    /// <summary>
    /// ボス戦の最後に掘って倒すゴールを設置する
    /// </summary>
    /// <param name="_posY"></param>
    public void SetBossGoal(float _posY)
    {
        // Slot 1 only fills the parameter. The boss goal path places the block at _posY and also
        // sets m_AlreadySetBlockNum to 1.
        GenerateBlock(1, true, _posY);
        // Set after the call so that the goal itself is still built. From then on every
        // GenerateBlock call returns immediately, which stops the block stream.
        m_BossWasBeated = true;
    }

    /// <summary>
    /// ブロック生成
    /// </summary>
    /// <param name="_blockNum"></param>
    /// <param name="_isGoalBlock"></param>
    /// <param name="_BossGoalPosY"></param>
    private void GenerateBlock(int _blockNum, bool _isGoalBlock = false, float _BossGoalPosY = 0f)
    {
        if (m_BossWasBeated)
        {
            return;
        }
        // Slot n sits n blocks down at z 1. For example, slot 6 with 10 meters per block is at y
        // -60.
        Vector3 _blockPos = new Vector3(0, _blockNum * DiveDefine.GetMaterPerBlock() * (-1), 1);
        //ゴールブロックで入って来た場合は
        if (_isGoalBlock)
        {
            //ゴールブロックは生成しない
            if (GameArchive.I.m_IsDivingSimulator)
            {
                // The simulator never gets a goal block.
                return;
            }
        }

        string _blockPath;
        // 生成するブロックをランダムではなく、ステージで事前決めしたブロック番号を元に決める
        GameObject _spawnBlock;
        //ボス戦の仲間を倒した後のゴール
        if (_isGoalBlock && DiveManager.I.IsBossBattle)
        {
            // The branches are checked in order: boss goal first, then random picks for a boss
            // battle or the simulator, then the pre-rolled slot, and last the regular goal prefab.
            _blockPath = ResourcePath.GetStageBlockGoalPath();
            _spawnBlock = LoadResource.LoadAt<GameObject>(_blockPath);
            _blockPos = new Vector3(0, _BossGoalPosY, 1);
        }
        //ボス戦なら、Gorlブロック以外は登場回数やリストのブロックからランダムで選ぶ
        else if(DiveManager.I.IsBossBattle || GameArchive.I.m_IsDivingSimulator)
        {
            // Picks index 1 to Count-1, skipping prefab 0 in the same way as the pre-roll.
            int _blockNo = Random.Range(1, m_SpawnBlockList.Count);
            _spawnBlock = m_SpawnBlockList[_blockNo];
        }
        else if (!_isGoalBlock)
        {
            // Only reached for slots below m_BlockNum, which keeps the index inside m_StageBlocks.
            _spawnBlock = m_SpawnBlockList[m_StageBlocks[_blockNum]];
        }
        else
        {
            _blockPath = ResourcePath.GetStageBlockGoalPath();
            _spawnBlock = LoadResource.LoadAt<GameObject>(_blockPath);
        }
        if (!_spawnBlock)
        {
            // A missing prefab builds nothing and leaves m_AlreadySetBlockNum unchanged, so the
            // coroutine asks for this slot again on its next check.
            return;
        }
        GameObject _insBlock = GameObject.Instantiate(_spawnBlock, _blockPos, Quaternion.identity, m_BlockParentTransf);
        //ゴールブロック
        if (_isGoalBlock)
        {
            //反転させてランダムに見える様にする
            if (Random.Range(0, 2) == 1)
            {
                // Random.Range(0, 2) returns 0 or 1, so about half of goal blocks are mirrored.
                var _insScale = _insBlock.transform.localScale;
                _insScale.x *= (-1f);
                _insBlock.transform.localScale = _insScale;
            }
        }
        //ブロックが持つ色変えコンポーネント
        GroundColorChanger _blockColorChange = _insBlock.GetComponent<GroundColorChanger>();
        if (_blockColorChange)
        {
            _blockColorChange.SetColor(m_CurrentStageColor);
        }
        //確率でコインを持たせる
        float _rnd = Random.Range(0.0f, 100f);
        // A coin also needs a GroundColorChanger. A block without one gets neither the tint nor a
        // coin.
        if (_rnd < m_HaveCoinRate && _blockColorChange)
        {
            _blockColorChange.HaveCoin();
        }
        //最後に生成したブロックの番号を書いておく
        m_AlreadySetBlockNum = _blockNum;
        // Goal blocks stay out of m_ActiveBlocks, so the trim below never destroys them.
        if (!_isGoalBlock)
        {
            //リストに追加
            m_ActiveBlocks.Add(_insBlock);
        }
        //既にブロックが５つを超えて配置されてたら一番前のブロックを削除する
        while (m_ActiveBlocks.Count > m_BlockMax)
        {
            // Removes from the front until at most m_BlockMax (5) live blocks remain, oldest
            // first.
            Destroy(m_ActiveBlocks[0]);
            m_ActiveBlocks.RemoveAt(0);
        }
    }
    /// <summary>
    /// プレイヤーから近いブロック2つを非アクティブにする
    /// </summary>
    public void SetNoActiveNearBlockTwo()
    {
        // A two-place running minimum seeded with 99999. Entry 0 holds the nearest block and entry
        // 1 the second nearest.
        float[] _distance = new float[2] { 99999, 99999 };
        int[] _blockIndex = new int[2];
        Vector2 _playerPos = DiveManager.I.GetPlayerTransF().position;
        for (int i = 0; i < m_ActiveBlocks.Count; i++)
        {
            float _dis = Vector2.Distance(_playerPos, m_ActiveBlocks[i].transform.position);
            
            if (_dis <= _distance[0])
            {
                // A new nearest block pushes the old nearest down into second place.
                _distance[1] = _distance[0];
                _blockIndex[1] = _blockIndex[0];
                _distance[0] = _dis;
                _blockIndex[0] = i;
            }
            else if (_dis <= _distance[1])
            {
                _distance[1] = _dis;
                _blockIndex[1] = i;
            }
        }
        // With fewer than two blocks, an unfilled index keeps its default of 0 and points at the
        // first block.
        for (int i = 0; i < _blockIndex.Length; i++)
        {
            //破棄済みでなければ無効化する
            if (m_ActiveBlocks[_blockIndex[i]])
            {
                m_ActiveBlocks[_blockIndex[i]].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Checks once a second for the life of the stage. It ends only in normal mode, after the slot
    /// past the goal has been reached.
    /// </summary>
    IEnumerator LoopCheckStageBlock()
    {
        while (true)
        {
            
            //チェックをしてブロックを生成しに行く間隔
            yield return new WaitForSeconds(1);

            //プレイヤーから進んでいる深度
            float _playerDeep = DiveManager.I.GetNowDeepInStage();
            ///現在の座標にあるブロックの番号を取得
            int _nowBlock = -(int)(_playerDeep / DiveDefine.GetMaterPerBlock());
            //次に生成する番号
            int _nextBlock = _nowBlock + 2;

            //ボス戦 or シミュレータの際は無限
            if (DiveManager.I.IsBossBattle || GameArchive.I.m_IsDivingSimulator)
            {
                // Builds two slots ahead of the player's current slot. For example, depth -45 at
                // 10 meters per block is slot 4, so slot 6 is built; boss and simulator modes have
                // no end slot.
                if (_nextBlock > m_AlreadySetBlockNum)
                {
                    GenerateBlock(_nextBlock);
                }
                // After one frame, control falls through to the checks below. A successful build
                // has already set m_AlreadySetBlockNum to _nextBlock, so the else branch builds
                // nothing more.
                yield return null;
            }

            //次に生成するブロックが最後のブロックを超えていたら、コルーチンを終了 (ボス戦・シミュレータは続ける)
            if (_nextBlock > m_BlockNum)
            {
                if (!DiveManager.I.IsBossBattle && !GameArchive.I.m_IsDivingSimulator)
                {
                    // In normal mode, by the time the next slot is past m_BlockNum the goal has
                    // been requested, so the coroutine stops.
                    yield break;
                }
                yield return null;
            }
            else
            {
                bool _goalBlock = false;
                // The slot equal to m_BlockNum is the goal; for example, with 30 slots, slot 30
                // becomes the goal block.
                if (_nextBlock >= m_BlockNum)
                {
                    _goalBlock = true;
                }
                //既にブロックを生成しているかの管理
                if (_nextBlock > m_AlreadySetBlockNum)
                {
                    GenerateBlock(_nextBlock, _goalBlock);
                }
            }
        }
    }
}

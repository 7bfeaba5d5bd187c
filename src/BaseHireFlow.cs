/*
 * Runs the base camp hire panel as a state machine whose states are the nested classes, with the
 * HireState values listed in the same order the states are added to stateList in Start.
 * StateHireInit unfolds the panel, then OpenButtons tweens in the buttons of the current
 * HireSystem and switches to Wait. While in Wait, the gacha or recommend button handler checks and
 * deducts Dep, saves, and builds and stores a new deeple through HireDeeple; the flow then moves
 * to Result. Result plays a chained reveal and sets m_IsEndResult at its end, and a tap on the
 * black filter then moves to Close, which changes scene. GetRandomDeepleParam rolls talents,
 * rarity, name, looks, skills and levels, using m_Gender, which GetRandamName writes just before
 * it is read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 連れてくる.cs
/// </summary>
public class BaseHireFlow : StateObjectBase<BaseHireFlow, BaseHireFlow.HireState>
{
    #region 静的メンバ
    /// <summary>
    /// Singleton reference assigned in Awake. The first instance to wake keeps it, and any later
    /// instance destroys its own component.
    /// </summary>
    public static BaseHireFlow I { get; private set; }
    #endregion

    /// <summary>
    /// 採用状態
    /// </summary>
    public enum HireState
    {
        /// <summary>
        /// Idle state. Start enters it, and PushedChangeHireSystem enters it while the mode
        /// switches, so the handlers that require Wait do nothing.
        /// </summary>
        None,
        Init,
        Wait,
        Result,

        Close
    }

    /// <summary>
    /// 採用システム
    /// </summary>
    public enum HireSystem
    {
        /// <summary>
        /// Used as an index into m_ChangeHireModeButtonSprite, so Gacha selects sprite 0 and
        /// Recommend selects sprite 1.
        /// </summary>
        Gacha,
        Recommend
    }

    /// <summary>
    /// Has no behaviour of its own; it only parks the flow so that Wait checks fail.
    /// </summary>
    public class StateHireNone : State<BaseHireFlow>
    {
        public StateHireNone(BaseHireFlow owner) : base(owner)
        {
        }

        public override void Enter()
        {
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }

    public class StateHireInit : State<BaseHireFlow>
    {
        public StateHireInit(BaseHireFlow owner) : base(owner)
        {
        }

        /// <summary>
        /// Collapses the panel to zero height and hides the result overlay and every hire button,
        /// then unfolds the panel. OpenButtons runs only in the tween's OnComplete, so Wait is
        /// reached only after both the panel and button tweens finish. SetUpdate(true) runs the
        /// tween on unscaled time, so it still plays when Time.timeScale is 0.
        /// </summary>
        public override void Enter()
        {
            // 初期化
            // パネル大きさを0
            Owner.m_PanelRect.localScale = new Vector3(1, 0, 1);
            // パネル表示
            Owner.m_PanelRect.gameObject.SetActive(true);

            // 画面全体の黒い奴
            Owner.m_ResultBlackFilter.enabled = false;
            // Alpha starts at 0 so that the DOFade to 0.8 in the Result state fades in from
            // transparent.
            Owner.m_ResultBlackFilter.color = new Vector4(0, 0, 0, 0);

            // リザルト演出: デープルの大きさを0に
            Owner.m_DeepleTrans.localScale = Vector3.zero;
            // Zero scale keeps the deeple and its info hidden until the Result state scales them
            // up.
            Owner.m_DeepleInfoTrans.localScale = Vector3.zero;

            // 採用パネルのボタンも消しておく
            for (var i = 0; i < Owner.m_HireButtons.Length; ++i)
            {
                // The buttons are held at zero scale here, and OpenButtons scales them to one.
                Owner.m_HireButtons[i].transform.localScale = Vector3.zero;
            }

            for (var i = 0; i < Owner.m_RecommendHireButtonImages.Length; ++i)
            {
                Owner.m_RecommendHireButtonImages[i].transform.localScale = Vector3.zero;
            }

            // 移動・大きさをゼロからUIと同じスケールにする
            Owner.m_PanelRect
                .DOScaleY(1, UITweener.m_OpenTime)
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    // ボタン表示
                    Owner.OpenButtons();
                });
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }

    /// <summary>
    /// Does nothing itself; it is the state that PushedCloseButton and PushedChangeHireSystem check
    /// before they act, and the state in which hire buttons are usable.
    /// </summary>
    public class StateHireWait : State<BaseHireFlow>
    {
        public StateHireWait(BaseHireFlow owner) : base(owner)
        {
            
        }

        public override void Enter()
        {
            
        }

        public override void Execute()
        {

        }

        public override void Exit()
        {

        }

    }

    public class StateHireResult : State<BaseHireFlow>
    {
        public StateHireResult(BaseHireFlow owner) : base(owner)
        {
            
        }

        /// <summary>
        /// The reveal is a chain of completions. The filter fades to 0.8 alpha over 0.5 s, then the
        /// deeple scales to 3 with an elastic ease over 1 s. Next the rarity and info objects snap
        /// large and shrink to 1 over 1.8 s, while the rarity object spins and fades in. Only after
        /// that do the effect and the rarity sound play and m_IsEndResult become true, about 3.3 s
        /// after Enter.
        /// </summary>
        public override void Enter()
        {
            // まずパネルを閉じる演出
            Owner.m_PanelRect.DOScaleY(0, UITweener.m_CloseTime).SetEase(Ease.Linear).SetUpdate(true);
            // Disables the cancel image so the panel cannot be closed during the reveal.
            Owner.m_CanselButton.enabled = false;

            // リザルト演出の黒フィルターの演出入れる
            // 一瞬表示して徐々に黒くしつつ、
            Owner.m_IsEndResult = false;

            Owner.m_ResultBlackFilter.enabled = true;
            // The Vector2 converts to a Vector3 with z = 0, which hides the rarity object until it
            // is snapped to 10 below.
            Owner.m_RarityTransf.localScale = Vector2.zero;
            Owner.m_RarityTransf.localRotation = Quaternion.Euler(0, 0, 0);

            Owner.m_ResultBlackFilter.DOFade(0.8f, 0.5f).SetUpdate(true).OnComplete(() =>
           {
               SoundMgr.I.PlaySe(SeType.ActBalloon);
               // 次にデープルを大きくして
               Owner.m_DeepleTrans.DOScale(3f, 1f).SetEase(Ease.OutElastic).SetUpdate(true).OnComplete(() =>
               {
                   // 雇用演出の銅鑼スコップ
                   SoundMgr.I.PlaySe(SeType.Hire);

                   // 星とデータを出す
                   Owner.m_RarityTransf.localScale = new Vector3(10, 10, 10);
                   // Stretched ten times on x and z while y stays 1, so the DOScale to 1 below
                   // collapses it horizontally into place.
                   Owner.m_DeepleInfoTrans.localScale = new Vector3(10.0f, 1.0f, 10.0f);

                   // Starts invisible so the DOFade to 1 over the same 1.8 s fades it in as it
                   // shrinks.
                   Owner.m_RarityCanvasG.alpha = 0f;

                   // グルグルかけちゃおう
                   Owner.m_RarityCanvasG.DOFade(1.0f, 1.8f).SetEase(Ease.InQuint).SetUpdate(true);
                   // Rotates 1080 degrees on y. FastBeyond360 keeps all three full turns instead
                   // of treating the target as 0.
                   Owner.m_RarityTransf.DOLocalRotate(new Vector3(0, 360.0f * 3.0f, 0), 1.8f, RotateMode.FastBeyond360).SetUpdate(true);
                   Owner.m_RarityTransf.DOScale(1.0f, 1.8f).SetEase(Ease.InCubic).SetUpdate(true); ;

                   // The four 1.8 s tweens start together, and only this one carries the
                   // completion that ends the reveal.
                   Owner.m_DeepleInfoTrans.DOScale(1.0f, 1.8f).SetEase(Ease.InCubic).SetUpdate(true).OnComplete(() =>
                   {
                       // 演出系始めるぜ
                       Owner.m_HireEffect.Play();
                       // m_CurrentRaritySe was chosen by HireDeeple before this state was entered.
                       SoundMgr.I.PlaySe(Owner.m_CurrentRaritySe);

                       // 終わったら押下受け付ける
                       Owner.m_IsEndResult = true;
                   });

               });
           });
        }

        public override void Execute()
        {

        }

        public override void Exit()
        {
            // Leaving Result stops the particle effect and shrinks the deeple and its info back to
            // zero over 0.2 s.
            Owner.m_HireEffect.Stop();

            Owner.m_DeepleTrans.DOScale(Vector3.zero, 0.2f).SetUpdate(true);
            Owner.m_DeepleInfoTrans.DOScale(Vector3.zero, 0.2f).SetUpdate(true);
        }
    }

    /// <summary>
    /// Final state; its Enter asks SceneSelecter to load the base camp scene, and nothing in this
    /// class leaves it.
    /// </summary>
    public class StateHireClose : State<BaseHireFlow>
    {
        public StateHireClose(BaseHireFlow owner) : base(owner)
        {
        }

        public override void Enter()
        {
            // BaseCampに戻ろう

            SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1.0f, false);
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }

    // private メンバ
    // パネルのトランスフォーム
    [SerializeField] RectTransform m_PanelRect;
    // 関連付け用
    public HireSystem m_HireSystem;

    // ボタンのリスト
    [SerializeField] RectTransform[] m_HireButtons;

    // 勝手に押すと勝手に採用するボタンの場所(お試し)
    [SerializeField] RectTransform[] m_RecommendHireButtonImages;

    // おすすめボタン
    [SerializeField] RecommendDeepleButton[] m_RecommendButtons;

    // 採用システム変更ボタン
    [SerializeField] Image m_ChangeHireModeButtonImage;
    /// <summary>
    /// Label text swapped between the gacha and recommend wording by Start and
    /// PushedChangeHireSystem.
    /// </summary>
    [SerializeField] Text m_ChangeHireModeButtonText;
    // おすすめ・ガチャのスプライト差し替え
    [SerializeField] Sprite[] m_ChangeHireModeButtonSprite;

    // コストテキスト
    [SerializeField] Text[] m_CostText;

    // おすすめ採用コストの場所
    [SerializeField] Text[] m_RecommendCostTexts;

    // キャンセルボタン
    public Image m_CanselButton;

    // 能力
    [SerializeField] Text[] m_TalensTexts = new Text[5];

    // 性別
    [SerializeField] Image[] m_DeepleLooksSprites = new Image[System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length];
    /// <summary>
    /// Written by GetRandamName and read by GetRandomDeepleParam right after, for the gender field
    /// and the head filter in GetRandomLooks, so that call order must hold.
    /// </summary>
    private GENDER m_Gender;

    // 名前
    [SerializeField] Text m_NameText;

    // リュック表示場所
    [SerializeField] Image m_BackPackImage;

    // 雇用演出用
    public Transform m_DeepleTrans;
    /// <summary>
    /// The deeple info shown in the reveal; it is set to zero scale in Init and in Result's Exit.
    /// </summary>
    public Transform m_DeepleInfoTrans;
    /// <summary>
    /// Full-screen overlay for the result. PushedResultBlackFilter is its tap handler once
    /// m_IsEndResult is set.
    /// </summary>
    public Image m_ResultBlackFilter;
    public ParticleSystem m_HireEffect;
    // レアリティ
    public Transform m_RarityTransf;
    /// <summary>
    /// Drives the rarity fade; its alpha is reset to 0 each reveal.
    /// </summary>
    public CanvasGroup m_RarityCanvasG;

    // レアリティごとのデフォルメ君オブジェ
    [Header("0は保険1~4")]
    public GameObject[] m_RarityObjs;

    /// <summary>
    /// Indexed by rarity in the same way as m_RarityObjs, so both arrays must cover every rarity
    /// value.
    /// </summary>
    [Header("0は保険1~4")]
    public SeType[] m_RaritySeType;

    /// <summary>
    /// Sound for the current hire's rarity, set in HireDeeple and played at the end of the Result
    /// reveal.
    /// </summary>
    SeType m_CurrentRaritySe;

    // 採用に必要なもの
    private int[] m_ReommendCosts = new int[2];

    // おすすめの情報ウィンドウのテクスト色持ちたい
    [SerializeField]
    private Color[] m_TalentTextColor;

    // 名前リスト
    private Entity_NameParam m_NameList;
    /// <summary>
    /// Per-part counts copied in Start; GetRandomLooks uses them as the exclusive upper bounds of
    /// each random index.
    /// </summary>
    private int[] m_LooksListNum;

    /// <summary>
    /// True only after the Result reveal has finished. It gates PushedResultBlackFilter and is
    /// cleared on the first tap, so repeated taps do not re-enter Close.
    /// </summary>
    public bool m_IsEndResult;

    void Awake()
    {
        // singletonの登録のためにstaticへの参照
        // Instance(selfに破棄命令)が既にある
        if (null != I)
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
            return;
        }
        //instance登録
        I = this;
    }

    // Use this for initialization
    void Start()
    {
        // Walks every HIRE_TYPE value as an int. Recommnend is skipped, so m_CostText needs an
        // entry at each other index.
        for (int i = 0; i < System.Enum.GetValues(typeof(HIRE_TYPE)).Length; ++i)
        {
            // HIRE_TYPE.Recommnend gets no cost text; every other value writes into m_CostText at the
            // same index.
            if (i == (int)HIRE_TYPE.Recommnend)
            {
                continue;
            }
            m_CostText[i].text = DeepleDefine.GetHireCost((HIRE_TYPE)i).ToString();
        }
        // 名前リスト
        m_NameList = LoadResource.LoadAt<Entity_NameParam>("MasterData/NameParam");

        // The array size is the number of DEEPLE_LOOKS_ELEMENT values, and the four lines below
        // fill indices 0 to 3, so that enum needs at least four values.
        m_LooksListNum = new int[System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length];
        m_LooksListNum[0] = DeepleDefine.DEEPLE_PARTS_NUM[0];
        m_LooksListNum[1] = DeepleDefine.DEEPLE_PARTS_NUM[1];
        m_LooksListNum[2] = DeepleDefine.DEEPLE_PARTS_NUM[2];
        m_LooksListNum[3] = DeepleDefine.DEEPLE_PARTS_NUM[3];

        // 登録・初期化
        stateList.Add(new StateHireNone(this));
        // Added in HireState order: None, Init, Wait, Result, Close.
        stateList.Add(new StateHireInit(this));
        stateList.Add(new StateHireWait(this));
        stateList.Add(new StateHireResult(this));
        stateList.Add(new StateHireClose(this));

        string text = string.Empty;
        // The mode label follows the region: Japanese text for Japanese and English text
        // otherwise.
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            text = "Deepleを募る";
        }
        else
        {
            text = "DEEPLE LOT";
        }

        m_ChangeHireModeButtonText.text = text;


        // Created only after all states are registered. Start leaves the flow in None, and nothing
        // in this class switches to Init.
        stateMachine = new StateMachine<BaseHireFlow>();
        ChangeState(HireState.None);
    }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public void PushedCloseButton()
    {
        // Closing works only in Wait, so presses during the opening animation or the reveal are
        // ignored. Control passes to BaseMainFlow's Wait state.
        if (IsCurrentState(HireState.Wait))
        {
            SoundMgr.I.PlaySe(SeType.ClosePanel);
            m_CanselButton.enabled = false;
            BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
        }
    }

    /// <summary>
    /// リザルト画面を閉じる
    /// </summary>
    public void PushedResultBlackFilter()
    {
        // Accepts the tap only after the reveal; clearing the flag first makes a second tap a
        // no-op.
        if (m_IsEndResult)
        {
            // 終了フラグ
            m_IsEndResult = false;
            SoundMgr.I.PlaySe(SeType.Button_Cancel);
            ChangeState(HireState.Close);
        }
    }

    /// <summary>
    /// ガチャシステムの採用
    /// </summary>
    public void RcvHireButton(int _hireNo)
    {
        // The button passes the HIRE_TYPE as its integer value.
        HIRE_TYPE targetHireType = (HIRE_TYPE)_hireNo;

        // デポコストを取得し、足りていない場合は何もせず処理を終わる
        int hireCost = DeepleDefine.GetHireCost(targetHireType);
        // The check is strict less-than, so a balance equal to the cost is enough, for example Dep
        // 300 with cost 300.
        if (LocalDataMgr.I.m_GameData.Dep < hireCost)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }
        SoundMgr.I.PlaySe(SeType.Button_Buy);
        // デポの消費とゲームデータのセーブ
        GameArchive.I.AddDep(-hireCost);
        // Dep is deducted and saved before the deeple is generated and its data is saved in
        // HireDeeple.
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);


        // Picks the slot, generates the parameters and fills the result UI before the reveal
        // starts.
        HireDeeple(targetHireType);

        ChangeState(HireState.Result);
    }

    /// <summary>
    /// おすすめシステムの採用
    /// </summary>
    public void RcvRecommendHireButton(int _RecommendNo)
    {
        // _RecommendNo must be 0 or 1, since m_ReommendCosts has two entries. The costs come from
        // SetRecommendDeeple, which must have run first.
        int recommendCost = m_ReommendCosts[_RecommendNo];

        // デポコストを取得し、足りていない場合は何もせず処理を終わる
        if (LocalDataMgr.I.m_GameData.Dep < recommendCost)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }
        SoundMgr.I.PlaySe(SeType.Button_Buy);

        // デポの消費、おすすめのアップデート判定を含むゲームデータのセーブ
        GameArchive.I.AddDep(-recommendCost);
        // Makes the next SetRecommendDeeple call reroll every recommended deeple, because one has
        // now been taken.
        LocalDataMgr.I.m_GameData.m_WillUpdateRecommend = true;
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);


        // Passing the index makes HireDeeple use the stored recommended parameters instead of
        // rolling new ones.
        HireDeeple(HIRE_TYPE.Recommnend, _RecommendNo);

        ChangeState(HireState.Result);
    }

    /// <summary>
    /// 実際のデープルを雇用する処理
    /// </summary>
    private void HireDeeple(HIRE_TYPE _HireType, int _recommendNo = 0)
    {
        // Replaced below by either the recommended or the rolled parameters.
        DeepleParamater newDeeple = new DeepleParamater();

        // The first dead slot in the order 01, 02, 03 is reused. For example, with 01 alive and 02
        // and 03 dead, 02 is chosen. With no dead slot the method returns before touching the UI
        // or the save data.
        var targetDeepleId = DeepleNo.NONE;

        // 各デープルの死亡を確認して、パラメータを生成しファイルを作る
        if (LocalDataMgr.I.m_Deeple01.IsDead)
        {
            targetDeepleId = DeepleNo.DEEPLE_01;
        }
        else if (LocalDataMgr.I.m_Deeple02.IsDead)
        {
            targetDeepleId = DeepleNo.DEEPLE_02;
        }
        else if (LocalDataMgr.I.m_Deeple03.IsDead)
        {
            targetDeepleId = DeepleNo.DEEPLE_03;
        }
        else
        {
            // どれにも当てはまらないなら空きがないので雇用を試みない
            return;
        }
        // Records which slot was filled.
        GameArchive.I.m_SelectedDeepleNo = targetDeepleId;

        if (_HireType == HIRE_TYPE.Recommnend)
        {
            // Uses the entry at _recommendNo from the base camp recommend list.
            newDeeple = LocalDataMgr.I.m_BaseCampData.m_RecommendDParams[_recommendNo];
        }
        else
        {
            newDeeple = GetRandomDeepleParam(_HireType);
        }

        // 能力を登録
        for (int i = 0; i < m_TalensTexts.Length; i++)
        {
            // Text slots beyond the talent count are hidden. With three talents and five texts,
            // indices 3 and 4 are turned off.
            if (i >= newDeeple.m_TalentList.Count)
            {
                m_TalensTexts[i].gameObject.SetActive(false);
                continue;
            }
            // Talent IDs are resolved through MasterData for the name and type.
            Entity_TalentParam.Param currentTalent = MasterData.I.GetTalentParamFromId(newDeeple.m_TalentList[i]);

            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                m_TalensTexts[i].text = currentTalent.NameJp;
            }
            else
            {
                m_TalensTexts[i].text = currentTalent.NameEn;
            }
            // Talent Type starts at 1, so Type 1 uses colour 0, and m_TalentTextColor needs one
            // entry per type.
            int typeNum = currentTalent.Type - 1;
            m_TalensTexts[i].color = m_TalentTextColor[typeNum];

            m_TalensTexts[i].gameObject.SetActive(true);
        }

        // 名前を登録
        m_NameText.text = newDeeple.m_Name;

        // パーツ登録
        for (int i = 0; i < System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length; i++)
        {
            // Each looks element loads its sprite from the path built for that element and the
            // part index stored in m_LooksArray.
            m_DeepleLooksSprites[i].sprite = LoadResource.LoadAt<Sprite>(ResourcePath.GetDeepleLooksSpritePath((DEEPLE_LOOKS_ELEMENT)i, newDeeple.m_LooksArray[i]));
        }

        // リュック登録
        if (m_BackPackImage != null)
        {
            // m_BackPackColor indexes m_GroundColors; GetRandomDeepleParam rolls it starting at 1.
            m_BackPackImage.color = GameArchive.I.m_GroundColors[newDeeple.m_BackPackColor].m_Color;
        }

        // レアリティ登録
        int rarityIndex = (int)newDeeple.m_Rariry;
        // Only the object at the rarity's index is active. The header notes that 0 is a fallback
        // and 1 to 4 are used.
        for (int i = 0; i < m_RarityObjs.Length; i++)
        {
            if (i == rarityIndex)
            {
                m_RarityObjs[i].SetActive(true);
                continue;
            }
            m_RarityObjs[i].SetActive(false);
        }

        // The rarity sound is stored for the end of the Result reveal.
        m_CurrentRaritySe = m_RaritySeType[rarityIndex];

        // 持ち物生成
        BackPack newBackPack = new BackPack();

        // A non-zero AddBackPackSlot from the base parameters is added to the new backpack's
        // default maximum.
        if (newDeeple.BaseParam.AddBackPackSlot != 0)
        {
            newBackPack.m_MaxSlot += newDeeple.BaseParam.AddBackPackSlot;
        }

        // ファイル保存
        GameArchive.I.SetDeepleParamater(targetDeepleId, newDeeple);
        GameArchive.I.SetDeepleBackpack(targetDeepleId, newBackPack);
        LocalDataMgr.I.SaveDeepleData(targetDeepleId, true, true);

        // Enters Result here, after the UI above has been filled, so the reveal shows the new
        // deeple.
        ChangeState(HireState.Result);
    }

    /// <summary>
    /// ランダムパラメータを取得する
    /// </summary>
    public DeepleParamater GetRandomDeepleParam(HIRE_TYPE _HireType, bool _fromMemoryMachine = false)
    {
        // Rolls talents without two sharing a Target, derives rarity from their hire cost, then
        // name, gender, looks and backpack colour. It then applies SetTalent, persistent skills
        // plus at most one random skill, and persistent level-ups, and sets stage 1 and HP last. A
        // volunteer hire or _fromMemoryMachine skips only the random skill.
        DeepleParamater newDeeple = new DeepleParamater();

        // いい能力・良い能力の抽選
        TalentNumData talentNumData = DeepleDefine.GetRandomTalentNum(_HireType);

        // 生成した能力リストを参照しつつデープルの能力を抽選していく
        List<uint> talentList = new List<uint>();

        // Candidate IDs run from 1 to Count − 1, so ID 0 is never drawn. With 20 talent rows the
        // IDs are 1 to 19.
        List<uint> talentIdList = new List<uint>();
        for (uint i = 1; i < MasterData.I.GetAllTalentParam().param.Count; ++i)
        {
            talentIdList.Add(i);
        }

        for (int i = 0; i < talentNumData.TalentNum; i++)
        {
            int talentArrayNum = 0;

            // The first GoodTalentNum picks must have Type 1; the loop keeps drawing until it hits
            // one. Later picks take any remaining candidate.
            if (i < talentNumData.GoodTalentNum)
            {
                // いい能力判定に引っかかるまで引き続ける
                int goodTalentType = 1; 
                
                do
                {
                    talentArrayNum = UnityEngine.Random.Range(0, talentIdList.Count);

                }while(MasterData.I.GetTalentParamFromId(talentIdList[talentArrayNum]).Type != goodTalentType);
            }
            else
            {
                // いい能力ではないとき
                talentArrayNum = UnityEngine.Random.Range(0, talentIdList.Count);
            }


            // 決定した能力と同じ対象の能力をリストから削除する
            Entity_TalentParam.Param currentTalentParam = MasterData.I.GetTalentParamFromId(talentIdList[talentArrayNum]);
            // The chosen talent's ID is stored as uint in the result list.
            talentList.Add((uint)currentTalentParam.Id);

            int currentTarget = currentTalentParam.Target;

            // Every remaining candidate with the chosen talent's Target is removed, the chosen one
            // included, so no talent or Target repeats. Walking backward keeps the indices valid
            // during RemoveAt.
            for (int j = talentIdList.Count - 1; j >= 0; j--)
            {
                if (MasterData.I.GetTalentParamFromId(talentIdList[j]).Target == currentTarget)
                {
                    talentIdList.RemoveAt(j);
                }
            }
        }
        // The talent list must be set here because GetCostForHire reads it on the next step to
        // decide rarity.
        newDeeple.m_TalentList = talentList;

        // コストからレアが結果が出る
        int costResult = GameArchive.I.GetCostForHire(newDeeple.m_TalentList);
        // レアリティの判定
        newDeeple.m_Rariry = DeepleDefine.GetDeepleRariry(costResult);

        // A new deeple starts alive, so HireDeeple can find its slot in use afterwards.
        newDeeple.IsDead = false;

        // 名前と性別
        newDeeple.m_Name = GetRandamName();
        // GetRandamName on the previous line has just set m_Gender.
        newDeeple.m_Gender = m_Gender;

        // The same gender drives the head filter in GetRandomLooks.
        newDeeple.m_LooksArray = GetRandomLooks(m_Gender);

        // The integer Random.Range excludes its upper bound, so the colour index is 1 to Length −
        // 1 and index 0 is never chosen.
        newDeeple.m_BackPackColor = UnityEngine.Random.Range(1, GameArchive.I.m_GroundColors.Length);

        // 1回目の能力決定
        newDeeple.SetTalent();


        // スキル関連
        List<int> setSkillList = new List<int>()
        {
            0,0,0,0
        };

        // Four equip slots, all starting at skill 0; only slot 0 may be set below.
        newDeeple.m_SetSkillList = setSkillList;
        // The learned list is emptied before the persistent skills are copied in, so the
        // persistent skills come first.
        newDeeple.m_LearnedSkillList.Clear();

        // 永続スキルをセット
        for (int i = 0; i < LocalDataMgr.I.m_GameData.m_PersistentLearnedSkill.Count ; ++i)
        {
            // Each persistent skill is copied with its saved ID and level.
            var learndPersistentSKill = new SkillStruct(LocalDataMgr.I.m_GameData.m_PersistentLearnedSkill[i].id, LocalDataMgr.I.m_GameData.m_PersistentLearnedSkill[i].level);
            newDeeple.m_LearnedSkillList.Add(learndPersistentSKill);
        }

        // スキルを学ぶ //
        if (_HireType != HIRE_TYPE.volunteer && _fromMemoryMachine == false)
        {
            // 永続スキルの末尾にランダムスキルが続くように☆
            // IDリスト
            List<int> addSkillIdList = new List<int>();
            // Skill IDs 1 to Count − 1 are candidates for the one random skill.
            for (int i = 1; i < MasterData.I.GetAllSkillParam().param.Count; i++)
            {
                addSkillIdList.Add(i);
            }
            // まずは最大レベルの永続スキルを取り除こう
            for (int i = 0; i < newDeeple.m_LearnedSkillList.Count; i++)
            {
                int currentLevel = newDeeple.m_LearnedSkillList[i].level;
                int currentMaxLevel = MasterData.I.GetSkillMaxLvFromId(newDeeple.m_LearnedSkillList[i].id);
                // Persistent skills already at their maximum level are removed from the
                // candidates, while lower-level ones stay. For example, skill 5 at level 2 with a
                // maximum of 3 can still be drawn and raised to level 3.
                if (currentLevel >= currentMaxLevel)
                {
                    addSkillIdList.Remove(newDeeple.m_LearnedSkillList[i].id);
                }
            }
            // 習得可能なスキルが残っていれば追加しよう
            if (addSkillIdList.Count > 0)
            {
                int newSkill = addSkillIdList[UnityEngine.Random.Range(0, addSkillIdList.Count)];

                SkillStruct newSkillStruct = new SkillStruct(newSkill, 1);

                // Stays true unless the drawn skill is already learned, in which case that entry
                // is levelled up instead of a duplicate being added.
                bool isAdd = true;
                for (int i = 0; i < newDeeple.m_LearnedSkillList.Count; i++)
                {
                    if (newSkillStruct.id == newDeeple.m_LearnedSkillList[i].id)
                    {
                        // 習得済みスキルならレベルを上げる
                        newDeeple.m_LearnedSkillList[i].level += 1;
                        isAdd = false;
                        break;
                    }
                }

                // 新規スキルの場合配列に追加
                if (isAdd == true)
                {
                    newDeeple.m_LearnedSkillList.Add(newSkillStruct);
                }

                // The drawn skill is equipped in slot 0, whether it was new or levelled up.
                newDeeple.m_SetSkillList[0] = newSkillStruct.id;
            }
        }

        // 永続パラメータアップによるレベルアップを行う
        for (int i = 0; i < LocalDataMgr.I.m_GameData.m_PersistentParamUpLevelNum.Length; i++)
        {
            // Each parameter-up type with a positive saved count is applied once with that count;
            // the array index is cast to PARAMATER_UP_TYPE.
            if (LocalDataMgr.I.m_GameData.m_PersistentParamUpLevelNum[i] > 0)
            {
                newDeeple.LevelUpParam((PARAMATER_UP_TYPE)i, LocalDataMgr.I.m_GameData.m_PersistentParamUpLevelNum[i]);
            }
        }

        // 最後にHPを引いて記録しよう
        newDeeple.m_CurrentStage = 1;
        // HP is filled from BaseParam.Hp last, after SetTalent and the level-ups have run.
        newDeeple.m_NowHp = newDeeple.BaseParam.Hp;
        
        return newDeeple;
    }

    /// <summary>
    /// 名前の取得
    /// </summary>
    private string GetRandamName()
    {
        string name = string.Empty;
        // Gender is a coin flip: 0 is Man and 1 is Female.
        int sex = UnityEngine.Random.Range(0, 2);
        // The name row is drawn from 1 upward, so row 0 of the name list is never used.
        int nameNum = UnityEngine.Random.Range(1, m_NameList.param.Count);

        if (sex == 0)
        {
            m_Gender = GENDER.Man;
            name = m_NameList.param[nameNum].Name_Man;
        }
        else
        {
            m_Gender = GENDER.Female;
            name = m_NameList.param[nameNum].Name_Female;
        }


        return name;
    }

    private int[] GetRandomLooks(GENDER _gender)
    {
        int[] looksArray = new int[System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length];

        // Parts 0 to 2 are uniform over their counts whatever the gender.
        looksArray[0] = UnityEngine.Random.Range(0, m_LooksListNum[0]);
        looksArray[1] = UnityEngine.Random.Range(0, m_LooksListNum[1]);
        looksArray[2] = UnityEngine.Random.Range(0, m_LooksListNum[2]);

        if (_gender == GENDER.Female)
        {
            // 女性には選ばせない頭部のナンバー
            int witchHat = 6;

            // For females, head index 6 is left out of the candidates. With 8 heads the list is 0
            // to 5 and 7, seven entries.
            List<int> headList = new List<int>();
            for (int i = 0; i < m_LooksListNum[3]; i++)
            {
                if (i == witchHat)
                {
                    continue;
                }

                headList.Add(i);
            }

            headList.Remove(witchHat);
            looksArray[3] = headList[ UnityEngine.Random.Range(0, headList.Count)];
        }
        else
        {
            // Males draw from every head index.
            looksArray[3] = UnityEngine.Random.Range(0, m_LooksListNum[3]);
        }

        return looksArray;
    }
    /// <summary>
    /// システムの切り替え
    /// </summary>
    public void PushedChangeHireSystem()
    {
        // The sound plays on every press, but the switch happens only in Wait.
        SoundMgr.I.PlaySe(SeType.TurnCard);
        if (IsCurrentState(HireState.Wait))
        {
            // Parks the flow in None so that close and switch presses are ignored until
            // OpenButtons returns to Wait.
            ChangeState(HireState.None);

            string text = string.Empty;

            switch (m_HireSystem)
            {
                case HireSystem.Gacha:
                    m_HireSystem = HireSystem.Recommend;

                    // デープルの再登録
                    SetRecommendDeeple();

                    // The sprite index follows the new mode value.
                    m_ChangeHireModeButtonImage.sprite = m_ChangeHireModeButtonSprite[(int)m_HireSystem];

                    if (GameArchive.I.RegionCode == REGION.JAPANESE)
                    {
                        text = "スカウトマン";
                    }
                    else
                    {
                        text = "RECOMMEND";
                    }

                    m_ChangeHireModeButtonText.text = text;
                    break;
                case HireSystem.Recommend:
                default:
                    m_HireSystem = HireSystem.Gacha;

                    // The mode has just been set to Gacha, so sprite 0 is shown.
                    m_ChangeHireModeButtonImage.sprite = m_ChangeHireModeButtonSprite[(int)m_HireSystem];

                    if (GameArchive.I.RegionCode == REGION.JAPANESE)
                    {
                        text = "Deepleを募る";
                    }
                    else
                    {
                        text = "DEEPLE LOT";
                    }


                    m_ChangeHireModeButtonText.text = text;
                    break;
            }

            // ボタンを閉まったのを開ける
            OpenButtons();
        }
    }

    /// <summary>
    /// システム採用者の表示
    /// </summary>
    public void SetRecommendDeeple()
    {
        // システム採用者更新のフラグがonの時に呼び出す
        if (LocalDataMgr.I.m_GameData.m_WillUpdateRecommend)
        {
            // おすすめのキャラクターの入れ替え
            for (int i = 0; i < LocalDataMgr.I.m_BaseCampData.m_RecommendDParams.Length; i++)
            {
                LocalDataMgr.I.m_BaseCampData.m_RecommendDParams[i] = GetRandomDeepleParam(HIRE_TYPE.Recommnend);
            }
            LocalDataMgr.I.m_GameData.m_WillUpdateRecommend = false;
            LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
            LocalDataMgr.I.Save(LOCAL_DATA.BASECAMP_DATA);
        }

        // コストの読み込み
        for (int i = 0; i < m_ReommendCosts.Length ; i++)
        {
            List <uint> talentList = LocalDataMgr.I.m_BaseCampData.m_RecommendDParams[i].m_TalentList;
            int currentCost = GameArchive.I.GetCostForHire(talentList);
            if (currentCost <= 0)
            {
                currentCost = 500;
            }
            m_ReommendCosts[i] = currentCost ;
            m_RecommendCostTexts[i].text = m_ReommendCosts[i].ToString();
        }

        // ボタンの反映
        for (int i = 0; i < m_RecommendButtons.Length ; i++)
        {
            m_RecommendButtons[i].SetRecommmendDeepleInfo(LocalDataMgr.I.m_BaseCampData.m_RecommendDParams[i]);
        }
    }

    // ボタンの展開
    public void OpenButtons()
    {
        // Cancel stays off until the button tweens finish; both mode branches re-enable it in
        // OnComplete.
        m_CanselButton.enabled = false;

        // 採用パネルのボタンも消しておく
        for (var i = 0; i < m_HireButtons.Length; ++i)
        {
            m_HireButtons[i].transform.localScale = Vector3.zero;
        }

        // おすすめボタンダミー
        for (var i = 0; i < m_RecommendHireButtonImages.Length; ++i)
        {
            m_RecommendHireButtonImages[i].transform.localScale = Vector3.zero;
        }

        // Gacha mode needs four entries in m_HireButtons and Recommend mode needs two in
        // m_RecommendHireButtonImages. Any other value leaves the flow in its current state.
        switch (m_HireSystem)
        {
            case HireSystem.Gacha:
                // 採用フラグ
                // 採用ボタン 開き始め
                Sequence openButtonsSeq = DOTween.Sequence();
                // Each button scales to one in sequence, and only the sequence's completion moves
                // the flow to Wait.
                openButtonsSeq.Append(m_HireButtons[0].transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetUpdate(true))
                 .AppendInterval(-0.1f)
                 .Append(m_HireButtons[1].transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetUpdate(true))
                 .AppendInterval(-0.1f)
                 .Append(m_HireButtons[2].transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetUpdate(true))
                 .AppendInterval(-0.1f)
                 .Append(m_HireButtons[3].transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetUpdate(true))
                 .Play()
                 .OnComplete(() =>
                 {
                     // キャンセル可能
                     ChangeState(HireState.Wait);
                     m_CanselButton.enabled = true;
                 });
                break;
            case HireSystem.Recommend:
                // おすすめフラグ
                // おすすめの二体を出す演出
                Sequence recommendSeq = DOTween.Sequence();
                // The two recommend buttons scale in one after the other, then the flow enters
                // Wait and cancel is enabled.
                recommendSeq.Append(m_RecommendHireButtonImages[0].transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetUpdate(true))
                    .AppendInterval(-0.1f)
                    .Append(m_RecommendHireButtonImages[1].transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetUpdate(true))
                    .Play()
                    .OnComplete(() =>
                    {
                        // キャンセル可能
                        ChangeState(HireState.Wait);
                        m_CanselButton.enabled = true;
                    });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// パネルを閉じる処理
    /// </summary>
    public void CloseHirePanel()
    {
        // Closes the panel through UITweener on unscaled time, passing 0 as the second argument.
        UITweener.CloseUiUnscaledTime(m_PanelRect, 0f);
    }
}

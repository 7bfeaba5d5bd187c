/*
 * Drives a slime that drifts around the player in alternating slow and fast legs and, when caught,
 * applies a debuff that blocks one player action. The single Move state calls Move and then
 * UpdateTimer each frame. Once m_UpdateTime runs out, UpdateTimer calls SetTargetPos, which picks
 * the next target, flips m_CloseNow and restarts the timer. StartCatch turns off both colliders,
 * which also stops Move, then shrinks the slime into the player and destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class AiSlime : StateObjectBase<AiSlime, AiSlime.State>
{
    public enum State
    {
        Move
    }

    enum PreventType
    {
        Skill,
        Item,
        Punch,
    }
    [SerializeField]
    PreventType m_PreventType = PreventType.Skill;

    Transform m_MyTransf = default;
    /// <summary>
    /// 移動速度
    /// </summary>
    [SerializeField]
    float m_MoveSpeed;
    [SerializeField]
    CircleCollider2D m_SensorColl = default;
    [SerializeField]
    CircleCollider2D m_WeakColl = default;

    /// <summary>
    /// 移動目標
    /// </summary>
    Vector2 m_TargetPos = Vector2.zero;
    float m_UpdateTime;     //自分の行動の更新
    /// <summary>
    /// 移動を停止してプレイヤーに向かって止まるか
    /// </summary>
    [SerializeField]
    float m_TimeUpdateMoveStop = 1f;

    /// <summary>
    /// スタン時間
    /// </summary>
    [SerializeField]
    float m_TimeCatch = 10f;


    /// <summary>
    /// Starts true and m_UpdateTime starts at 0, so the first frame steps toward the zero target at
    /// full speed before the first SetTargetPos runs.
    /// </summary>
    bool m_CloseNow = true;  //動き方フラグ

    void Start()
    {
        m_MyTransf = this.transform;

        //簡単（遅）~難しい（早）
        float MyDiffScale = 1.0f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                //簡単だと遅い	
                MyDiffScale = 0.9f;
                break;
            case DIFFICULTY.Normal:
                break;
            case DIFFICULTY.Hard:
                //難しいと早い	
                MyDiffScale = 1.2f;
                break;
        }
        // m_TimeCatch is the debuff length, so Hard makes it longer: 10 becomes 9 on Easy and 12
        // on Hard.
        m_TimeCatch *= MyDiffScale;


        stateList.Add(new AiSlimeMove(this));
        stateMachine = new StateMachine<AiSlime>();
        ChangeState(State.Move);
    }

    /// <summary>
    /// 行動の更新タイマー
    /// </summary>
    public void UpdateTimer()
    {
        if (m_UpdateTime > 0)
        {
            m_UpdateTime -= SelnobexTime.GetWorldSpeed();
        }
        else
        {
            //更新
            SetTargetPos();
        }
    }

    public void Move()
    {
        // StartCatch turns the sensor off, so a caught slime stops steering while its tweens run.
        if (!m_SensorColl.enabled)
        {
            return;
        }

        if (IsCurrentState(State.Move))
        {
            if (m_CloseNow)
            {   //近付いている時は通常スピード
                m_MyTransf.position = Vector2.MoveTowards(m_MyTransf.position, m_TargetPos, m_MoveSpeed * SelnobexTime.GetWorldSpeed());
            }
            else
            {   //止まっている間は遅くなる
                // Example: at a speed of 3, the slow leg moves 1 unit per world-speed step.
                m_MyTransf.position = Vector2.MoveTowards(m_MyTransf.position, m_TargetPos, m_MoveSpeed / 3f * SelnobexTime.GetWorldSpeed());
            }
        }
    }

    void SetTargetPos()
    {
        // The legs alternate: first a point within ±1 of the player, approached at a third of the
        // speed, then the player plus EnemyTargetRandomOffset at full speed. Each leg lasts
        // m_TimeUpdateMoveStop.
        if (m_CloseNow)
        {
            Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
            m_TargetPos = DiveManager.I.GetDummyPlayerTransf().position + offset;
            //近付いている時に調整
            m_CloseNow = false;
        }
        else
        {
            //ランダムについて止まっている間はプレイヤーのいる場所（ランダム）を目的地にしておく
            m_TargetPos = DiveManager.I.GetDummyPlayerTransf().position;
            m_TargetPos += EnemyDefine.EnemyTargetRandomOffset();
            m_CloseNow = true;
        }

        m_UpdateTime = m_TimeUpdateMoveStop;
    }

    public void StartCatch()
    {
        //プレイヤーに捕まった
        m_SensorColl.enabled = false;
        m_WeakColl.enabled = false;
        m_UpdateTime = m_TimeCatch;

        SoundMgr.I.PlaySe(SeType.ClosePanel);
        //プレイヤーを止める
        switch (m_PreventType)
        {
            case PreventType.Skill:
                BuffMgr.I.GetBuff(BUFF_TYPE.PreventSkill, BUFF_DEBUFF.Debuff, 0f, m_TimeCatch);
                break;
            case PreventType.Item:
                BuffMgr.I.GetBuff(BUFF_TYPE.PreventItem, BUFF_DEBUFF.Debuff, 0f, m_TimeCatch);
                break;
            case PreventType.Punch:
                BuffMgr.I.GetBuff(BUFF_TYPE.PreventPunch, BUFF_DEBUFF.Debuff, 0f, m_TimeCatch);
                break;
        }

        //縮めて消す
        m_MyTransf.DOMove(DiveManager.I.GetPlayerTransF().position, 0.5f);
        // Both tweens take 0.5 seconds; the object is destroyed when the shrink completes.
        m_MyTransf.DOScale(0.0f, 0.5f).OnComplete(()=> {
            Destroy(this.gameObject);
        });
    }
}

public class AiSlimeMove : State<AiSlime>
{
    public AiSlimeMove(AiSlime owner) : base(owner)
    {
    }

    public override void Enter()
    {
    }

    public override void Execute()
    {
        Owner.Move();
        Owner.UpdateTimer();
    }

    public override void Exit()
    {
    }
}

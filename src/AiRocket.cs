/*
 * Drives a missile that waits aimed at a random point ahead, counts down once alerted, then flies
 * along its facing until a lifetime runs out or it explodes. Start delays InitRocket by 0.1
 * seconds, and InitRocket aims the missile and enters Wait. After PlayerCome sets m_Counting, Wait
 * calls CountDown each frame; at zero CountDown switches to Move, where Moving and CountDown run
 * each frame and m_CountTimer is reused as the flight lifetime. Bomb does nothing per frame, so
 * ActivateBomb stops both movement and countdown.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AiRocket : StateObjectBase<AiRocket, AiRocket.State>
{
    public enum State
    {
        Wait,
        Move,
        Bomb,
    }

    [SerializeField]
    [Header("Speed")] float m_MoveSpeed = 5f;
    public Transform m_Transform;

    public SpriteRenderer m_SpriteR;

    //ボムエフェクト
    [SerializeField]
    ParticleSystem m_BombEffect = default;

    [SerializeField]
    CircleCollider2D m_SensorColl = default;    //ターゲット範囲
    [SerializeField]
    CircleCollider2D m_AttackSensorColl = default;  //ターゲットぶつけ範囲
    [SerializeField]
    CircleCollider2D m_BombColl = default; //死体ごとの爆発するやつ
    [SerializeField]
    BoxCollider2D m_WeakColl = default;//あたり判定

    [SerializeField]
    GameObject m_CountObj = default;
    [SerializeField]
    Text m_CountText = default;

    [SerializeField]
    int CountVisibleNum = 3;

    /// <summary>
    /// Set by PlayerCome; the Wait state calls CountDown only while it is true.
    /// </summary>
    public bool m_Counting = false;

    public void Start()
    {
        stateList.Add(new StateRocketWait(this));
        stateList.Add(new StateRocketMove(this));
        stateList.Add(new StateRocketBomb(this));
        stateMachine = new StateMachine<AiRocket>();

        float MyDiffScale = 1f;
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
                MyDiffScale = UnityEngine.Random.Range(1.1f, 1.3f);
                break;
        }

        m_MoveSpeed *= MyDiffScale;

        // The lock-on sensor stays off until InitRocket has aimed the missile.
        m_SensorColl.enabled = false;
        DOVirtual.DelayedCall(0.1f, () => {
            //方向の定義が先に出来てるので、最初だけ遅らせる
            InitRocket();
        });
    }

    private Vector3 m_TargetPos = new Vector3();
    private float m_CountTimer = 3f;
    private float m_TimeDelete = 8f;

    public void InitRocket()
    {
        m_SensorColl.radius /= m_Transform.localScale.x;    //ワールド上の半径を取得
        m_SensorColl.enabled = true;
        // Aim point: the sensor radius above the current height, at a random X inside the spawn
        // range.
        m_TargetPos.y = m_Transform.position.y + m_SensorColl.radius;
        m_TargetPos.x = UnityEngine.Random.Range(-EnemyDefine.EnemySpawnVectMaxX, EnemyDefine.EnemySpawnVectMaxX);

        Vector3 toTarget = m_TargetPos - m_Transform.position;
        // Atan2 measures from +X, so subtracting 90 turns local up toward the target. Example: a
        // target straight above gives 90 degrees and a rotation of 0, and one at 45 degrees gives
        // -45.
        float angleZ = Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg;
        m_Transform.localRotation = Quaternion.AngleAxis(angleZ - 90, Vector3.forward); //関数0をロケットのあたま（上下）に合わせる
        ChangeState(State.Wait);
    }

    public void PlayerCome()
    {
        m_CountObj.SetActive(true);
        SoundMgr.I.PlaySe(SeType.Button_Act);
        //ミサイルのロックオン範囲あたり判定を無効にする
        m_SensorColl.enabled = false;
        m_Counting = true;
        // The shake loops until DOKill stops it when the countdown reaches zero.
        m_SpriteR.transform.DOShakePosition(1f, 1f, 10, 90f, false, false).SetLoops(-1);
    }

    public void CountDown()
    {
        //　時間かかるぞ
        if (IsCurrentState(State.Wait))
        {
            // The wait countdown falls at twice the world speed, twice as fast as the flight
            // lifetime counted below.
            m_CountTimer -= SelnobexTime.GetWorldSpeed() * 2;
            // CountVisibleNum steps 3, 2, 1, 0 as the timer crosses 2, 1 and 0, at most one step
            // per call, updating the text and playing a tick each time.
            switch (CountVisibleNum)
            {
                case 3:
                    if (m_CountTimer <= 2f)
                    {
                        CountVisibleNum = 2;
                        SoundMgr.I.PlaySe(SeType.Button_Act);
                        m_CountText.text = CountVisibleNum.ToString();
                    }
                    break;
                case 2:
                    if (m_CountTimer <= 1)
                    {
                        CountVisibleNum = 1;
                        SoundMgr.I.PlaySe(SeType.Button_Act);
                        m_CountText.text = CountVisibleNum.ToString();
                    }
                    break;
                case 1:
                    if (m_CountTimer <= 0)
                    {
                        CountVisibleNum = 0;
                        SoundMgr.I.PlaySe(SeType.Button_Act);
                        m_CountText.text = CountVisibleNum.ToString();
                    }
                    break;
            }

            // At zero the countdown hides and the shake stops without completing. The timer is
            // reloaded with m_TimeDelete (8 units) as the flight lifetime before entering Move.
            if (m_CountTimer <= 0)
            {
                m_CountObj.SetActive(false);
                m_SpriteR.transform.DOKill(false);

                m_CountTimer = m_TimeDelete;

                SoundMgr.I.PlaySe(SeType.Missile);
                ChangeState(State.Move);
            }
        }
        else if (IsCurrentState(State.Move))
        {
            //移動始まった
            m_CountTimer -= SelnobexTime.GetWorldSpeed();
            if (m_CountTimer <= 0)
            {
                Destroy(this.gameObject);
            }
        }
    }

    public void Moving()
    {
        // Translate defaults to local space, so the missile flies along the up direction set in
        // InitRocket.
        m_Transform.Translate(Vector2.up * SelnobexTime.GetWorldSpeed() * m_MoveSpeed);
    }

    public void ActivateBomb()  //爆発
    {
        ChangeState(State.Bomb);
        SoundMgr.I.PlaySe(SeType.ActivateBomb);
        m_SpriteR.gameObject.SetActive(false);
        m_WeakColl.enabled = false;

        m_BombColl.enabled = true;
        m_BombEffect.Play();

        // The blast collider component is removed after 0.5 seconds and the whole object after 2
        // seconds.
        Destroy(m_BombColl, 0.5f);
        Destroy(this.gameObject, 2f); //2秒後に削除
    }
}

//StateObjectBaseのクラスを継承する
public class StateRocketWait : State<AiRocket>
{
    public StateRocketWait(AiRocket owner) : base(owner)
    {
    }

    public override void Enter()
    {
    }

    public override void Execute()
    {
        if (Owner.m_Counting)
        {
            Owner.CountDown();
        }
    }

    public override void Exit()
    {
    }
}

public class StateRocketMove : State<AiRocket>
{
    public StateRocketMove(AiRocket owner) : base(owner)
    {
    }

    public override void Enter()
    {
    }


    public override void Execute()
    {
        Owner.Moving();
        Owner.CountDown();
    }

    public override void Exit()
    {
    }
}

public class StateRocketBomb : State<AiRocket>
{
    public StateRocketBomb(AiRocket owner) : base(owner)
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

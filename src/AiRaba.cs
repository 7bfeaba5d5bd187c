/*
 * Drives an enemy that alternates between turning toward one of four diagonals and sliding along
 * it, and that can steal a backpack item and then flee. Rotate calls StartTarget, which sets the
 * direction, tweens the rotation and schedules Move after m_RotateTime. Move calls StartMove,
 * which schedules Rotate after one second, and it calls Move every frame. Both scheduled changes
 * are held in m_DelayCall, so GetSteal and OnDestroy can cancel the pending one.
 */
using UnityEngine;
using DG.Tweening;


/// <summary>
/// ターゲティングラバーに付与するスクリプト.
/// </summary>
/// 
public class AiRaba : StateObjectBase<AiRaba, AiRaba.State>
{
    public enum State
    {
        Rotate,
        Move
    }

    //方向
    private enum TargetDirection
    {
        UpLeft,
        UpRight,
        DownLeft,
        DownRight,
    }

    [SerializeField]
    private Transform m_MyTransf = default;
    [SerializeField]
    private Transform m_BodyTransf = default;

    [SerializeField]
    private SpriteRenderer m_IconSpriteR = default;

    [SerializeField]
    private Animator m_Anim = default; //アニメーター
    [SerializeField]
    private float m_MoveSpeed;  //移動速度
    [SerializeField]
    private float m_RotateTime; //回転時間
    [SerializeField]
    private string[] m_AnimName; //アニメーションステート

    /// <summary>
    /// Once GetSteal sets this, nothing in this class clears it, so every later Rotate keeps the
    /// fleeing direction and further steals are refused.
    /// </summary>
    bool m_EscapeNow;   //逃走モードか

    private EnemyCommonParam m_MyParam;

    int m_MoveX;    //見た目上のX方向(追尾開始時、ターゲットの方向を向くのにつかう)
    int m_MoveY;    //見た目上のY方向(追尾開始時、ターゲットのほうを向くのに使う)
    /// <summary>
    /// Target Z angle in degrees, paired with the move signs: 45 for (-1, 1), -45 for (1, 1), 135
    /// for (-1, -1) and -135 for (1, -1).
    /// </summary>
    float m_RotateZ;    //回転時のZ方向
    Tween m_DelayCall;  //次のステートへの遅延呼び出し

    void Start()
    {
        m_MyParam = this.GetComponent<EnemyCommonParam>();
        // The stolen item id is stored on this component, so without it the enemy removes itself
        // before any state is set up.
        if(m_MyParam == null)
        {
            Destroy(this.gameObject);
            return;
        }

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
                MyDiffScale = UnityEngine.Random.Range(1.1f, 1.2f);
                break;
        }
        // Example: a speed of 2 becomes 1.8 on Easy and between 2.2 and 2.4 on Hard; Normal leaves
        // it at 2.
        m_MoveSpeed *= MyDiffScale;

        stateList.Add(new AiRabaRotate(this));
        stateList.Add(new AiRabaMove(this));
        stateMachine = new StateMachine<AiRaba>();
        ChangeState(State.Rotate);
    }


    /// <summary>
    /// 盗まれた瞬間
    /// </summary>
    public void GetSteal()
    {
        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING))
        {
            return;
        }
        if (m_EscapeNow)
        {
            return;
        }

        uint getID = BackPackManager.I.StealItem(true);
        if(getID == 0)
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.SpeedUp);
        m_EscapeNow = true;
        m_BodyTransf.DOScaleX(m_BodyTransf.localScale.y, 0.2f);
        // Flees toward the centre line: at x = 3 it gets m_MoveX = -1 and faces 135 degrees
        // (down-left), and at x = -3 it gets 1 and -135 (down-right). m_MoveY is down in both
        // cases.
        if (m_MyTransf.position.x > 0)
        {
            //逃げたら中央に向いて移動する
            m_MoveX = -1;
            m_RotateZ = 135f;
        }
        else
        {
            m_MoveX = 1;
            m_RotateZ = -135f;
        }
        m_MoveY = -1;

        if(getID != 0)
        {
            m_MyParam.m_haveItemId = getID;
            m_IconSpriteR.sprite = ItemDefine.GetItemIconSprite(getID);
            m_IconSpriteR.gameObject.SetActive(true);
        }

        // Re-entering Rotate applies the escape direction, since StartTarget skips the random pick
        // while m_EscapeNow is set. The pending delayed change of the old state is cancelled first.
        m_DelayCall.Kill();
        ChangeState(State.Rotate);
    }

    /// <summary>
    /// ターゲット開始
    /// </summary>
    public void StartTarget()
    {
        // m_AnimName[0] plays while turning and m_AnimName[1] (State.Move as int) plays while
        // moving, so the array needs at least two entries.
        m_Anim.Play( m_AnimName[ (int)TargetDirection.UpLeft ] );
        if (m_EscapeNow == false)
        {
            //通常状態なら移動方向を決める
            int rand = UnityEngine.Random.Range(0, System.Enum.GetValues(typeof(TargetDirection)).Length);
            // Random.Range with ints excludes the upper bound, so rand covers 0 to 3 and any of
            // the four directions can be chosen.
            TargetDirection tgDir = (TargetDirection)rand;
            switch (tgDir)
            {
                case TargetDirection.UpLeft:
                    m_MoveX = -1;
                    m_MoveY = 1;
                    m_RotateZ = 45f;
                    break;
                case TargetDirection.UpRight:
                    m_MoveX = 1;
                    m_MoveY = 1;
                    m_RotateZ = -45f;
                    break;
                case TargetDirection.DownLeft:
                    m_MoveX = -1;
                    m_MoveY = -1;
                    m_RotateZ = 135f;
                    break;
                case TargetDirection.DownRight:
                    m_MoveX = 1;
                    m_MoveY = -1;
                    m_RotateZ = -135f;
                    break;
            }

            // Past the spawn limit the horizontal sign is forced inward and the angle mirrored.
            // Example: beyond +EnemySpawnVectMaxX with DownRight, m_MoveX becomes -1 and m_RotateZ
            // 135, the same as DownLeft. Picks that already point inward are unchanged.
            if (m_MyTransf.position.x > EnemyDefine.EnemySpawnVectMaxX)
            {
                m_MoveX = -1;
                if (tgDir == TargetDirection.UpRight)
                {
                    m_RotateZ = 45f;
                }
                else if (tgDir == TargetDirection.DownRight)
                {
                    m_RotateZ = 135f;
                }
            }
            else if (m_MyTransf.position.x < -EnemyDefine.EnemySpawnVectMaxX)
            {
                m_MoveX = 1;
                if (tgDir == TargetDirection.UpLeft)
                {
                    m_RotateZ = -45f;
                }
                else if (tgDir == TargetDirection.DownLeft)
                {
                    m_RotateZ = -135f;
                }
            }
        }


        //回転
        m_MyTransf.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, m_RotateZ), m_RotateTime);

        // SetUpdate(false) keeps the delay on the normal update that follows Unity's time scale,
        // and it matches the turn tween's m_RotateTime.
        m_DelayCall = DOVirtual.DelayedCall(m_RotateTime, () => {

            ChangeState(State.Move);
        }).SetUpdate(false);
    }

    /// <summary>
    /// 移動
    /// </summary>
    public void Move()
    {
        // Moves in world space by m_MoveSpeed times the world speed on each axis, so a diagonal
        // step is about 1.41 times m_MoveSpeed long.
        m_MyTransf.Translate(m_MoveX * m_MoveSpeed * SelnobexTime.GetWorldSpeed(), m_MoveY * m_MoveSpeed * SelnobexTime.GetWorldSpeed(), 0, Space.World);

        // Only X is bounded: the enemy is destroyed 10 units beyond the spawn limit on either
        // side.
        if(m_MyTransf.position.x > EnemyDefine.EnemySpawnVectMaxX + 10f)
        {
            Destroy(this.gameObject);
        }
        else if(m_MyTransf.position.x < -(EnemyDefine.EnemySpawnVectMaxX + 10f))
        {
            Destroy(this.gameObject);
        }
    }

    public void StartMove()
    {
        m_Anim.Play( m_AnimName[ (int)State.Move ] );

        m_DelayCall = DOVirtual.DelayedCall(1, () => {

            ChangeState(State.Rotate);
        }).SetUpdate(false);
    }

    void OnDestroy()
    {
        m_DelayCall.Kill();
    }

    public class AiRabaRotate : State<AiRaba>
    {
        public AiRabaRotate(AiRaba owner) : base(owner)
        {
        }

        public override void Enter()
        {
            Owner.StartTarget();
        }

        public override void Execute()
        {
        }


        public override void Exit()
        {
        }
    }

    public class AiRabaMove : State<AiRaba>
    {   //移動

        public AiRabaMove(AiRaba owner) : base(owner)
        {
        }

        public override void Enter()
        {   //開始
            Owner.StartMove();
        }

        public override void Execute()
        {   //実行
            Owner.Move();
        }

        public override void Exit()
        {   //終了
        }
    }
}

/*
 * Moves an enemy back and forth between the left and right walls, waiting on each one and aiming
 * its head at the player while crossing. OnWall records the wall from the sign of X and switches
 * to Move after TimeOnWall. Move tweens X to the opposite wall and returns to OnWall on
 * completion. ChangeSide is invoked m_TimeChangeSide before arrival, so its one-second turn ends
 * as the crossing does.
 */
using UnityEngine;
using DG.Tweening;

public class AiSider : StateObjectBase<AiSider, EnemySiderState>
{
    public Transform m_HeadTransform;

    //自分のX軸の＋の部分を顔にする
    [SerializeField]
    Transform m_RootTrans = default;

    public Animator m_Animator;
    public SIDE m_CurrentSide;//壁の方向

    [SerializeField, Header("壁での待機時間")] public float TimeOnWall = 2f;

    [SerializeField, Header("壁への移動にかかる時間")] float m_TimerMovetoWall = 3f;

    float m_TimeChangeSide = 1.0f;  //正面を向くまでの時間（方向を切り返す時間）

    void Start()
    {
        float MyDiffScale = 1.0f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                //簡単には遅くなる
                MyDiffScale = 1.1f;
                break;
            case DIFFICULTY.Normal:
                break;
            case DIFFICULTY.Hard:
                //難しいと早くなる
                MyDiffScale = 0.8f;
                break;
        }
        // These are durations, so Easy lengthens them by 10% and Hard shortens them by 20%: the
        // 3-second crossing becomes 3.3 or 2.4 seconds.
        m_TimerMovetoWall *= MyDiffScale;
        TimeOnWall *= MyDiffScale;

        stateList.Add(new AiSiderOnWall(this));
        stateList.Add(new AiSiderMove(this));
        stateMachine = new StateMachine<AiSider>();
        ChangeState(EnemySiderState.OnWall);
    }

    public void MoveToWall()
    {
        float WallPosX = 0;
        // m_SpawnPoses is indexed by SPAWN_POS; the sider crosses to the wall opposite the
        // m_CurrentSide set on entering OnWall.
        if (m_CurrentSide == SIDE.LEFT)
        {
            WallPosX = EnemyManager.I.m_SpawnPoses[(int)SPAWN_POS.WALL_RIGHT].position.x;
        }
        else
        {
            WallPosX = EnemyManager.I.m_SpawnPoses[(int)SPAWN_POS.WALL_LEFT].position.x;
        }

        transform.DOMoveX(WallPosX, m_TimerMovetoWall).OnComplete(() => {
            ChangeState(EnemySiderState.OnWall);
        });

        // Example: a 3-second crossing calls ChangeSide at 2 seconds, and its 1-second turn
        // finishes on arrival.
        Invoke(nameof(ChangeSide), m_TimerMovetoWall - m_TimeChangeSide);
    }

    void ChangeSide()
    {
        Vector3 NextVect;
        // Turns to the rotation the far wall uses in OnWall: leaving the left wall turns to 180,
        // and leaving the right turns to 0.
        if (m_CurrentSide != SIDE.LEFT)
        {
            NextVect = Vector3.zero;
        }
        else
        {
            NextVect = new Vector3(0, 0, 180);
        }

        m_RootTrans.DORotateQuaternion(Quaternion.Euler(NextVect), m_TimeChangeSide);
    }

    public class AiSiderOnWall : State<AiSider>
    {
        public AiSiderOnWall(AiSider owner) : base(owner)
        {
        }

        public override void Enter()
        {
            // Left of X = 0 counts as the left wall with root rotation 0, and anything else as the
            // right wall with rotation 180, so the local +X face points inward on either wall.
            if (Owner.transform.position.x < 0)
            {
                Owner.m_RootTrans.localRotation = Quaternion.Euler(0, 0, 0);
                Owner.m_CurrentSide = SIDE.LEFT;
            }
            else
            {
                Owner.m_RootTrans.localRotation = Quaternion.Euler(0, 0, 180);
                Owner.m_CurrentSide = SIDE.RIGHT;
            }
            Owner.m_HeadTransform.localRotation = Quaternion.Euler(0, 0, 0);

            Owner.m_Animator.Play("SiderOnWall");
        }

        public override void Execute()
        {
            if (Owner.m_StateTimer > Owner.TimeOnWall)
            {
                Owner.ChangeState(EnemySiderState.Move);
            }
        }


        public override void Exit()
        {
        }
    }

    public class AiSiderMove : State<AiSider>
    {
        public AiSiderMove(AiSider owner) : base(owner)
        {
        }

        public override void Enter()
        {
            Owner.m_Animator.Play("SiderMove");
            Owner.MoveToWall();
        }


        public override void Execute()
        {
            //壁に行く途中でプレイヤーが反対方向にいっても向きを変化しない

            Vector2 vec = Vector2.zero;
            if (Owner.m_CurrentSide == SIDE.LEFT)
            {   //左はだいたい 180 ~ 225°
                vec = DiveManager.I.GetDummyPlayerTransf().position - Owner.m_HeadTransform.position;
            }
            else
            {
                // On the right wall the root is turned 180 degrees, so the vector is reversed to
                // express the aim in the root's flipped local frame.
                vec = Owner.m_HeadTransform.position - DiveManager.I.GetDummyPlayerTransf().position;
            }
            var angleZ = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;
            Owner.m_HeadTransform.localRotation = Quaternion.AngleAxis(angleZ, Vector3.forward); //関数0をイカ頭（横３０度）に合わせる
        }

        public override void Exit()
        {
        }
    }
}

/*
 * Moves a snowman steadily upward while its Animator drives the attack cycle. Difficulty speeds up
 * or slows the animation, and it starts at a random point. Its public methods turn the snowman,
 * fire the snowball and burst it. The snowball is one reused Rigidbody2D: hidden at start, moved
 * and reactivated on each shot, and hidden again when its effect plays.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// スノーマン系に付与するスクリプト
/// </summary>
public class AiSnowMan : StateObjectBase<AiSnowMan, AiSnowMan.State>
{
    public enum State
    {
        Move
    }

    enum Side
    {
        Left,
        Right
    }

    [SerializeField]
    Transform m_ThisTransf = default;
    [SerializeField]
    Transform m_RootTransf = default;
    [SerializeField]
    Rigidbody2D m_SnowBallRigid = default;  //雪玉

    [SerializeField]
    Transform m_MouthTransf = default;  //口のトランスフォーム

    [SerializeField]
    float m_MoveSpeed;  //移動速度

    Side m_CurrentSide = Side.Left; //どっち向きか

    //アニメーションから操作
    [SerializeField]
    ParticleSystem m_SnowBallEffect = default;  //雲の子エフェクト

    [SerializeField]
    SeType m_BallActiveSeType = SeType.EnemyDeath;

    void Start()
    {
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

        var MyAnim = this.GetComponent<Animator>();
        MyAnim.speed *= MyDiffScale;
        // A random start between 0 and 0.75 of the clip keeps several snowmen from attacking in
        // step.
        MyAnim.Play("Snowman_Attack", 0, Random.Range(0, 0.75f));

        stateList.Add(new AiSnowManMove(this));
        stateMachine = new StateMachine<AiSnowMan>();

        m_SnowBallRigid.gameObject.SetActive(false);
        ChangeState(State.Move);
    }

    /// <summary>
    /// アニメーションから切り返す時
    /// </summary>
    public void ChangeSide()
    {
        // Negating the root's X scale mirrors the sprite; m_CurrentSide flips with it so MakeShot
        // fires the matching way.
        Vector3 MyScale = m_RootTransf.localScale;
        MyScale.x *= -1f;
        m_RootTransf.localScale = MyScale;

        if (m_CurrentSide == Side.Left)
        {
            m_CurrentSide = Side.Right;
        }
        else
        {
            m_CurrentSide = Side.Left;
        }
    }

    public void MakeSnowBallEffect()
    {
        m_SnowBallEffect.transform.position = m_SnowBallRigid.transform.position;
        m_SnowBallEffect.Play();

        m_SnowBallRigid.gameObject.SetActive(false);
    }

    public void MakeShot()
    {
        SoundMgr.I.PlaySe(m_BallActiveSeType);
        //雪玉だー
        m_SnowBallRigid.velocity = Vector3.zero;
        // Velocity was cleared just above so an earlier shot's motion does not carry into the new
        // impulse.
        m_SnowBallRigid.transform.position = m_MouthTransf.position;
        m_SnowBallRigid.gameObject.SetActive(true);

        float dirX = 0;
        if (m_CurrentSide == Side.Left)
        {
            dirX = 1f;
        }
        else
        {
            dirX = -1f;
        }

        // An impulse of 7 along X: positive when m_CurrentSide is Left, negative when Right.
        m_SnowBallRigid.AddForce(new Vector2(dirX, 0) * 7, ForceMode2D.Impulse);
    }

    public void MoveUp()
    {
        // Translate is in local space, so the climb follows the snowman's own up axis.
        m_ThisTransf.Translate(0, m_MoveSpeed * SelnobexTime.GetWorldSpeed(), 0);
    }


    public class AiSnowManMove : State<AiSnowMan>
    {   //移動
        public AiSnowManMove(AiSnowMan owner) : base(owner)
        {
        }

        public override void Enter()
        {   //開始
        }

        public override void Execute()
        {   //実行
            Owner.MoveUp();
        }

        public override void Exit()
        {   //終了
        }
    }
}

/*
 * Moves an enemy straight up each state-machine tick and gives it a randomly chosen eye sprite.
 * Start in AiCrawler registers the CrawlerMove state, creates the machine, enters Move and scales
 * the speed by the diving player's difficulty. CrawlerMove reads HisTransform and MoveSpeed from
 * its owner and translates it upward by speed times world speed.
 */
using UnityEngine;

/// <summary>
/// クローラー
/// </summary>
public class AiCrawler : StateObjectBase<AiCrawler, CrawlerState>
{
    // 本体
    [SerializeField]
    private Transform m_Transform;

    // 目の画像
    [SerializeField]
    private SpriteRenderer m_EyeSpriteR;

    // スピード
    [SerializeField]
    [Header("上昇Speed")]
    private float m_MoveSpeed = 2f;

    public void Start()
    {
        stateList.Add(new CrawlerMove(this));

        stateMachine = new StateMachine<AiCrawler>();
        ChangeState(CrawlerState.Move);

        float speedRate = 1f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                speedRate = 0.9f;
                break;

            case DIFFICULTY.Hard:
                speedRate = 1.2f;
                break;
        }
        // Normal keeps the factor at 1, so the default 2 becomes 1.8 on Easy and 2.4 on Hard.
        m_MoveSpeed *= speedRate;

        // 目が登録されていれば
        int eyeNo = Random.Range(0, DeepleDefine.DEEPLE_PARTS_NUM[2]);
        // eyeNo comes from an integer Random.Range, whose upper bound is excluded, and builds a
        // name such as Dpl_Eye_3 under the eye sprite folder.
        string texturePath = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Sprite_Dpl_Eye) +
                             "Dpl_Eye_" + eyeNo.ToString();
        Sprite eyeSprite = LoadResource.LoadAt<Sprite>(texturePath);
        // If the load fails, the eye keeps the sprite already set on the renderer.
        if (eyeSprite)
        {
            m_EyeSpriteR.sprite = eyeSprite;
        }

        // Only instances cloned from an object named Crawler_01 play their Animator at double
        // speed, because the check includes Unity's (Clone) suffix.
        if( this.gameObject.name == "Crawler_01(Clone)" )
        {
            Animator anim = this.GetComponent<Animator>();
            if( anim )
            {
                anim.speed = 2f;
            }
        }
    }

    // プロパティ
    public Transform HisTransform { get { return m_Transform; } }
    public float MoveSpeed          { get { return m_MoveSpeed; } }
}

public class CrawlerMove : State<AiCrawler>
{
    public CrawlerMove(AiCrawler owner) : base(owner)
    {
    }

    public override void Enter()
    {
    }


    public override void Execute()
    {
        // Positive Y in the transform's own space, so the crawler rises by MoveSpeed scaled by the
        // world speed each tick.
        Owner.HisTransform.Translate(0, Owner.MoveSpeed * SelnobexTime.GetWorldSpeed(), 0);
    }

    public override void Exit()
    {

    }
}

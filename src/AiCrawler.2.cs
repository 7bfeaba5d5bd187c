using UnityEngine;

/// <summary>
/// クローラー系に付与するスクリプト
/// </summary>
public partial class AiCrawler : StateObjectBase<AiCrawler, AiCrawler.State>
{
    public enum State
    {
        Move
    }

    public Transform HisTransform
    {
        get
        {
            return m_transform;
        }
    }
    public float MoveSpeed
    {
        get
        {
            return m_MoveSpeed;
        }
    }

    void Start()
    {
        stateList.Add(new CrawlerMove(this));
        stateMachine = new StateMachine<AiCrawler>();
        ChangeState(State.Move);
    }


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
        // Uses local space, so the heading follows the object's rotation. No difficulty scaling is
        // applied here.
        Owner.HisTransform.Translate(0, Owner.MoveSpeed * SelnobexTime.GetWorldSpeed(), 0);
    }

    public override void Exit()
    {

    }
}

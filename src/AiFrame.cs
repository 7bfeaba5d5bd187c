/*
 * Sets up a chain-and-head hazard with a random chain length on Start, then rotates it forever
 * with DOTween. The motion is either full spins or a back-and-forth swing. Difficulty scales the
 * time for one turn, and the head is placed at the end of the chain. One of two effect objects is
 * switched on to match the motion chosen. Nothing runs after Start; the looping tweens drive all
 * the motion.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// フレーム
/// </summary>
public class AiFrame : MonoBehaviour
{
    [SerializeField]
    private GameObject m_RotateParts;
    [SerializeField]
    private GameObject m_HeadObj;
    [SerializeField]
    private SpriteRenderer m_ChainRenderer;
    [SerializeField]
    private GameObject[] m_FrameEffect; // 0がグレート

    [SerializeField]
    [Header("チェーンの長さMin")]
    private float m_MinChain = 3f;
    [SerializeField]
    [Header("チェーンの長さMax")]
    private float m_MaxChain = 10f;
    [SerializeField]
    [Header("１周回るスピード")]
    private float m_TimeCompleteRotate = 6f;

	void Start ()
    {
        float speedRate = 1f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                speedRate = 1.1f;
                break;

            case DIFFICULTY.Hard:
                speedRate = 0.8f;
                break;
        }
        // This value is a duration, so Easy (1.1) slows the turn and Hard (0.8) speeds it up. For
        // example, 6 seconds becomes 4.8 on Hard.
        m_TimeCompleteRotate *= speedRate;

        // 長さ広げる
        float newChain = Random.Range(m_MinChain, m_MaxChain);
        // The sprite keeps a width of 2.56 while its height becomes the chain length. The head
        // sits at that same local height, so a roll of 7 gives a 7-unit chain with the head at y =
        // 7.
        m_ChainRenderer.size = new Vector2(2.56f, newChain);
        m_HeadObj.transform.localPosition = new Vector3(0f, newChain, 0f);

        // 逆サイドからスポーン
        int spinDir = Random.Range(0, 2);
        // spinDir ends up as -1 or 1. It sets the spin direction, and -1 also flips the head.
        if( spinDir == 0 )
        {
            spinDir = -1;
            m_HeadObj.transform.localRotation = Quaternion.Euler(0, 0, 180);
        }
         
        // Each motion has an even chance.
        bool isGuraG = Random.Range(0, 2) == 0;
        if( isGuraG )
        {
            m_FrameEffect[0].SetActive(true);
            // Each loop adds -360 times spinDir degrees with in-out easing, so spinDir -1 turns
            // +360 per loop. A loop count of -1 repeats without end.
            m_RotateParts.transform.DOLocalRotate(new Vector3(0, 0, -360 * spinDir), m_TimeCompleteRotate, RotateMode.WorldAxisAdd).SetEase(Ease.InOutQuad).SetLoops(-1);
        }
        else
        {
            m_FrameEffect[1].SetActive(true);
            Sequence aiFrameSeq = DOTween.Sequence();

            // The sequence starts the rotating part at 120 degrees and swings it to -120 over half
            // the turn time with the head at 180. It then swings back to 120 with the head at 0,
            // so one back-and-forth takes m_TimeCompleteRotate. These callbacks override the head
            // flip set from spinDir.
            aiFrameSeq.SetLoops(-1)
                .OnStart(() => { m_RotateParts.transform.localRotation = Quaternion.Euler(0, 0, 120); })
                .AppendCallback(() => { m_HeadObj.transform.localRotation = Quaternion.Euler(0, 0, 180); })
                .Append(m_RotateParts.transform.DOLocalRotate(new Vector3(0, 0, -120), m_TimeCompleteRotate / 2, RotateMode.Fast).SetEase(Ease.InOutQuad))
                .AppendCallback(() => { m_HeadObj.transform.localRotation = Quaternion.Euler(0, 0, 0); })
                .Append(m_RotateParts.transform.DOLocalRotate(new Vector3(0, 0, 120), m_TimeCompleteRotate / 2, RotateMode.Fast).SetEase(Ease.InOutQuad));
        }
	}
}

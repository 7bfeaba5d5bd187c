/*
 * Moves each assigned transform back and forth along X with endless linear DOTween paths,
 * alternating the direction between neighbouring objects.
 */
using UnityEngine;
using DG.Tweening;

public class MoveSideLoop : MonoBehaviour
{
    // 左右方向に移動させるオブジェの設定
    [SerializeField] private Transform[] m_MoveObjs = null;
    [SerializeField] private float[] m_TargetX = null;
    // Start is called before the first frame update
    void Start()
    {
        // Both arrays must be assigned, and m_TargetX needs at least two entries, which are read
        // as the two ends of the path.
        if (m_MoveObjs == null || m_TargetX == null)
        {
            return;
        }

        for (int i = 0; i < m_MoveObjs.Length; i++)
        {
            // 奇数番目は逆方向に動かす
            if( (i + 2) % 2 == 0 )
            {
                // Even indices go to m_TargetX[0] and then m_TargetX[1] over 10 seconds, keeping
                // the start Y and setting Z to 0; SetLoops(-1) repeats the path without end.
                m_MoveObjs[i].DOPath(new Vector3[]
                    {
                        new Vector3( m_TargetX[0], m_MoveObjs[i].position.y, 0),
                        new Vector3( m_TargetX[1], m_MoveObjs[i].position.y, 0)
                    }, 10.0f).SetEase(Ease.Linear)
                    .SetLoops(-1);
            }
            else
            {
                m_MoveObjs[i].DOPath(new Vector3[]
                    {
                        new Vector3( m_TargetX[1], m_MoveObjs[i].position.y, 0),
                        new Vector3( m_TargetX[0], m_MoveObjs[i].position.y, 0)
                    }, 10.0f).SetEase(Ease.Linear)
                    .SetLoops(-1);
            }
            
            
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

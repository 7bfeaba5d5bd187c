/*
 * Spins a target transform each frame by a fixed Euler step scaled by the world speed, optionally
 * with a random sign.
 */
using UnityEngine;

public class Rotater : MonoBehaviour
{
    [SerializeField]
    private Transform m_RotateTrans = null;
    [SerializeField]
    private bool m_RandomVect = true;
    [SerializeField]
    private Vector3 m_RotateValue = Vector3.zero;
    // Use this for initialization
    void Start()
    {
        // ランダム方向ならかける
        if (m_RandomVect)
        {
            // Range(0, 2) returns 0 or 1, so the direction flips half the time.
            if(Random.Range(0, 2) == 0)
            {
                m_RotateValue *= -1.0f;
            }
        }
    }


    // Update is called once per frame
    void LateUpdate()
    {
        if (!m_RotateTrans)
        {
            Destroy(this);
            return;
        }
        m_RotateTrans.Rotate(m_RotateValue * SelnobexTime.GetWorldSpeed());
    }
}

using UnityEngine;

/// <summary>
/// m_TargetTransf の位置 (x, y) に毎フレームついていく。z は自分のまま (カメラなど)
/// </summary>
public class FollowPos : MonoBehaviour
{
    public Transform m_TargetTransf;

    // 対象が動き終わった後に合わせる
    void LateUpdate()
    {
        if (m_TargetTransf == null) return;

        Vector3 pos = m_TargetTransf.position;
        pos.z = transform.position.z;
        transform.position = pos;
    }
}

using UnityEngine;

/// カメラから見て正面に回転させる
public class Billboarder : MonoBehaviour
{
    /// つらつら
    Transform m_Trans;

    /// より指定したい場合の値
    [SerializeField] private Vector3 m_LockRotation = Vector3.zero;



    private void Start()
    {
        // The transform is cached once and reused every frame.
        m_Trans = this.transform;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Sets world rotation to the fixed m_LockRotation after Update has run, so any parent
        // rotation does not change the facing.
        m_Trans.rotation = Quaternion.Euler( m_LockRotation );

    }
}

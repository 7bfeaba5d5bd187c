/*
 * Each LateUpdate it keeps this object under the player horizontally and counter-rotates it. It
 * copies the player's x position and sets its own local rotation to the negated Euler angles of
 * the player's local rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UnderRope : MonoBehaviour
{
    [SerializeField]
    private Transform m_PlayerTransf;
    [SerializeField]
    private Transform m_ThisTransf;

    private void LateUpdate()
    {
        // If the field was left empty, the transform is fetched here once.
        if (!m_ThisTransf)
        {
            m_ThisTransf = GetComponent<Transform>();
        }
        if (m_ThisTransf)
        {
            Vector3 _pos = m_ThisTransf.position;
            _pos.x = m_PlayerTransf.position.x;
            m_ThisTransf.position = _pos;

            // A player z angle of 30 degrees gives -30 here, the opposite tilt.
            float _x = -m_PlayerTransf.localRotation.eulerAngles.x;
            float _y = -m_PlayerTransf.localRotation.eulerAngles.y;
            float _z = -m_PlayerTransf.localRotation.eulerAngles.z;

            m_ThisTransf.localRotation = Quaternion.Euler(new Vector3(_x, _y, _z));
        }
    }
}

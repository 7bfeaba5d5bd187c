/*
 * Spins a spiked ball around the z axis at a rate set by StartSpikeBall, applied in every
 * LateUpdate and scaled by the world speed. Before the call the rate is zero, so nothing turns.
 */
using UnityEngine;

/*
 *  回転するトゲ鉄球 *
 */

public class SpikeBallAct : MonoBehaviour
{
    //回転しているか
    bool m_IsRotate = false;

    //一フレームの回転量
    Vector3 m_RotateSpeed = Vector3.zero;

    [SerializeField]
    private Transform m_RotateTrans;   //回転させるTransform

    [SerializeField]
    private GameObject m_SpikeObj;     //トゲのオブジェクト

    //基本の回転する速さ
    [SerializeField]
    private float m_BaseSpeedRotate = 50;

    //トゲ鉄球を開始する
    public void StartSpikeBall(float _value)
    {
        m_IsRotate = true;
        // _value scales the base rate, e.g. 2 with the default 50 gives 100 degrees per frame at
        // world speed 1.
        m_RotateSpeed = new Vector3(0, 0, m_BaseSpeedRotate * _value);
        m_SpikeObj.SetActive(true);
    }

    private void LateUpdate()
    {
        if (!m_RotateTrans)
        {
            // Without a target transform only this component is removed, not the game object.
            Destroy(this);
            return;
        }

        //回転させる
        m_RotateTrans.Rotate(m_RotateSpeed * SelnobexTime.GetWorldSpeed());
    }
}

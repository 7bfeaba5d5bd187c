/*
 * Keeps wall pieces around a target transform as it moves vertically. Each frame, a wall more than
 * m_UpperY above the target moves down 120 units, and one lower than m_LowerY moves up 120 units,
 * so the walls keep covering the view.
 */
using UnityEngine;

/*
 *  "Stage1_WallHelper"にアタッチしています *
 *  上限と下限になったらに見切れないように移動させるやつです *
 */

public class StageWallUpdater : MonoBehaviour
{
    [SerializeField]
    private Transform m_TargetTransf;   //一番最初に出すプレイヤー（の位置にいるもの）

    [SerializeField]
    private Transform[] m_WallTrasf;    //動かす壁リスト

    [SerializeField]
    private float m_UpperY;     //壁を移動させる上限値

    [SerializeField]
    private float m_LowerY;     //壁を移動させる下限値

    private void Update()
    {
        //リスト分動かす
        for(int i = 0; i < m_WallTrasf.Length ; i++)
        {
            //今のY軸
            float nowY = m_WallTrasf[i].position.y - m_TargetTransf.position.y;

            //プレイヤーを見下ろしないように調整
            if (nowY > m_UpperY)
            {
                // The new position also resets x and z to zero, and the same holds for the upward
                // move.
                m_WallTrasf[i].position = new Vector3(0, m_WallTrasf[i].position.y - 120);
            }
            //壁が見えないように調整
            else if (nowY < m_LowerY)
            {
                m_WallTrasf[i].position = new Vector3(0, m_WallTrasf[i].position.y + 120);
            }
        }
    }
}

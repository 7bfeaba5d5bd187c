/*
 * Removes chosen enemy kinds that overlap this terrain piece: a trigger contact with a collider
 * tagged "EnemyWeak" is traced to its EnemyCommonParam, and the enemy is destroyed if its number
 * is in m_KillEnemyArray. An empty array turns the check off.
 */
using UnityEngine;

public class GroundKillObj : MonoBehaviour
{
    [SerializeField]
    private EnemyNo[] m_KillEnemyArray = null;

    // 指定したパラメーターと当たった時にエネミーを削除する
    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (m_KillEnemyArray.Length <= 0)
        {
            return;
        }

        // 弱点属性ならば削除する
        if (_coll.tag == "EnemyWeak")
        {
            EnemyCommonParam enemy = _coll.GetComponent<EnemyCommonParam>();
            Transform trans = _coll.transform;

            // エネミーが見つからなかったら一つ上を見に行く
            while (!enemy)
            {
                trans = trans.transform.parent;
                if (!trans)
                {
                    return;
                }

                enemy = trans.GetComponent<EnemyCommonParam>();
            }

            if (enemy)
            {
                // Only enemy numbers listed in m_KillEnemyArray are removed; any other enemy is
                // left alone.
                bool isDead = (System.Array.IndexOf(m_KillEnemyArray, enemy.m_EnumyNo) != -1);

                // 消すエネミーだったら削除
                if (isDead)
                {
                    Destroy(enemy.gameObject);
                    Debug.Log("地形に隠れているモンスターを削除しました。" + enemy.m_EnumyNo);

                }
            }


        }
    }
}

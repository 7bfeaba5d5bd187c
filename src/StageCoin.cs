/*
 * Collects a coin once when a collider tagged Player enters its trigger: DiveManager is credited,
 * the coin effect plays here and the coin deactivates.
 */
using UnityEngine;

public class StageCoin : MonoBehaviour
{
    bool m_IsGot = false;

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (m_IsGot)
        {
            return;
        }

        if (_coll.gameObject.tag == "Player")
        {
            // Set first so that later overlaps are ignored.
            m_IsGot = true;

            //コイン取得
            DiveManager.I.GetCoin();

            //エフェクト表示
            EffectManager.I.PlayEffect(DIVE_EFFECT.Coin, transform.position);

            //削除
            gameObject.SetActive(false);
        }
    }
}

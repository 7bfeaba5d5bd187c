/*
 * Deals contact damage: when a collider tagged "Player" enters this trigger, the player takes
 * damage from this game object, then the optional UnityEvent runs. When m_NoActInPlayerInvisible
 * is set and the player is invisible, the contact is ignored completely and the event does not run
 * either.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 非裏エネミーの攻撃範囲に入った時、直接プレイヤーにダメージを与える
/// </summary>
public class EnemyAttackRange : MonoBehaviour
{
    [SerializeField]
    private UnityEvent m_CollEvent;

    [SerializeField]
    private bool m_NoActInPlayerInvisible = true;   // プレイヤーがバックパック・インビジブル開けている時に攻撃が入らないかどうか

    // 一定の範囲内に入ったらプレイヤーにダメージを与える
	private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.tag == "Player")
        {

            // バック開けてる場合は攻撃判定消す
            if(m_NoActInPlayerInvisible)
            {
                if (PlayerController.I.InvisibleNow)
                {
                    return;
                }
            }
          

            // プレイヤーにダメージを与える
            PlayerController.I.FuncDamage(gameObject);

            // The event runs only after damage has been applied.
            if (m_CollEvent != null)
            {
                m_CollEvent.Invoke();
            }
        }
    }
}

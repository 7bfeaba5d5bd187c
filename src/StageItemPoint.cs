/*
 * Handles a breakable crystal that adds one of its material ID (10 unless SetItemId changes it) to
 * the backpack when a player AttackRange or WeaponRange enters its trigger. It then plays the
 * burst and destroys itself once the effect's duration has passed. If it overlaps the Ground layer
 * instead, it is destroyed at once.
 */
using UnityEngine;

public class StageItemPoint : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem m_KirakiraEffect;

    [SerializeField]
    private ParticleSystem m_BombEffect;

    [SerializeField]
    private CircleCollider2D m_Collider;

    [SerializeField]
    private GameObject m_CrystalObj;

    //アイテムポイント取得時に入手する素材ID
    private uint m_ThisItemId = 10;

    public void SetItemId(uint _itemId)
    {
        m_ThisItemId = _itemId;
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        //プレイヤーの攻撃判定か
        bool isAttack = false;
        // Either component counts as a hit and is checked before the Ground layer. The collider is
        // disabled right away, so hits during the burst add no further items.
        isAttack = _coll.GetComponent<AttackRange>() != null || _coll.GetComponent<WeaponRange>() != null;

        //攻撃を受けた時
        if (isAttack)
        {
            //SEを鳴らす
            SoundMgr.I.PlaySe(SeType.BreakCrystal);

            //このオブジェクトを削除（判定）
            m_Collider.enabled = false;

            //マテリアルが取得できたようにする
            BackPackManager.I.AddItemToBackpack(m_ThisItemId, 1);

            //光っているエフェクトを切る
            m_KirakiraEffect.Stop();

            //爆発エフェクトを再生
            m_BombEffect.Play();

            //水晶削除
            m_CrystalObj.SetActive(false);

            //削除
            Destroy(gameObject, m_BombEffect.main.duration);
        }
        //被ってはいけないレイヤーに重なった時
        else if (_coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            Debug.Log("地形と被っています。削除します");
            Destroy(gameObject);
        }
    }
}

/*
 * Handles a crystal that reacts to attacks carried by a WeaponRange or AttackRange, with
 * WeaponRange checked first. A bomb draws a wonder effect from DiveManager and tints the burst
 * from white to that effect's color. It then disables its collider and destroys itself after the
 * burst. Other attack types only play a sound and shake it with a DOTween punch, and overlapping
 * the Ground layer destroys it.
 */
using UnityEngine;
using DG.Tweening;

/*
 *  爆弾で壊すと効果が得られる水晶 *
 */

public class StageWonderPoint : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem m_KirakiraEffect;

    [SerializeField]
    private ParticleSystem m_BombEffect;

    [SerializeField]
    private CircleCollider2D m_Collider;

    [SerializeField]
    private GameObject m_CrystalObj;

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        //地形と重なった時
        if (_coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            Debug.Log("地形と被っています。削除します");
            // Destroy takes effect at the end of the frame, so the checks below still run during
            // this call.
            Destroy(gameObject);
        }

        //攻撃方法
        ATTACK_TYPE getAttackType = ATTACK_TYPE.None;

        //当たった攻撃の種別
        WeaponRange weapon = _coll.GetComponent<WeaponRange>();
        if (weapon)
        {
            getAttackType = weapon.m_AttackType;
        }
        else
        {
            AttackRange attack = _coll.GetComponent<AttackRange>();
            if (attack)
            {
                getAttackType = attack.m_AttackType;
            }
            else
            {
                // Colliders with neither component are ignored.
                return;
            }
        }

        //爆弾で攻撃された時
        if (getAttackType == ATTACK_TYPE.Bomb)
        {
            //効果の種類を取得
            WONDER_TYPE type = DiveManager.I.GetWonder();

            //種類に合った色にする
            Color typeColor = new Color();
            // Other wonder types keep the default color with all components zero, so the burst
            // ranges from white to transparent black.
            switch (type)
            {
                case WONDER_TYPE.RecovHp:
                    typeColor = Color.red;
                    break;
                case WONDER_TYPE.RecovArmor:
                    typeColor = Color.gray;
                    break;
                case WONDER_TYPE.GetDep:
                    typeColor = Color.yellow;
                    break;
                case WONDER_TYPE.GetMemory:
                    typeColor = Color.blue;
                    break;
                default:
                    break;
            }

            //爆発エフェクトの色を設定
            var col = new ParticleSystem.MinMaxGradient();
            col.mode = ParticleSystemGradientMode.TwoColors;
            col.colorMin = Color.white;
            col.colorMax = typeColor;

            ParticleSystem.MainModule mainModule = m_BombEffect.main;
            // MainModule writes through to the particle system, so setting startColor on this copy
            // changes the effect.
            mainModule.startColor = col;

            //判定を切る
            m_Collider.enabled = false;

            //光っているエフェクトを切る
            m_KirakiraEffect.Stop();

            //爆発エフェクトを再生
            m_BombEffect.Play();

            //水晶削除
            m_CrystalObj.SetActive(false);

            //削除
            Destroy(gameObject, m_BombEffect.main.duration);
        }
        //爆弾以外で攻撃された時
        else
        {
            //SEを鳴らす
            SoundMgr.I.PlaySe(SeType.FakerBiting);

            //揺らす
            m_CrystalObj.transform.DOPunchPosition(new Vector3(0.2f, 0, 0), 0.5f, 10, 1f).SetUpdate(true);
        }
    }
}

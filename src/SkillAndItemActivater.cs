/*
 * Turns an item or skill's result type, value, duration and prefab name into an effect during a
 * dive. Simple types act directly or through BuffMgr, GameArchive or BackPackManager. The rest
 * spawn an ItemAct prefab at the player and pass it the value and duration. Invisibility is the
 * one timed effect kept here: this object counts it down in world time and then clears the
 * player's flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム・スキルの効果を発動する
/// </summary>
public class SkillAndItemActivater : MonoBehaviour
{
    public static SkillAndItemActivater I { get; private set; }

    // 透明化の残り時間
    private float m_InvisibleTimer;

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    private void Update()
    {
        if (m_InvisibleTimer > 0)
        {
            // Counts in world time, so slowed time also lengthens invisibility.
            m_InvisibleTimer -= SelnobexTime.GetWorldSpeed();
            if (m_InvisibleTimer <= 0)
            {
                PlayerController.I.InvisibleNow = false;
            }
        }
    }

    /// <summary>
    /// 効果の種類ごとに発動する。ItemAct系は Prefab/ItemAct/ のプレハブをプレイヤーの位置に生成して SetParam
    /// </summary>
    public void UseItemOrSkill(RESULT_TYPE _type, float _value, int _time, string _prefabName)
    {
        switch (_type)
        {
            case RESULT_TYPE.None:
                return;

            case RESULT_TYPE.AddItemSlot:
                // 店で買った時と同じく、効果値の分だけスロットを増やす
                for (int i = 0; i < _value; i++)
                {
                    GameArchive.I.GetSelectedDeepleParam().LevelUpParam(PARAMATER_UP_TYPE.BackPackSlot, 1);
                }
                // Only the parameters are saved, not the backpack, and the dive UI is then
                // refreshed to show the new slot count.
                LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, false);
                DiveManager.I.UpdateBackPackInfo();
                return;

            case RESULT_TYPE.RandomEffect:
                {
                    // ランダム効果以外の消費アイテムから1つ選んで発動
                    List<uint> itemList = GameArchive.I.GetConsumeItemList(true);
                    Entity_ItemParam.Param item = MasterData.I.GetItemParamFromId(itemList[Random.Range(0, itemList.Count)]);
                    // Recursing with the chosen item's own result type, value, time and prefab
                    // name dispatches it like a direct use.
                    UseItemOrSkill((RESULT_TYPE)item.ResultType, item.EffectValue, item.EffectTime, item.PrefabName);
                }
                return;

            case RESULT_TYPE.InvisibleMan:
                SoundMgr.I.PlaySe(SeType.HideDeeple);
                PlayerController.I.InvisibleNow = true;
                // A second use resets the remaining time to _time instead of adding to it.
                m_InvisibleTimer = _time;
                return;

            case RESULT_TYPE.CureDebuff:
                BuffMgr.I.CureDebuff();
                return;

            case RESULT_TYPE.SeeEnemy:
                BuffMgr.I.GetBuff(BUFF_TYPE.SeeEnemy, BUFF_DEBUFF.Buff, _value, _time);
                return;

            case RESULT_TYPE.FastCT:
                BuffMgr.I.GetBuff(BUFF_TYPE.SkillCt, BUFF_DEBUFF.Buff, _value, _time);
                return;

            case RESULT_TYPE.DownSpeed:
                BuffMgr.I.GetBuff(BUFF_TYPE.DownSpeed, BUFF_DEBUFF.Buff, _value, _time);
                return;

            case RESULT_TYPE.BombPunch:
                BuffMgr.I.GetBuff(BUFF_TYPE.BombPunch, BUFF_DEBUFF.Buff, _value, _time);
                return;

            case RESULT_TYPE.TransformItems:
                BackPackManager.I.TransformAllItems();
                DiveManager.I.DiveUi.m_TransformItemsEffect.Play();
                return;

            // それ以外は ItemAct* のプレハブ (PrefabName) で発動
            default:
                break;
        }

        // The prefab path is the Item_Prefab folder followed by _prefabName.
        GameObject prefab = LoadResource.LoadAt<GameObject>(ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.Item_Prefab) + _prefabName);
        if (!prefab)
        {
            Debug.LogError("アイテム効果のプレハブがありません " + _prefabName);
            return;
        }

        GameObject actObj = Instantiate(prefab, DiveManager.I.GetPlayerTransF().position, Quaternion.identity);
        ItemActBase act = actObj.GetComponent<ItemActBase>();
        // A prefab without an ItemActBase is destroyed right after spawning, so nothing is left in
        // the scene.
        if (!act)
        {
            Debug.LogError(_type + " の効果がまだ出来ていません " + _prefabName);
            Destroy(actObj);
            return;
        }

        // SetParam is the only data the spawned effect receives from here.
        act.SetParam(_value, _time);
    }
}

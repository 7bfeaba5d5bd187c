/*
 * Fills the item purchase popup from an item id and decides which buy buttons work: buying into
 * the backpack or into storage. Both start allowed and are then narrowed by the selected deeple's
 * state, its current stage, how full the backpack is and how full storage is, with backpack-type
 * items handled separately.
 */
using UnityEngine;
using UnityEngine.UI;

/// アイテム購入Wcall管理クラス
public class WcallBuyItem : MonoBehaviour
{

    /// 拡張画像
    [SerializeField] private Image m_ItemIcon;
    [SerializeField] private Text m_ItemName;
    [SerializeField] private Text m_ValueText;
    [SerializeField] private Text m_ItemDetail;

    // 背負い鞄へ
    [SerializeField] private Button m_BuyForBackpackButton;
    [SerializeField] private Shadow m_BuyForBackpackShadow;

    /// 資産倉庫へ
    [SerializeField] private Button m_BuyForStorageButton;
    [SerializeField] private Shadow m_BuyForStorageShadow;



    /// 購入wcallのステータス設定
    public void SetWcallItem(uint _itemId)
    {
        /// アイテムパラメータを取得する。
        Entity_ItemParam.Param param = MasterData.I.GetItemParamFromId(_itemId);
        if (param == null) return;


        // アイコン画像取得
        string path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.ITEM_ICON) + (param.IconFileName);
        // The icon path is the ITEM_ICON resource path followed by the item's icon file name.
        m_ItemIcon.sprite = LoadResource.LoadAt<Sprite>(path);

        // 言語設定 名前、詳細
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            m_ItemName.text = param.NameJp;
            m_ItemDetail.text = param.DetailJp;
        }
        else
        {
            m_ItemName.text = param.NameEn;
            m_ItemDetail.text = param.DetailEn;
        }
        // 購入コスト表示
        m_ValueText.text = param.BuyValue.ToString();


        /// 購入可能かどうかのチェック
        ITEM_TYPE type = (ITEM_TYPE) param.ItemType;

        /// バッグ最大容量
        int backpackMaxSlot = BackPackManager.I.m_CurrentBackPack.m_MaxSlot;


        bool backpackBuyOk = true;
        bool storageBuyOk = true;

        /// deepleパラメータ参照
        DeepleParamater deeple = GameArchive.I.GetSelectedDeepleParam();
        Entity_StageParam.Param stageparam = MasterData.I.GetStageParamFromId(deeple.m_CurrentStage);
        /// ロスト。しんでるか
        if (deeple.IsLost || deeple.IsDead || stageparam.Level != 1)
        {
            // Buying into the backpack needs a deeple that is neither lost nor dead and whose
            // current stage has Level 1; otherwise the full-backpack check is skipped.
            backpackBuyOk = false;
        }

        // バッグ容量、アイテム無しの状況では買えない
        else if (BackPackManager.I.m_CurrentBackPack.m_ItemList.Count >= backpackMaxSlot)
        {
            // Full when the item count reaches m_MaxSlot, for example 6 items in 6 slots.
            backpackBuyOk = false;
        }
        else
        {
            backpackBuyOk = true;
        }

        // Storage is checked regardless of the deeple's state.
        if (StorageMgr.I.MyStaroge.m_ItemList.Count >= StorageMgr.I.MyStaroge.m_MaxNum)
        {
            storageBuyOk = false;
        }
        else
        {
            storageBuyOk = true;
        }


        // 背負い鞄は、すでに持ってるならダメー、持っていない場合のみtrue
        if ( type == ITEM_TYPE.BackPack )
        {
            ///// 鞄の場合はスロット上昇数でさらに制限をつける
            if ( deeple.m_ParamUpLevelNum[(int)PARAMATER_UP_TYPE.BackPackSlot] >= DeepleDefine.PARAM_UP_LEVEL_MAX )
            {
                // Once the backpack-slot upgrade level reaches PARAM_UP_LEVEL_MAX, no further bag
                // can be bought.
                backpackBuyOk = false;
            }
            else
            {
                // A bag takes no slot, so only the lost, dead and away refusals still apply.
                backpackBuyOk = !deeple.IsLost && !deeple.IsDead && stageparam.Level == 1;
            }

            // 倉庫送りはダメー
            storageBuyOk = false;
        }


        // The price is only displayed; neither flag here depends on Dep.
        m_BuyForBackpackButton.interactable = backpackBuyOk;
        m_BuyForBackpackShadow.enabled = backpackBuyOk;

        // The storage button may be left unassigned, and then only the backpack button is updated.
        if (m_BuyForStorageButton)
        {
            m_BuyForStorageButton.interactable = storageBuyOk;
            m_BuyForStorageShadow.enabled = storageBuyOk;
        }

    }



}

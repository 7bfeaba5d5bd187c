/*
 * Holds the backpack of the deeple chosen in GameArchive during a dive and keeps the dive UI in
 * step with it. SetCurrentBackPack, which InitBackPackForDiveScene runs at dive start, points
 * m_CurrentBackPack at one of LocalDataMgr's three backpacks. The add, steal, transform and delete
 * methods then change its item list. Each change raises m_NeedUpdateBackPack; UpdateBackPack reads
 * that flag to refresh the item window, and IsChangedBackPack clears it once the UI has redrawn.
 * The class also loads and caches two prefabs for that window on first use, and sorts and saves a
 * deeple's backpack by item ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackPackManager : MonoBehaviour
{
    /// <summary> プレファブのリソースのデータ </summary>
    private GameObject m_DiveItemButtonRsc;
    private GameObject m_DiveItemIconRsc;

    //プロパティ
    public static BackPackManager I { get; private set; }

    /// <summary> バックパック </summary>
    public BackPack m_CurrentBackPack = new BackPack();

    /// <summary> 中のものが更新されたか </summary>
    private bool m_NeedUpdateBackPack = true;

    //ガーベージ
    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    // リセット
    public void ResetMe()
    {
        // A fresh empty backpack plus the raised flag makes the UI redraw. Clearing the two prefab
        // fields makes the getters load them again on their next use.
        m_CurrentBackPack = new BackPack();
        m_NeedUpdateBackPack = true;

        // リソースデータリセット
        m_DiveItemButtonRsc = null;
        m_DiveItemIconRsc = null;
    }

    // ダイブ開始時に呼ぶ
    public void InitBackPackForDiveScene()
    {
        // 現在使っているバックパックの参照を習得
        SetCurrentBackPack();

        // バックパックがMAXだったら演出を呼ぶ
        if (m_CurrentBackPack.m_ItemList.Count >= m_CurrentBackPack.m_MaxSlot)
        {
            DiveManager.I.DiveUi.m_BackPackMaxEffect.Play();
        }

        //中身を更新
        DiveManager.I.DiveUi.BackPack.UpdateItemList();
    }

    //プロパティから現在選択しているデープルのBackPackを取得
    //使う度に呼ばなくても良いように
    public void SetCurrentBackPack()
    {
        //ここでダイブシーンの最初なのでデープルNoを参考にリストを取得
        switch (GameArchive.I.m_SelectedDeepleNo)
        {
            // For NONE or an unknown value, m_CurrentBackPack keeps whatever it held before.
            case DeepleNo.NONE:
            default:
                //ここに制御が入ることはないはず
                break;
            case DeepleNo.DEEPLE_01:
                m_CurrentBackPack = LocalDataMgr.I.m_BackPack01;
                break;
            case DeepleNo.DEEPLE_02:
                m_CurrentBackPack = LocalDataMgr.I.m_BackPack02;
                break;
            case DeepleNo.DEEPLE_03:
                m_CurrentBackPack = LocalDataMgr.I.m_BackPack03;
                break;
        }
    }

    //アイテムリストに変化があったらダイブUIのアイテムウィンドウに
    public void UpdateBackPack()
    {
        // This only pushes to the item window when something changed since the UI last called
        // IsChangedBackPack. It does not clear the flag itself.
        if (m_NeedUpdateBackPack)
        {
            DiveManager.I.DiveUi.BackPack.UpdateItemList();
        }
    }

    /// <summary> アイテムを取得 </summary>
    public void AddItemToBackpack(uint _itemId, uint _num = 1)
    {
        // A full backpack ignores the pickup entirely, with no animation, sound or count update.
        // Each accepted call adds a new element even when an element with the same ID already
        // exists, so one item can take several slots.
        if (m_CurrentBackPack.m_ItemList.Count >= m_CurrentBackPack.m_MaxSlot)
        {
            Debug.Log("これ以上もてません");
            return;
        }

        // 取得アニメーション
        DiveManager.I.DiveUi.GetItemIcon.PlayGetItemAnim(_itemId);
        SoundMgr.I.PlaySe(SeType.GetItem, 1F, 1F, 0);

        //アイテムマスターから参照して、バックパックに格納
        BackpackElement newElement = new BackpackElement(_itemId, _num);

        //バックパックに入れる(クランプしない)
        m_CurrentBackPack.m_ItemList.Add(newElement);

        m_NeedUpdateBackPack = true;

        //バックパックにいるアイテムの数を更新
        DiveManager.I.UpdateBackPackInfo();

        //バックパックが満タンだとこの時点で演出を呼ぶ
        if (m_CurrentBackPack.m_ItemList.Count >= m_CurrentBackPack.m_MaxSlot)
        {
            // Count is checked again after the add, so the full effect plays on the pickup that
            // fills the last slot; with m_MaxSlot 5 that is the fifth item.
            DiveManager.I.DiveUi.m_BackPackMaxEffect.Play();
        }
    }

    /// <summary> バックパックからアイテムを盗まれる処理 </summary>
    public uint StealItem(bool _loveHoney = true)
    {
        // バックパックに一つもアイテムがなかったらやめる
        if (m_CurrentBackPack.m_ItemList.Count <= 0)
        {
            // An empty backpack returns 0 and changes nothing.
            return 0;
        }

        int stolenIndex = 0;
        uint itemId = 0;

        //愛の蜂蜜を優先的に取得するパターン
        bool hitItem = false;

        // With _loveHoney set, the first element whose ID is 3 is taken. Otherwise, or when none
        // is found, an index is picked uniformly, since int Random.Range excludes its upper bound.
        if (_loveHoney)
        {
            for (int i = 0; i < m_CurrentBackPack.m_ItemList.Count; i++)
            {
                if (m_CurrentBackPack.m_ItemList[i].ItemId == 3)
                {
                    stolenIndex = i;
                    itemId = 3;
                    hitItem = true;
                    break;
                }
            }
        }

        if (!hitItem)
        {
            //該当するアイテムがない場合は、ランダムで取得
            stolenIndex = Random.Range(0, m_CurrentBackPack.m_ItemList.Count);
            itemId = m_CurrentBackPack.m_ItemList[stolenIndex].ItemId;
        }

        //バックパックから削除
        m_CurrentBackPack.m_ItemList.RemoveAt(stolenIndex);

        //リストに変更があったので更新フラグ設定
        m_NeedUpdateBackPack = true;

        //バックパックの満タンエフェクトを止める
        DiveManager.I.DiveUi.m_BackPackMaxEffect.Stop();

        //数を更新して返す
        DiveManager.I.UpdateBackPackInfo();

        // The whole element is removed whatever its Num, and the returned ID is the ID of that
        // removed element.
        return itemId;
    }

    /// <summary> バックパック内の全のアイテムをランダムで変換する </summary>
    public void TransformAllItems()
    {
        List<uint> candidateIds = new List<uint>();

        // Candidates are master item IDs from 1 to param.Count - 1. Items with GetInStage 0 and
        // items of the transform-items result type are skipped, so no item is turned into another
        // transformer.
        for (uint i = 1; i < MasterData.I.GetAllItemParam().param.Count; ++i)
        {
            //ステージで使えるアイテムだけ
            if (MasterData.I.GetItemParamFromId(i).GetInStage == 0)
            {
                continue;
            }

            //リザインカウント
            if (MasterData.I.GetItemParamFromId(i).ResultType == (int)RESULT_TYPE.TransformItems)
            {
                continue;
            }

            candidateIds.Add(i);
        }

        for (int i = 0; i < m_CurrentBackPack.m_ItemList.Count; ++i)
        {
            // Only ItemId is replaced. Each element keeps its Num, and the list length stays the
            // same.
            m_CurrentBackPack.m_ItemList[i].ItemId = candidateIds[Random.Range(0, candidateIds.Count)];
        }

        m_NeedUpdateBackPack = true;

        //セーブ
        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, false, true);
    }

    /// <summary> アイテムを削除 </summary>
    public void DeleteItemFromBackpack(int _itemListNo, uint _num = 1)
    {
        //エフェクトを消しておく
        if (DiveManager.I.DiveUi.m_BackPackMaxEffect.isPlaying)
        {
            DiveManager.I.DiveUi.m_BackPackMaxEffect.Stop();
        }

        // The full effect is stopped before the empty check, so it stops even when nothing is
        // removed.
        if (m_CurrentBackPack.m_ItemList.Count <= 0)
        {
            return;
        }

        // リストから直接削除
        // ちゃんとしたクランプは1以下だったら、値を減らすをせず削除
        if (m_CurrentBackPack.m_ItemList[_itemListNo].Num > _num)
        {
            // A Num above _num is reduced; otherwise the element is removed. Num 3 with _num 1
            // leaves 2, while Num 1 with _num 1, or Num 2 with _num 5, removes the element.
            m_CurrentBackPack.m_ItemList[_itemListNo].Num -= _num;
        }
        // 要素の削除
        else
        {
            m_CurrentBackPack.m_ItemList.RemoveAt(_itemListNo);
        }

        // リストを変更した。
        m_NeedUpdateBackPack = true;
    }

    // UIに中身を更新したことを伝える
    public void IsChangedBackPack()
    {
        m_NeedUpdateBackPack = false;
    }

    //リソースロード
    //アイテムウィンドウで使うボタンリソースのやつ
    public GameObject DiveItemButtonRsc
    {
        // The ! test uses Unity's object null check, so the prefab loads on first access and is
        // then cached. If loading fails, an error is logged, null is returned and the next access
        // tries again.
        get
        {
            //データがなかったら
            if (!m_DiveItemButtonRsc)
            {
                m_DiveItemButtonRsc = LoadResource.LoadAt<GameObject>(ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.DIVE_ITEM_BUTTON));

                //読み込めてなかったら
                if (!m_DiveItemButtonRsc)
                {
                    Debug.LogError("ボタンリソースがありません");
                }
            }

            //リソースを返す
            return m_DiveItemButtonRsc;
        }
    }

    //リソースロード
    //アイテムウィンドウで使うアイコンボタンリソースのやつ
    public GameObject DiveItemIconRsc
    {
        get
        {
            //データがなかったら
            if (!m_DiveItemIconRsc)
            {
                // This uses the same load-on-first-access caching as DiveItemButtonRsc, but for
                // the item icon prefab.
                m_DiveItemIconRsc = LoadResource.LoadAt<GameObject>(ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.ITEM_ICON_PREFAB));

                //読み込めてなかったら
                if (!m_DiveItemIconRsc)
                {
                    Debug.LogError("アイコンリソースがありません");
                }
            }

            //リソースを返す
            return m_DiveItemIconRsc;
        }
    }

    /// <summary> バックパックをアイテムIDで並び替え。 </summary>
    public void SortBackPack(DeepleNo _deepleNo)
    {
        BackPack deepleBackPack = new BackPack();

        switch (_deepleNo)
        {
            // NONE or an unknown value returns without sorting or saving.
            case DeepleNo.NONE:
            default:
                return;
            case DeepleNo.DEEPLE_01:
                deepleBackPack = LocalDataMgr.I.m_BackPack01;
                break;
            case DeepleNo.DEEPLE_02:
                deepleBackPack = LocalDataMgr.I.m_BackPack02;
                break;
            case DeepleNo.DEEPLE_03:
                deepleBackPack = LocalDataMgr.I.m_BackPack03;
                break;
        }

        //データを並び替え
        deepleBackPack.m_ItemList.Sort(CompareByItemID);

        //やったのでセーブ
        LocalDataMgr.I.SaveDeepleData(_deepleNo, false, true);
    }

    /// <summary> 並び替え用 </summary>
    private int CompareByItemID(BackpackElement a, BackpackElement b)
    {
        // Elements are ordered by ascending ID. The uint difference wraps and is cast to int, so
        // for a=2 and b=5 the wrapped 4294967293 becomes -3 and a sorts first.
        return (int)(a.ItemId - b.ItemId);
    }
}

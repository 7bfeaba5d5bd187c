/*
 * Moves items between persistent storage and the current backpack, and can also add, count and
 * sort storage items. Storage is reached through MyStaroge, which reads and writes LocalDataMgr's
 * m_Storage. Each move adds a single-count element on one side and then removes an element by
 * index on the other. Adds and moves save only when asked, while sorting always saves.
 */
using UnityEngine;

public class StorageMgr : MonoBehaviour
{
    public static StorageMgr I { get; private set; }
    /// <summary>
    /// The first instance wins. A later instance removes only this component.
    /// </summary>
    private void Awake()
    {
        //すでに、別のインスタンスが存在していたら、自身を抹消する
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }
    /// <summary>
    /// ローカルのデータマネージャーからストレージを取得
    /// </summary>
    public Storage MyStaroge
    {
        get { return LocalDataMgr.I.m_Storage; }
        set { LocalDataMgr.I.m_Storage = value; }
    }
    /// <summary>
    /// 倉庫にアイテムを入れる
    /// </summary>
    /// <param name="_itemId"></param>
    /// <param name="_willSave"></param>
    public void AddItemToStorage(uint _itemId, bool _willSave)
    {
        //アイテム数を越えていたら処理を終了
        if (MyStaroge.m_ItemList.Count >= MyStaroge.m_MaxNum)
        {
            // Capacity counts list elements, not their summed Num, so a full list rejects the add
            // and nothing is saved.
            Debug.Log("倉庫アイテムがいっぱいです");
            return;
        }
        //追加するアイテムのエレメントを生成
        MyStaroge.m_ItemList.Add(new BackpackElement(_itemId, 1));
        //保存をするかどうか
        if (_willSave)
        {
            //倉庫を保存
            LocalDataMgr.I.Save(LOCAL_DATA.STORAGE);
        }
    }
    /// <summary>
    /// バックパックから倉庫にアイテムを移す
    /// </summary>
    /// <param name="_itemNo"></param>
    /// <param name="_itemId"></param>
    /// <param name="_willSave"></param>
    public void MoveItemToStrage(int _itemNo, uint _itemId, bool _willSave)
    {
        //容量オーバーなら処理を飛ばす
        if (MyStaroge.m_ItemList.Count >= MyStaroge.m_MaxNum)
        {
            // When storage is full nothing changes. Otherwise the new storage element is built
            // from _itemId while the backpack element at _itemNo is removed, so the two must refer
            // to the same item.
            Debug.Log("倉庫アイテムがいっぱいです");
            return;
        }
        //倉庫にアイテムを追加
        MyStaroge.m_ItemList.Add(new BackpackElement(_itemId, 1));
        //バックパックからアイテムを削除
        BackPackManager.I.m_CurrentBackPack.m_ItemList.RemoveAt(_itemNo);
        //保存する場合は倉庫とシミュレータの球を保存
        if (_willSave)
        {
            //倉庫を保存
            LocalDataMgr.I.Save(LOCAL_DATA.STORAGE);
            //シミュレータを保存
            LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, false, true);
        }
    }
    /// <summary>
    /// 倉庫からバックパックにアイテムを移す
    /// </summary>
    /// <param name="_itemNo"></param>
    /// <param name="_itemId"></param>
    /// <param name="_willSave"></param>
    public void MoveItemToBackPack(int _itemNo, uint _itemId, bool _willSave)
    {
        //容量オーバーなら処理を飛ばす
        if (BackPackManager.I.m_CurrentBackPack.m_ItemList.Count >= BackPackManager.I.m_CurrentBackPack.m_MaxSlot)
        {
            // Capacity is the backpack's element count against m_MaxSlot. When it is full nothing
            // changes, and otherwise _itemNo picks the storage element to remove.
            Debug.Log("鞄のアイテムがいっぱいです");
            return;
        }
        //バックパックにアイテムを追加
        BackPackManager.I.m_CurrentBackPack.m_ItemList.Add(new BackpackElement(_itemId, 1));
        //倉庫からアイテムを削除
        MyStaroge.m_ItemList.RemoveAt(_itemNo);
        //保存する場合は倉庫とシミュレータの球を保存
        if (_willSave)
        {
            //倉庫を保存
            LocalDataMgr.I.Save(LOCAL_DATA.STORAGE);
            //シミュレータを保存
            LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, false, true);
        }
    }
    /// <summary>
    /// 倉庫のアイテムの総数を返す
    /// </summary>
    /// <returns></returns>
    public uint StorageNum()
    {
        // Sums each element's Num, so the total can exceed the element count. For example, counts
        // 1, 3 and 2 give 6.
        uint _allNum = 0;
        for (int i = 0; i < MyStaroge.m_ItemList.Count; ++i)
        {
            _allNum += MyStaroge.m_ItemList[i].Num;
        }
        return _allNum;
    }
    /// <summary>
    /// アイテムをソートして並べなおす
    /// </summary>
    public void SortStorageItem()
    {
        // Sorts in place by ascending item id and always saves storage afterward.
        MyStaroge.m_ItemList.Sort(CompareByItemID);
        LocalDataMgr.I.Save(LOCAL_DATA.STORAGE);

    }
    private int CompareByItemID(BackpackElement a, BackpackElement b)
    {
        // Returns a negative value when a's id is smaller. For example, ids 3 and 7 give -4, which
        // places 3 first.
        return (int)a.ItemId - (int)b.ItemId;
    }
}

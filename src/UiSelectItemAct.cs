/*
 * Fills an item detail panel from master data for the given item id, choosing which action buttons
 * to show by item type and which texts to use by region. Visible opens or closes the panel with
 * unscaled-time UI tweens.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム使用演出
/// </summary>
public class UiSelectItemAct : MonoBehaviour
{
    [SerializeField]
    private GameObject m_PanelObj;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_DetailText;
    [SerializeField]
    private GameObject m_DropButtonObj;         //ドロップボタンオブジェクト
    [SerializeField]
    private GameObject m_UseButton;             //使うボタンオブジェクト

    /// <summary>
    /// アイテム情報をセットする
    /// </summary>
    /// <param name="_itemId">Item identifier.</param>
    public void SetItemInfo( uint _itemId )
    {
        // The result is used without a null check, so the id must exist in master data.
        var param = MasterData.I.GetItemParamFromId( _itemId );

        //使用ボタン非表示
        m_UseButton.SetActive( false );
        // Both buttons are hidden first, then shown again by type. Use is shown only for
        // ConsumeDive. Drop is shown for every type except BackPack, so a ConsumeDive item shows
        // both and a BackPack item shows neither.
        m_DropButtonObj.SetActive( false );

        //アイテムが消費かアイテム消費だったらUSEを表示
        if ( param.ItemType == (int)ITEM_TYPE.ConsumeDive )
        {
            m_UseButton.SetActive( true );
        }

        //ドロップ不可だったらドロップボタンを非表示
        if ( param.ItemType != (int)ITEM_TYPE.BackPack )
        {
            m_DropButtonObj.SetActive(true);
        }
        
        // Only the JAPANESE region gets the Jp texts; every other region gets English.
        if ( GameArchive.I.RegionCode == REGION.JAPANESE )
        {
            m_NameText.text = param.NameJp;
            m_DetailText.text = param.DetailJp;
        }
        else
        {
            m_NameText.text = param.NameEn;
            m_DetailText.text = param.DetailEn;
        }
    }

    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="_visible">If set to <c>true</c> visible.</param>
    public void Visible( bool _visible )
    {
        if ( _visible )
        {
            UITweener.OpenUiUnscaledTime( m_PanelObj.transform, 0 );
        }
        else
        {
            UITweener.CloseUiUnscaledTime( m_PanelObj.transform, 0 );
        }
    }
}

/*
 * Gathers references to the dive screen's UI parts and effects into one component, so other code
 * can reach them through it. Some references are private inspector fields exposed through
 * read-only properties; the rest are public fields assigned in the inspector. The class contains
 * no logic of its own, only these references.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 各UIクラスを纏めてバインド(仲介)するクラス
/// </summary>
public class UiClassBinder : MonoBehaviour
{
    //HPを管理するクラス
    [SerializeField, Header("HP表示")]
    private PlayerHp m_PlayerHp;
    /// <summary>
    /// Read-only from outside; the reference can only be assigned through the serialized field.
    /// </summary>
    public PlayerHp PlayerHp
    {
        get { return m_PlayerHp; }
    }

    //ダイブのイントロ演出
    [SerializeField, Header("イントロ表示")]
    private DiveIntro m_DiveIntro;
    public DiveIntro DiveIntro
    {
        get { return m_DiveIntro; }
    }

    /// <summary>
    /// Starts as an array of three empty slots.
    /// </summary>
    public SpriteRenderer[] m_HandSprite = new SpriteRenderer[3];

    public GameObject m_BackPackButton;
    /// <summary>
    /// 潜行画面中のアイテム管理クラス
    /// </summary>
    [SerializeField, Header("バックパック")]
    private UiBackpack m_UiBackPack;
    public UiBackpack BackPack
    {
        get { return m_UiBackPack; }
    }
    //ポーズボタン表示処理
    public GameObject m_PauseButton;

    /// <summary>
    /// 手に入れたアイテムの演出
    /// </summary>
    [SerializeField, Header("アイテム取得演出")]
    private GetItemIcon m_GetItemIcon;
    public GetItemIcon GetItemIcon
    {
        get { return m_GetItemIcon; }
    }

    //花火オブジェクト
    public GameObject m_FireWorksObj;
    /// <summary>
    /// Particle effect shown in connection with the backpack being at its maximum.
    /// </summary>
    public ParticleSystem m_BackPackMaxEffect;
    //ダイブ終了時のUiクラス
    public UiDiveResult m_UiDiveResult;
    //スキルの経験値バーを動かすクラス
    public UiSkillExp m_UiSkillExp;
    //アイテムを使用した時にアイテム画像を映し出して拡大しキラーン！！ってするクラス
    public UiSelectItemAct m_UiSelectItemAct;
    public UiStaminaBar m_UiStaminaBar;
    //スキルのCTを表示するUI
    public UiSkillPanel m_UiSkillPanel;

    //深度表示のUI
    public GetDepInDive m_GetDepInDive;

    /// <summary>
    /// バックパック画面での棚の内容量を表すText
    /// </summary>
    public Text m_HaveItemNumText;

    /// <summary>
    /// 潜行画面中のアイテムボタンの上に表示されている現在のスロット数
    /// </summary>
    public Text m_ItemSlotNum;

    /// <summary>
    /// スキル無効状態のエフェクト
    /// </summary>
    public ParticleSystem m_PreventSkillEffect;
    public ParticleSystem m_PreventPunchEffect;
    /// <summary>
    /// アイテム無効の状態のエフェクト
    /// </summary>
    public ParticleSystem m_PreventItemEffect;
    /// <summary>
    /// チャームのエフェクト
    /// </summary>
    public ParticleSystem m_CharmedEffect;
    /// <summary>
    /// かなしばり中に減算代わりに表示される
    /// </summary>
    public Transform m_PreventItemIcon;
    public ParticleSystem m_FastCtEffect;
    public ParticleSystem m_DeDebuffEffect;
    public ParticleSystem m_DownSpeedEffect;

    //プレイヤーの持つレンジ
    public AttackRange m_PunchRange;
    //変化パネルを揷せつゅした時のエフェクト
    public ParticleSystem m_TransformItemsEffect;
    public GameObject m_CounterVolt;
    public GameObject m_BlindEffect;
    /// <summary>
    /// StageManager reads a field of this name through DiveManager.I.DiveUi and uses its transform
    /// as the custom simulation space for stage particle effects.
    /// </summary>
    public GameObject m_SlowFollowPlayerObj;
    public UiBossAttack m_UiBossAttack;
    public UiSimulatorIntro m_UiSimulatorIntro;
}

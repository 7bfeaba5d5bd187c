/// <summary>
/// One flag per tutorial step, all false in new save data. m_Dive and m_DiveCtrl share a summary
/// but are separate flags.
/// </summary>
[System.Serializable]
public class TutorialData
{
    /// <summary>
    /// 拠点
    /// </summary>
    public bool m_Base = false;
    /// <summary>
    /// 操作・デープル
    /// </summary>
    public bool m_CtrlDeepleInBase = false;
    /// <summary>
    /// 資金潜行
    /// </summary>
    public bool m_Map = false;
    /// <summary>
    /// 突撃フェーズ(ステージのみ)
    /// </summary>
    public bool m_Dive = false;
    /// <summary>
    /// 突撃フェーズ(ステージのみ)
    /// </summary>
    public bool m_DiveCtrl = false;
    /// <summary>
    /// バックパック・
    /// </summary>
    public bool m_BackPackInBase = false;
    /// <summary>
    /// スキルセット
    /// </summary>
    public bool m_SetSkill = false;
    /// <summary>
    /// 新規機能解禁
    /// </summary>
    public bool m_UnlockSystem = false;

    /// <summary>
    /// ショップ解禁
    /// </summary>
    public bool m_ShoppingInBase = false;
    /// <summary>
    /// スキル解禁
    /// </summary>
    public bool m_SkillMaster = false;
    /// <summary>
    /// アーマーの説明
    /// </summary>
    public bool m_Armor = false;

    /// <summary>
    /// メモリーシステム解禁
    /// </summary>
    public bool m_MemoryMachine = false;
    /// <summary>
    /// デープルの説明
    /// </summary>
    public bool m_RescueDeeple = false;

    /// <summary>
    /// シミュレータ説明
    /// </summary>
    public bool m_SimDeeple = false;
}

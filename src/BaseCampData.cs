using System.Collections.Generic;

/// <summary>
/// Saved base camp state (LOCAL_DATA.BASECAMP_DATA). The field initializers are the values for a
/// fresh save.
/// </summary>
[System.Serializable]
public class BaseCampData
{
    // ショップ知識レベル: shop rows 0..4 give the 5 ids the shop's 5 slots draw from
    public int m_LevelShopMaster = 4;
    // スキル知識レベル: skill row 0 gives the first skill on sale
    public int m_LevelSkillMaster = 0;

    // ショップの商品と売り切れ
    public uint[] m_SellItemIdList = new uint[5];
    public bool[] m_SoldItem = new bool[5];

    // スキル講習の商品と売り切れ
    public int m_SellSkillId;
    public bool m_SoldSkill;

    // システム採用者
    public DeepleParamater[] m_RecommendDParams = { new DeepleParamater(), new DeepleParamater() };

    // 鍛冶屋のアーマー
    public List<ArmorData> m_SellArmorList = new List<ArmorData>();

    // 拠点で受け取るプレゼント
    public List<RewardData> m_PresentList = new List<RewardData>();

    // 長老の話を聞いたか
    public bool m_AlreadyEldersTalk = false;
}

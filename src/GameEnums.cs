// 言語。PlayerPrefs に int で保存し、0 以下は未保存
public enum REGION
{
    NONE = 0,
    JAPANESE,
    OTHER,
}

// レビュー依頼画面の状態
public enum REVIEW_STATE
{
    Later = 1,
    Never,
}

public enum BUFF_DEBUFF
{
    Buff,
    Debuff,
}

// TalentCard の成功・失敗画像の番号
public enum CARD_SPRITE
{
    SUCCESS,
    FAILURE,
}

// メモリーの種類。m_MemoryTalent, m_MemorySkill, m_MemoryItem の順
public enum DiveMemoryType
{
    Talent,
    Skill,
    Item,
}

/*
 * Shows the icons of the equipped skills, read from DiveManager's diving player parameters.
 * Passive skills are tinted gray, and each sprite is copied to a matching dummy image. SetIcon
 * fills every slot from the list, while SetIconIndex sets one slot from a given skill id.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// スキルパネル
/// </summary>
public class UiSkillPanel : MonoBehaviour
{
    /// <summary>
    /// Paired by index with m_DummySkillIconImages; the loop runs to this array's Length, so the
    /// dummy array and the set list need at least as many entries.
    /// </summary>
    [SerializeField]
    private Image[] m_SkillIconImages;      //スキルのアイコン
    [SerializeField]
    private Image[] m_DummySkillIconImages; //使われなかったスキルのアイコン

    /// <summary>
    /// セットしてあるスキルのアイコンを表示させる
    /// </summary>
    public void SetIcon()
    {
        var setList = DiveManager.I.DivingPlayerParam.m_SetSkillList;
        for ( int i = 0 ; i < m_SkillIconImages.Length ; i++ )
        {
            // A skill id of 0 hides both the main and dummy image for that slot.
            if ( 0 == setList[i] )
            {
                m_SkillIconImages[i].gameObject.SetActive(false);
                m_DummySkillIconImages[i].gameObject.SetActive(false);
            }
            var param = MasterData.I.GetSkillParamFromId( setList[i] );

            // The tint goes on the main image only: gray for Passive skills, white for all others.
            // The dummy images are never tinted here.
            if ( (int)SKILL_TYPE.Passive == param.SkillType )
            {
                m_SkillIconImages[i].color = Color.gray;
            }
            else
            {
                m_SkillIconImages[i].color = Color.white;
            }

            var sprite = SkillDefine.GetSkillSprite( param.Id );
            // With no sprite the slot keeps its previous sprite, though its color has already been
            // updated.
            if ( null == sprite )
            {
                continue;
            }
            m_SkillIconImages[i].sprite = sprite;
            m_DummySkillIconImages[i].sprite = sprite;
        }
    }

    /// <summary>
    /// 指定インデックスにスキルアイコンをセットする
    /// </summary>
    public void SetIconIndex( int _id, int _index )
    {
        // Same rules as one pass of SetIcon's loop: _id is the skill id, and _index picks the slot
        // in both image arrays.
        if ( 0 == _id )
        {
            m_SkillIconImages[_index].gameObject.SetActive(false);
            m_DummySkillIconImages[_index].gameObject.SetActive(false);
        }
        var param = MasterData.I.GetSkillParamFromId( _id );

        if ( (int)SKILL_TYPE.Passive == param.SkillType )
        {
            m_SkillIconImages[_index].color = Color.gray;
        }
        else
        {
            m_SkillIconImages[_index].color = Color.white;
        }

        var sprite = SkillDefine.GetSkillSprite( param.Id );
        if ( null == sprite )
        {
            // Leaves the slot's earlier sprite in place when the skill has no sprite.
            return;
        }
        m_SkillIconImages[_index].sprite = sprite;
        m_DummySkillIconImages[_index].sprite = sprite;
    }
}

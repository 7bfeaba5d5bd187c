/*
 * Fills the skill learning popup from a skill id and sets whether the learn button works. Learning
 * needs a deeple that is neither lost nor dead, on a Level 1 stage, with the skill below its max
 * level and enough Dep; CanLearnByCrystal records the same checks without the Dep one.
 */
using UnityEngine;
using UnityEngine.UI;

/// スキル習得Wcall管理クラス
public class WcallLearnSkill : MonoBehaviour
{

    /// 拡張画像
    [SerializeField] private Image m_SkillIcon;
    [SerializeField] private Text m_SkillName;
    [SerializeField] private Text m_ValueText;
    [SerializeField] private Text m_SkillDetail;

    // 習得ボタン
    [SerializeField] private Button m_LearnButton;
    [SerializeField] private Shadow m_LearnButtonShadow;

    /// Depが足りない以外は習得できるか（クリスタルでの習得もこれに従う）
    public bool CanLearnByCrystal { get; private set; }


    /// 購入wcallのステータス設定
    public void SetWcallLearnSkill(int _skillId)
    {
        /// スキルパラメータを取得する。
        Entity_SkillParam.Param param = MasterData.I.GetSkillParamFromId( _skillId );
        if (param == null) return;



        /// カテゴリ別ですね。未習得、習得済み、MAXですね
        // アイコン画像取得
        m_SkillIcon.sprite = SkillDefine.GetSkillSprite(_skillId);

        // 言語設定 名前、詳細
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            m_SkillName.text = param.NameJp;
            m_SkillDetail.text = param.DetailJp;
        }
        else
        {
            m_SkillName.text = param.NameEn;
            m_SkillDetail.text = param.DetailEn;
        }
        // 購入コスト表示
        m_ValueText.text = param.BuyValue.ToString();



        /// 購入可能かどうかのチェック
        /// deepleパラメータ参照
        bool learnOk = true;
        // Reset on each call that finds the skill, before any check.
        CanLearnByCrystal = false;
        DeepleParamater deeple = GameArchive.I.GetSelectedDeepleParam();
        Entity_StageParam.Param stageparam = MasterData.I.GetStageParamFromId(deeple.m_CurrentStage);
        /// ロスト。しんでるか  拠点ではないか
        if (deeple.IsLost || deeple.IsDead || stageparam.Level != 1)
        {
            learnOk = false;
        }
        else
        {
            int level = GameArchive.I.GetSelectedDeepleSkillLevel(_skillId);

            /// 最大レベルならでけませーん
            if ( level >= param.Max_Lv )
            {
                learnOk = false;
                // At max level the description is replaced by the mastered message, and neither
                // flag is set.
                SkillIsMaxLevel();
            }
            /// おかね足りないパーターン
            else
            {
                CanLearnByCrystal = true;
                // With Dep 300 and BuyValue 500, CanLearnByCrystal is true but the learn button
                // stays off.
                learnOk = LocalDataMgr.I.m_GameData.Dep >= param.BuyValue;
            }
        }

        m_LearnButton.interactable = learnOk;
        m_LearnButtonShadow.enabled = learnOk;
    }




    /// <summary>
    /// Overwrites the detail text with a mastered message for the region; SetWcallLearnSkill calls
    /// it after filling the normal description.
    /// </summary>
    public void SkillIsMaxLevel()
    {
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            m_SkillDetail.text = "MAXレベルまで習得しています";
        }
        else
        {
            m_SkillDetail.text = "This skill has mastered !";
        }
    }






}

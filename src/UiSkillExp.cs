using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// スキル使用演出UI
/// </summary>
public class UiSkillExp : MonoBehaviour
{
    [SerializeField]
    private Image m_ExpBarImage;                 //経験値ゲージ
    [SerializeField]
    private GameObject m_MainPanel;              //メインパネル

    /// <summary>
    /// ゲージ割合表示用プロパティ
    /// </summary>
    private float m_rate;                        //ゲージ割合
    public float Rate
    { 
        get
        {
            return m_rate;
        }
        set
        {
            m_rate = value;
            // Every write, including each tween step, goes straight to the bar's fill.
            m_ExpBarImage.fillAmount = m_rate;
        }
    }

    /// <summary>
    /// 経験値ゲージのセットアップ
    /// </summary>
    public void SetExpBar( int _DeepleLevel, int _earnedExpInStage )
    {
        // The bar shows progress inside the current level. For example, NextExp 100 for the
        // previous level, 250 for this level and 175 total exp gives (175 - 100) / (250 - 100) =
        // 0.5.
        int lowerExp = MasterData.I.GetLevelParamFromLevel( _DeepleLevel - 1 ).NextExp;      //直前までに必要な経験値
        int nextExp  = MasterData.I.GetLevelParamFromLevel( _DeepleLevel ).NextExp;          //次レベルまでに必要な経験値

        int currentExp = DiveManager.I.DivingPlayerParam.m_Exp + _earnedExpInStage;     //現在の経験値

        // 現在の経験値から割合を出す
        float expInLevel = currentExp - lowerExp;
        // expInLevel is a float, so this is a float division, not an integer one.
        float currentRate = expInLevel / ( nextExp - lowerExp );

        // ゲージを伸ばす
        DOTween.To( ()=> Rate, x => Rate = x, currentRate, 0.5f );
    }

    /// <summary>
    /// メインパネルを開ける
    /// </summary>
    /// <param name="_act"></param>
    public void VisibleMainPanel( bool _act )
    {
        m_MainPanel.SetActive( _act );
    }
}

/*
 * Fills in and plays the dive intro banner: SetIntroText writes the depth, layer and sector texts
 * in Japanese or English, AnimStart plays the intro clip, and AnimEnd reports its end to
 * DiveMainFlow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class DiveIntro : MonoBehaviour
{
    [SerializeField,Header("階層のText")]
    private Text m_LayerText;

    [SerializeField,Header("区画のTextf")]
    private Text m_LevelText;

    [SerializeField]
    private Text m_MaterText;

    [SerializeField,Header("IntroAnimator")]
    private Animator m_DiveIntroAnimator;

    public void SetIntroText(int _layer, int _level, int _mater)
    {
        #region エンドレスモード

        if(DiveManager.I.DivingPlayerParam.m_IsEndlessDive)
        {
            // In endless mode the passed depth is replaced by the selected diver's DeepScore when
            // one is selected, and the layer number gives way to a fixed title.
            DeepleParamater endlessParam = GameArchive.I.GetSelectedDeepleParam();

            if(endlessParam != null)
            {
                _mater = (int)endlessParam.m_DeepScore;
            }

            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                m_MaterText.text = "地上より " + _mater + "m . . . .";
                m_LayerText.text = "死窟";
            }
            else
            {
                m_MaterText.text = _mater + "m from the ground";
                m_LayerText.text = "DEATH CAVE";
            }

            m_LayerText.alignment = TextAnchor.MiddleCenter;
            m_LevelText.text = string.Empty;
        }
        else if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            m_MaterText.text = "地上より " + _mater + "m . . . .";
            m_LayerText.text = "　" + _layer + "層";
            m_LevelText.text = "第" + _level + "区　";            
        }
        else
        {
            m_MaterText.text = _mater + "m from the ground";
            // Layer 3, sector 2 at 120 m reads " LAYER 3", "SECTOR 2 " and "120m from the ground".
            m_LayerText.text = " LAYER " + _layer;
            m_LevelText.text = "SECTOR " + _level + " ";
        }
        #endregion
    }

    public void AnimStart()
    {
        m_DiveIntroAnimator.Play("DiveIntroStart");
    }

    public void AnimEnd()
    {
        DiveMainFlow.I.RcvEndIntroAnim();
    }
}

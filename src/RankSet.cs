/*
 * Fills one ranking row from LocalDataMgr's saved ranker list; _rankNo is a zero-based index, and
 * a row past the end of the list shows dashes in place of a name and depth.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankSet : MonoBehaviour
{
    [SerializeField] private Text m_NameText = default;
    [SerializeField] private Text m_DeepScoreText = default;
    public void SetScore(int _rankNo)
    {
        if (_rankNo >= LocalDataMgr.I.m_RankingData.m_RankerDeepleParam.Count)
        {
            m_NameText.text = "------";
            m_DeepScoreText.text = "------ m";
            return;
        }

        DeepleParamater param = LocalDataMgr.I.m_RankingData.m_RankerDeepleParam[_rankNo];
        m_NameText.text =  param.m_Name;
        m_DeepScoreText.text = param.m_DeepScore + " m";
    }
}

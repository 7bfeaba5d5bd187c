/*
 * Queues two dialog lines about a random talent: an opener, then either the talent's Japanese name
 * and description joined into one sentence, or its English description with the placeholder
 * replaced by the name.
 */
using UnityEngine;

/// DEEPLEトークにする

public static class DeepleTalentDialog
{
    /// 才能カタログ限定会話パターン

    /// 完全に頭の中にある素材をまとめるだけのもの
    /// こんな才能あったんだー？とか
    /// なんだそれ？とか
    public static void PlayTalentRandmoDialog()
    {
        // Unity's integer Random.Range excludes its maximum, so only ids 1 through count-1 can be
        // picked.
        uint indexRnd = (uint)Random.Range(1, MasterData.I.GetAllTalentParam().param.Count );
        Entity_TalentParam.Param param = MasterData.I.GetTalentParamFromId(indexRnd);


        // 日本語
        if (GameArchive.I.RegionIsJapan())
        {
            CommonDialog.I.AddText("そういえば・・・", 2.0f);
            string text = param.NameJp + "と知られるDeepleは\n" + param.DetailJp + "らしいぞ";
            CommonDialog.I.AddText( text,  5.0f);
        }
        else
        {
            CommonDialog.I.AddText("I heard that....", 2.0f);
            string text = param.DetailEn;
            text = text.Replace("xxTalentxx", param.NameEn);
            CommonDialog.I.AddText( text, 5.0f);
        }


    }
}

/*
 * Drives the deeple status panel and its dismissal confirmation. SetDeepleAndOpen fills the fields
 * from a DeepleParamater, either the selected one or a passed-in record that shows a death log
 * instead of the dismiss button, and ends by calling SetStatsBar, which also plays the open
 * animation. The filter's raycastTarget becomes true only when the open fade finishes, and
 * OpenDismissPanel treats that as the sign that the panel is fully open. m_WcallingDismissNow
 * tracks whether the confirmation is showing; PushedDismissButton wipes the selected deeple,
 * charges the fee, saves and returns to the base camp scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// deepleステータスと解雇への導線
public class DeepleStatusUi : MonoBehaviour
{

    /// 参照する予定のオブジェクト　＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    /// メインパネル
    [SerializeField] private Transform m_MainPanel;
    /// おうちの
    [SerializeField] private Image m_Filter;

    /// パーセントバーね
    [SerializeField] private StatsBar[] m_StatsBar;

    /// Deepleの差し込み処理スクリプト
    [SerializeField] private DeepleSpriteSetter m_SpriteSetter;

    /// アーマースキル小セットアップ
    [SerializeField] private Image m_NoArmorSkillImage;    // アーマースキル小の画像
    [SerializeField] private Image m_ArmorSkillImage;      // アーマースキル小の画像
    [SerializeField] private Text m_ArmorSkillLvText;      // アーマースキル小のレベル


    // deepleデータ
    [SerializeField] private Text m_NameText;
    [SerializeField] private Text m_LevelText;
    [SerializeField] private Image m_ExpBar;          // 経験値バーちゃん
    [SerializeField] private Text m_NowHpText;
    [SerializeField] private Text m_MaxHpText;
    [SerializeField] private Text m_NowArmorText;
    [SerializeField] private Text m_ItemNumInBackpack;
    [SerializeField] private Text m_BackPackMaxSlot;

    // 潜行スコア

    [SerializeField] private Text m_ScoreText;
    [SerializeField] private Text m_KillScoreText;


    // 所持才能
    [SerializeField] private Text[] m_TalentText;

    /// 今の難易度
    [SerializeField] private Image m_DifficultyImage;
    [SerializeField] private Text m_DifficultyText;
    /// <summary>
    /// Indexed by the integer value of the deeple's m_MyDifficulty.
    /// </summary>
    [SerializeField] private Color[] m_DifficultyColor;
    /// 才能色
    [SerializeField] private Color[] m_TalentColor;

    /// 解雇の場合のつながり
    private bool m_WcallingDismissNow = false;
    [SerializeField] private GameObject m_DismissButton;
    [SerializeField] private CanvasGroup m_DismissCanvasG;
    [SerializeField] private Button m_ButtonDismissOk;
    [SerializeField] private Shadow m_DismissButtonShadow;

    [SerializeField] private GameObject m_DeathLogObj;      // 依頼でやられたときの
    [SerializeField] private Text m_DethLogText;            // ログ



    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    /// DEEPLE ステータスを開く　&画面を開く
    /// _deepleParamを引っ張ってきたら別のでっぷるのを開く
    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    public void SetDeepleAndOpen( DeepleParamater _deepleParam=null )
    {

        /// 引数Null なら　⇒　探索中優先　でっぷる情報を表示
        if (_deepleParam == null)
        {
            // でっぷる取得
            _deepleParam = GameArchive.I.GetSelectedDeepleParam();
            // With no argument the selected deeple is shown, and only this case offers dismissal
            // and hides the death log.
            m_DismissButton.SetActive(true);
            m_DeathLogObj.SetActive(false);
        }
        // 引数あり　⇒　そのでっぷるを表示
        // ただし一時的な部分が表示される感じなので、記録中のナンバーと合わせてはいけない
        else
        {
            // A passed-in deeple gets no dismiss button; its death log is built from the id of the
            // enemy that killed it and its gender.
            m_DismissButton.SetActive(false);

            string log = GameArchive.I.GetDeathLog(_deepleParam.m_EnemyIdKillHim, _deepleParam.m_Gender);
            m_DethLogText.text = log;
            m_DeathLogObj.SetActive(true);
        }

        /// ================== .
        /// 見た目データ参照して画像書き換えるのとカバンのアレ
        m_SpriteSetter.SetSprite(_deepleParam.m_LooksArray, _deepleParam.m_BackPackColor);



        // 外部アーマースキルぼたん
        if (_deepleParam.m_ArmorData.m_ArmorSkill.Count > 0)
        {
            // Only the first armor skill is shown, with its icon and level; an empty list shows
            // the no-skill image and a blank level.
            m_ArmorSkillImage.sprite = SkillDefine.GetSkillSprite(_deepleParam.m_ArmorData.m_ArmorSkill[0].id);
            m_ArmorSkillImage.enabled = true;
            m_NoArmorSkillImage.enabled = false;

            // レベル表示
            int lv = _deepleParam.m_ArmorData.m_ArmorSkill[0].level;
            m_ArmorSkillLvText.text = "Lv." + lv;
        }
        else
        {
            m_ArmorSkillImage.enabled = false;
            m_NoArmorSkillImage.enabled = true;

            // レベルブランク
            m_ArmorSkillLvText.text = string.Empty;
        }



        // 難易度
        switch ( _deepleParam.m_DummyMyDifficulty )
        {
            // The letter comes from m_DummyMyDifficulty, with any value other than Easy or Hard
            // showing N, while the image color below is picked from m_MyDifficulty.
            case DIFFICULTY.Easy:
                m_DifficultyText.text = "E";
                break;
            default:
                m_DifficultyText.text = "N";
                break;
            case DIFFICULTY.Hard:
                m_DifficultyText.text = "H";
                break;
        }
        m_DifficultyImage.color = m_DifficultyColor[(int)_deepleParam.m_MyDifficulty];


        /// ======================
        /// でっぷる選択中参照
        BackPack backPack = BackPackManager.I.m_CurrentBackPack;

        m_NameText.text = _deepleParam.m_Name;
        m_LevelText.text = "Lv." + _deepleParam.m_Level;


        /// 経験値バーの長さ情報
        /// 次の経験値まで覚えておいて、今のレベルスタートまでの経験値も取っておいて
        /// float型に長さスタートをひきまして、次レベルもひいて
        /// 両項目の割合を取れば…！　小数第三点まで取れるよね？
        int currentLvstartExp = MasterData.I.GetLevelParamFromLevel(_deepleParam.m_Level - 1).NextExp;
        int nextLvstartExp = MasterData.I.GetLevelParamFromLevel(_deepleParam.m_Level).NextExp;
        // expInLevel is float, so the division below is not integer division.
        float expInLevel = _deepleParam.m_Exp - currentLvstartExp;
        float expRate = expInLevel / (nextLvstartExp - currentLvstartExp);

        m_ExpBar.fillAmount = expRate;

        // にくたい
        m_NowHpText.text = _deepleParam.m_NowHp.ToString();
        /// 上限表示
        m_MaxHpText.text = _deepleParam.BaseParam.Hp.ToString();

        // アーマー耐久値
        m_NowArmorText.text = _deepleParam.m_ArmorData.m_Durability.ToString();

        // These counts come from BackPackManager's current backpack rather than from _deepleParam,
        // so they are the same whichever deeple is shown.
        m_ItemNumInBackpack.text = backPack.m_ItemList.Count.ToString();
        m_BackPackMaxSlot.text  = backPack.m_MaxSlot.ToString();


        m_ScoreText.text = _deepleParam.m_DeepScore.ToString() + " m";
        m_KillScoreText.text = _deepleParam.m_KillEnemy.ToString();


        /// 保持才能名
        for (int i = 0; i < m_TalentText.Length; i++)
        {
            // Each talent text slot shows the name of the matching talent id in the region's
            // language; slots beyond the deeple's talent count are blanked.
            if ( i < _deepleParam.m_TalentList.Count )
            {
                //設定
                string name = string.Empty;
                var talent = MasterData.I.GetTalentParamFromId(_deepleParam.m_TalentList[i]);
                if (talent != null)
                {
                    if (GameArchive.I.RegionCode == REGION.JAPANESE)
                    {
                        name = talent.NameJp;
                    }
                    else
                    {
                        name = talent.NameEn;
                    }
                }
                m_TalentText[i].text = name;

                /// 才能のタイプで色を変える
                int type = talent.Type - 1;
                // Talent Type starts at 1, so Type 1 picks m_TalentColor[0].
                m_TalentText[i].color = m_TalentColor[type];

            }
            else
            {
                m_TalentText[i].text = string.Empty;
            }


        }


        // SetStatsBar both fills the stat bars and starts the open animation, so it has to stay
        // the last step here.
        SetStatsBar(_deepleParam);

    }



    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    /// ステータス数値を入れて伸ばしてみる
    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    private void SetStatsBar( DeepleParamater _deepleParam )
    {
        // Bar i shows stat (PARAMATER_UP_TYPE)i, so m_StatsBar, both name arrays and
        // ParamaterUpValues must follow that enum's order.
        for( int i = 0; i < m_StatsBar.Length; i++ )
        {
            string statsName;
            float minus;
            float plus;

            if ( GameArchive.I.RegionCode == REGION.JAPANESE )
            {
                statsName = DeepleDefine.PARAMATER_IMAGE_NAME_JP[i];
            }
            else
            {
                statsName = DeepleDefine.PARAMATER_IMAGE_NAME_EN[i];
            }

            /// パラメータを破壊しない。しかし上昇数値をデータに合わせて紐付ける
            float fillAmountForGainParamter = 0;
            // The gain is the stat's distance from its starting value: HP and stamina minus their
            // defaults, rate stats minus 1.0, and slot count and punch length as stored, since
            // they are additions.
            switch ((PARAMATER_UP_TYPE)i)
            {
                /// 体力
                case PARAMATER_UP_TYPE.MaxHp:
                    fillAmountForGainParamter = _deepleParam.BaseParam.Hp - DeepleDefine.DEFAULT_HP;
                    break;
                case PARAMATER_UP_TYPE.MaxStamina:
                    fillAmountForGainParamter = _deepleParam.BaseParam.Stamina - DeepleDefine.DEFAULT_STAMINA;
                    break;
                case PARAMATER_UP_TYPE.DownSpeed:
                    fillAmountForGainParamter = _deepleParam.BaseParam.DownSpeedRate - 1.0f;
                    break;
                case PARAMATER_UP_TYPE.UpSpeed:
                    fillAmountForGainParamter = _deepleParam.BaseParam.UpSpeedRate - 1.0f;
                    break;
                case PARAMATER_UP_TYPE.RopeTech:
                    fillAmountForGainParamter = _deepleParam.BaseParam.RopeTech - 1.0f;
                    break;
                case PARAMATER_UP_TYPE.BackPackSlot:
                    fillAmountForGainParamter = _deepleParam.BaseParam.AddBackPackSlot;
                    break;
                case PARAMATER_UP_TYPE.ExpRate:
                    fillAmountForGainParamter = _deepleParam.BaseParam.AddRateExp - 1.0f;
                    break;
                case PARAMATER_UP_TYPE.ItemDropRate:
                    fillAmountForGainParamter = _deepleParam.BaseParam.AddDropItemRate - 1.0f;
                    break;
                case PARAMATER_UP_TYPE.CoolTimeRate:
                    fillAmountForGainParamter = _deepleParam.BaseParam.CoolTimeRate - 1.0f;
                    break;
                case PARAMATER_UP_TYPE.NightViewSize:
                    fillAmountForGainParamter = _deepleParam.BaseParam.NightViewSize - 1.0f;
                    break;
                case PARAMATER_UP_TYPE.PunchLength:
                    fillAmountForGainParamter = _deepleParam.BaseParam.AddPunchLength;
                    break;
            }

            /// 上昇率データ　ー方向
            float maxRate_P = DeepleDefine.ParamaterUpValues[i] * 20f;
            // The plus bar is full at 20 times ParamaterUpValues[i] above the start, and the minus
            // bar at 10 times it below.
            float maxRate_M = DeepleDefine.ParamaterUpValues[i] * -10f;

            /// マイナスかプラスかで処理を分ける
            //　データがマイナスなら（仮にMaxRateを-10っとする。−８／-10＝-0.8f ってか？）
            if( fillAmountForGainParamter < 0 )
            {
                plus = 0;
                // Both numbers are negative here, so the fill is positive: with an up value of
                // 0.05, a rate of 0.8 gives -0.2 / -0.5 = 0.4.
                minus = fillAmountForGainParamter / maxRate_M;
            }
            else
            {
                minus = 0;
                // With an up value of 0.05 and a rate of 1.5, 0.5 / 1.0 = 0.5 fills half the plus
                // bar; a gain of zero leaves both bars empty.
                plus = fillAmountForGainParamter / maxRate_P;
            }
            m_StatsBar[ i ].m_StatsText.text = statsName;
            m_StatsBar[ i ].m_PlusBar.fillAmount = plus;
            m_StatsBar[ i ].m_MinusBar.fillAmount = minus;

        }



        // Open animation: the filter is visible but not tappable and the panel starts at scale 0;
        // running tweens on both are killed so a close still in progress cannot disable the filter
        // afterwards.
        SoundMgr.I.PlaySe(SeType.OpenPanel);
        m_Filter.raycastTarget = false;
        m_Filter.enabled = true;
        m_MainPanel.localScale = Vector2.zero;

        m_MainPanel.DOKill();
        m_Filter.DOKill();

        /// 「DEEPLEデータ参照」== Filterのターゲットがオンになる
        m_MainPanel.DOScale(1.0f, 0.3f).SetUpdate(true);
        // raycastTarget turns on only after the 0.3-second fade, which lets taps reach the filter
        // and lets OpenDismissPanel proceed.
        m_Filter.DOFade(0.8f, 0.3f).SetUpdate(true).OnComplete(()=> { m_Filter.raycastTarget = true; });
    }
    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    /// SE　「DEEPLEデータ参照」が閉じる場合はraycastTargetをオフに
    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    public void ClosePanel()
    {
        // 開かれた解雇
        if( m_WcallingDismissNow )
        {
            // An open dismissal confirmation is closed first, so its flag and CanvasGroup do not
            // stay active behind the closed panel.
            CloseDismissPanel();
        }

        SoundMgr.I.PlaySe(SeType.ClosePanel);
        // Raycasts drop at once; the filter image is disabled only when the fade-out completes.
        m_Filter.raycastTarget = false;
        m_MainPanel.DOScale(0, 0.3f).SetUpdate(true);
        m_Filter.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() => { m_Filter.enabled = false; });
    }



    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    /// 「DEEPLE解雇確認」を開く
    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    public void OpenDismissPanel()
    {
        // Refused while the confirmation is already showing, or before the open fade has turned on
        // the filter's raycasts.
        if (m_WcallingDismissNow)
        {
            return;
        }
        if ( !m_Filter.raycastTarget )
        {
            return;
        }


        // The confirmation opens even when Dep is below the fee, but its OK button is then not
        // interactable and loses its shadow; this is the only affordability check before
        // PushedDismissButton.
        if (LocalDataMgr.I.m_GameData.Dep >= CommonDefine.COST_DISMISS_DEEPLE)
        {
            m_ButtonDismissOk.interactable = true;
            m_DismissButtonShadow.enabled = true;
        }
        else
        {
            m_ButtonDismissOk.interactable = false;
            m_DismissButtonShadow.enabled = false;
        }

        
        SoundMgr.I.PlaySe( SeType.Button_Act);
        m_WcallingDismissNow = true;
        // The group accepts input only after the 0.3-second fade-in finishes.
        m_DismissCanvasG.DOFade(1.0f, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            m_DismissCanvasG.interactable = true;
            m_DismissCanvasG.blocksRaycasts = true;
        });
    }


    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    /// 「DEEPLE解雇確認」に記録されたボタンがおされた
    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    public void PushedDismissButton()
    {
        // 呼ばれて無ければ
        if ( !m_WcallingDismissNow )
        {
            // Acts only while the confirmation is open; the flag is cleared before anything else,
            // so a second press does nothing.
            return;
        }

        /// 呼ばれたフラグを解除
        m_WcallingDismissNow = false;
        

        // SE
        SoundMgr.I.PlaySe( SeType.Elevator);
        SoundMgr.I.PlaySe( SeType.Button_Buy);

        /// 解雇したでっぷるを空にする
        GameArchive.I.SetDeepleParamater(GameArchive.I.m_SelectedDeepleNo, new DeepleParamater() );
        // The slot has just been replaced by a fresh DeepleParamater, so these flags land on
        // whatever GetSelectedDeepleParam now returns for that slot.
        GameArchive.I.GetSelectedDeepleParam().IsLost = false;
        GameArchive.I.GetSelectedDeepleParam().IsDead = true;

        // The slot's backpack items are cleared too, then the fee is taken from Dep.
        GameArchive.I.GetBackPackData(GameArchive.I.m_SelectedDeepleNo).m_ItemList.Clear();

        // 解雇費用を払う
        GameArchive.I.AddDep( -CommonDefine.COST_DISMISS_DEEPLE );


        /// ⇒　きえたうえで保存する ユーザー情報のほうも変動する可能性があるから一応
        LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );
        // Game data and the slot's deeple data are saved before the scene change back to the base
        // camp.
        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, true);

        /// おうちに帰る
        SceneSelecter.I.ChangeScene( SCENE.BASE_CAMP, 1.0f, false );


    }



    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    /// 「DEEPLE解雇確認」キャンセルボタンがおされた
    /// ＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
    public void CloseDismissPanel()
    {
        // 呼ばれて無ければ
        if (!m_WcallingDismissNow)
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Cancel);

        /// 呼ばれたフラグを解除さんね
        m_WcallingDismissNow = false;
        // Input is cut at once, before the 0.3-second fade-out, so the buttons cannot be pressed
        // while fading.
        m_DismissCanvasG.interactable = false;
        m_DismissCanvasG.blocksRaycasts = false;
        m_DismissCanvasG.DOFade(0, 0.3f).SetUpdate(true);
    }



}

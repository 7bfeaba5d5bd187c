/*
 * Shows and hides the simulator pause overlay, a singleton with a black filter and a main panel.
 * Opening kills any running filter tween, enables the filter and fades it to 0.8. Closing fades it
 * to 0 and disables it once the fade ends. All tweens run on unscaled time, so they play whatever
 * Time.timeScale is.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// シミュレーター用ポーズ画面
/// </summary>
public class UiSimulatorPause : MonoBehaviour
{
    [SerializeField]
    private Transform m_MainPanel;       //メインパネル
    [SerializeField]
    private Image m_Filter;              //黒いフィルター

    // 単例
    public static UiSimulatorPause I { get; private set; }

    void Awake()
    {
        if ( null != I )
        {
            Destroy(this);
            return;
        }
        I = this;
    }

    /// <summary>
    /// メインパネルを開く
    /// </summary>
    public void OpenMainPanel()
    {
        SoundMgr.I.PlaySe(SeType.OpenPanel);
        // フィルタの設定
        m_Filter.DOKill();
        // The DOKill just above stops an unfinished close fade, whose OnComplete would otherwise
        // switch the filter off after it has been reopened.
        m_Filter.enabled = true;
        m_Filter.DOFade( 0.8f, 0.3f ).SetUpdate( true );
        //メインパネルを開ける
        UITweener.OpenUiUnscaledTime( m_MainPanel, 0 );
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void CloseMainPanel()
    {
        // The filter stays enabled for the 0.3 s fade and is disabled only in OnComplete.
        SoundMgr.I.PlaySe(SeType.ClosePanel);
        //フィルタの設定
        m_Filter.DOFade(0, 0.3f).SetUpdate(true).OnComplete(()=>
        {
            m_Filter.enabled = false;
        });
        //メインパネルを閉じる
        UITweener.CloseUiUnscaledTime( m_MainPanel, 0 );
    }
}

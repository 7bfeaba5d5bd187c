using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class AdMobReward : MonoBehaviour
{
    //宣言必須
    //リワード表示用
    private RewardBasedVideoAd rewardBasedVideo;
    //リワード表示時に行われる処理。seの再生やvibrationなど
    private Action rewardedHandler;
    private Action m_EndRewardHandler;
    //広告を表示できない時の処理
    public Action m_NotAlreadyAction;
    private AdRequest adRequest;

    [Header("iOS版のアプリID")]
    public string m_IosAppId = string.Empty;
    [Header("Android版のアプリID")]
    public string m_AndroidAppId = string.Empty;

    //宣言必須
    [SerializeField][Header("iOS版動画リワードのUnitId")]
    //管理画面で発行するid。iphone版アプリ側で入力するid
    private string m_IosRewardAdUnitId = string.Empty;
    [SerializeField][Header("Android版動画リワードのUnitId")]
    //管理画面で発行するid。andoroid版アプリ側で入力するid
    private string m_AndroidRewardAdUnitId = string.Empty;
    
    [SerializeField][Header("テスト用デバイスID")]
    //テスト用デバイスIDを入力する。これで確認できる広告を運用前に確認できる
    public string m_TextDeviceId01 = string.Empty;
    [SerializeField]
    public string m_TextDeviceId02 = string.Empty;
    [SerializeField]
    public string m_TextDeviceId03 = string.Empty;
    [SerializeField]
    public string m_TextDeviceId04 = string.Empty;

    //機種によって変える必要があるので、入力した値を入れておく変数
    private string m_RewardAdUnitId = string.Empty;

    //自身参照用
    public static AdMobReward I { get; private set; }

    private void Awake()
    {
        //ガーベージ
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    // Use this for initialization
    private void Start()
    {
        string appId = string.Empty;

#if UNITY_IPHONE
        appId = m_IosAppId;
        m_RewardAdUnitId = m_IosRewardAdUnitId;
#elif UNITY_ANDROID
        appId = m_AndroidAppId;
        m_RewardAdUnitId = m_AndroidRewardAdUnitId;
#endif
        //広告SDKを初期化
        MobileAds.Initialize(appId);

        //使用する広告タイプ
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        //広告を読み込む
        AdRequestAndLoad();
    }

    /// <summary>
    /// 広告をリクエスト＆ロードする(遅れるので、早めに読んでおいて)
    /// </summary>
    public void AdRequestAndLoad()
    {
        //テスト用デバイスを登録してリクエストを作成
        this.adRequest = new AdRequest.Builder()
                    .AddExtra("npa", "1")   // 非パーソナライズド広告の Extra
                    .AddTestDevice("SIMULATOR")
                    .AddTestDevice(m_TextDeviceId01)
                    .AddTestDevice(m_TextDeviceId02)
                    .AddTestDevice(m_TextDeviceId03)
                    .AddTestDevice(m_TextDeviceId04)
                    .Build();

        //広告のイベントを登録（一度だけ）
        if (!rewardBasedEventHandlersSet)
        {
            this.rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            this.rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            this.rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            this.rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
            rewardBasedEventHandlersSet = true;
        }
        RewardBasedVideoAd.Instance.LoadAd(adRequest, this.m_RewardAdUnitId);
    }

    /// <summary> リワードを表示する </summary>
    public void Show(Action handler, Action _notAlreadyAct = null)
    {
        m_NotAlreadyAction = _notAlreadyAct;

        if (m_RewardAdUnitId == string.Empty)
        {
            handler();
            m_EndRewardHandler();
            return;
        }

        if (this.rewardBasedVideo.IsLoaded())
        {
            //視聴許可時に行われる処理をセットしサウンドを止める
            this.rewardedHandler = handler;
            SoundMgr.I.FadeVolOffBgmAndEnv(0.5f);

            //広告を表示する
            this.rewardBasedVideo.Show();
        }
        else
        {
            Debug.Log("広告がロードされていません。再度リクエストします。");
            //広告を取得できていない時の処理
            if (GameArchive.I.RegionIsJapan())
            {
            CommonDialog.I.AddText("すみません。広告を読み込めていません。", 3F);
            }
            else
            {
            CommonDialog.I.AddText("Sorry, It can't load Ad Video now.", 3F);
            }

            // 広告を見れなかった時の処理
            if (m_NotAlreadyAction != null)
            {
                m_NotAlreadyAction();
            }
            else
            {
                m_EndRewardHandler();
            }

            // 広告再ロード
            AdRequestAndLoad();
        }            
    }
    /// <summary>
    /// 広告を見終わった後の処理を登録
    /// </summary>
    public void SetEndRewardedHandler(Action handler)
    {
        this.m_EndRewardHandler = handler;
    }

    #region Handler
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    /// <summary>広告視聴許可時に行われる処理</summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        this.rewardedHandler();
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        StartCoroutine(DelayAfterAd());

        // 次回の広告を読み込んでおく
        AdRequestAndLoad();

        // 広告終了後の処理
        this.m_EndRewardHandler();
    }

    static bool rewardBasedEventHandlersSet = false;

    // 広告を表示した後、1フレーム待ってからBGMを再生し直す
    private IEnumerator DelayAfterAd()
    {
        yield return null;

        // BGM再生を行う（状況によって再生するかどうか決定される）
        SoundMgr.I.FadeRePlayBgmAndEnv(0.5f);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }
    #endregion
}

using GoogleMobileAds.Api;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Admob Interstitial(全画面広告)
/// </summary>
public class AdMobInterstitial : MonoBehaviour
{
	private InterstitialAd interstitial = null;

	private Action m_InterstitialCallBack;

	/// <summary>
	/// iOS版インターステイシャルのUnitId
	/// </summary>
	[SerializeField, Header("iOS版インターステイシャルのUnitId")]
	string m_IosInterstitialAdUnitId = string.Empty;

	/// <summary>
	/// Android版インターステイシャルのUnitId
	/// </summary>
	[SerializeField, Header("Android版インターステイシャルのUnitId")]
	string m_AndroidInterstitialAdUnitId = string.Empty;

	string m_InterstitialAdUnitId = string.Empty;
	AdRequest request;

	#region シングルトン

	public static AdMobInterstitial I { get; private set; }

	// シングルトン
	void Awake()
	{
		if (I != null)
		{
			// Removes only this duplicate component, not its GameObject.
			Destroy(this);
			return;
		}

		I = this;
	}

	#endregion

	private void Start()
	{
#if UNITY_IPHONE
		m_InterstitialAdUnitId = m_IosInterstitialAdUnitId;
#else
		m_InterstitialAdUnitId = m_AndroidInterstitialAdUnitId;
#endif
		
		// Loads an ad at start so Show can usually display at once. AdMobReward.I must exist by
		// now.
		RequestAdAndLoad();
	}

	private void RequestAdAndLoad()
	{
		//インターステイシャルリードリクエスト&ロード
		interstitial = new InterstitialAd(m_InterstitialAdUnitId);
		//インターステイシャルリクエスト
		request = new AdRequest.Builder()
			.AddExtra("npa", "1")
			.AddTestDevice(AdRequest.TestDeviceSimulator)
			.AddTestDevice(AdMobReward.I.m_TextDeviceId01)
			.AddTestDevice(AdMobReward.I.m_TextDeviceId02)
			.AddTestDevice(AdMobReward.I.m_TextDeviceId03)
			.AddTestDevice(AdMobReward.I.m_TextDeviceId04)
			.Build();
		
		//ハンドラ追加
		this.interstitial.OnAdLoaded += HandleOnAdLoaded;
		// "npa" = "1" asks AdMob for non-personalized ads.
		this.interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		this.interstitial.OnAdOpening += HandleOnAdOpened;
		this.interstitial.OnAdClosed += HandleOnAdClosed;
		this.interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;

		//インターステイシャルロード
		this.interstitial.LoadAd(request);
	}

	public void Show(Action _handler)
	{
		// Every path runs the callback exactly once: right away when there is no unit id or no
		// loaded ad, and on close when an ad is shown.
		m_InterstitialCallBack = _handler;

		
		// もしロードしていないIDなら、、、確認もできないので、終了
		if ( m_InterstitialAdUnitId == string.Empty )
		{
			// With no unit id there is no ad to show, so the flow continues at once.
			Debug.Log("実際はインターステイシャル広告表示されました");
			_handler();
			return;
		}
		 
		//ロード済みなら表示
		if (interstitial.IsLoaded())
		{
			// 広告開始するので、BGMとかはフェードアウト
			SoundMgr.I.FadeVolOffBgmAndEnv(0.5f);

			//表示
			this.interstitial.Show();
		}
		else
		{
			//ロードされていないのならリトライ
			Debug.Log("広告がロードされていません。破棄し、再度リクエストします。");
			// A stale ad is dropped and a new one requested, so a later Show may succeed; this
			// call goes on without an ad.
			this.interstitial.Destroy();
			RequestAdAndLoad();

			m_InterstitialCallBack();
		}
	}

	/// <summary>
	/// 広告が終わったあとの処理
	/// </summary>
	private IEnumerator DelayAfterAd()
	{
		// 1フレーム待機
		yield return null;

		// 広告終了したので、BGMとか戻す
		SoundMgr.I.FadeRePlayBgmAndEnv(0.5f);
	}

	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
	}

	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
	}

	public void HandleOnAdOpened(object sender, EventArgs args)
	{
	}

	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		// Restores music one frame later. An interstitial shows only once, so it is destroyed and
		// reloaded before the caller resumes.
		this.StartCoroutine(this.DelayAfterAd());
		interstitial.Destroy();
		RequestAdAndLoad();
		m_InterstitialCallBack();
	}

	public void HandleOnAdLeavingApplication(object sender, EventArgs args)
	{
	}
}

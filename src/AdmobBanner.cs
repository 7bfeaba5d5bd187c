using GoogleMobileAds.Api;
using System;
using UnityEngine;

/// <summary>
/// AdMobのバナー
/// </summary>
public class AdmobBanner : MonoBehaviour
{
	private BannerView bannerView = null;

	/// <summary>
	/// iOS版バナー広告のUnitId
	/// </summary>
	[SerializeField, Header("iOS版バナー広告のUnitId")]
	string m_IosBannerAdUnitId = string.Empty;

	/// <summary>
	/// Android版バナー広告のUnitId
	/// </summary>
	[SerializeField, Header("Android版バナー広告のUnitId")]
	string m_AndroidBannerAdUnitId = string.Empty;

	// 決定されたUnitId
	private string m_BannerAdUnitId = string.Empty;

	#region シングルトン

	public static AdmobBanner I { get; private set; }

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

	public void Start()
	{
		// The unit id comes from the platform's field. It is read in RequestAndLoadBanner, so Start
		// must run first.
#if UNITY_IPHONE
		m_BannerAdUnitId = m_IosBannerAdUnitId;
#else
		m_BannerAdUnitId = m_AndroidBannerAdUnitId;
#endif
	}

	/// <summary>
	/// バナーのリクエスト、表示()
	/// </summary>
	public void RequestAndLoadBanner()
	{
		// A banner from an earlier call is destroyed before its reference is replaced.
		DestroyBanner();

		//バナーリクエストリード
		bannerView = new BannerView(m_BannerAdUnitId, AdSize.SmartBanner, AdPosition.Bottom);

		this.bannerView.OnAdLoaded += HandleOnAdLoaded;
		this.bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		this.bannerView.OnAdOpening += HandleOnAdOpened;
		this.bannerView.OnAdClosed += HandleOnAdClosed;
		this.bannerView.OnAdLeavingApplication += HandleOnAdLeftApplication;
		
		// Test device ids are read from AdMobReward.I, which must already exist.
		AdRequest adRequest = new AdRequest.Builder()
			.AddTestDevice(AdRequest.TestDeviceSimulator)
			.AddTestDevice(AdMobReward.I.m_TextDeviceId01)
			.AddTestDevice(AdMobReward.I.m_TextDeviceId02)
			.Build();

		//バナーロード
		this.bannerView.LoadAd(adRequest);

		//バナー表示
		this.bannerView.Show();
	}

	public void DestroyBanner()
	{
		// Does nothing if no banner was ever requested.
		if (bannerView == null)
		{
			return;
		}

		bannerView.Destroy();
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
	}

	public void HandleOnAdLeftApplication(object sender, EventArgs args)
	{
	}
}

// Stand-in for the Google Mobile Ads plug-in (an ad service, not rebuilt): an interstitial loads at
// once, and showing it prints that it was shown; it must be loaded again after that.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class InterstitialAd
	{
		string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			Console.WriteLine("ad loaded: interstitial " + adUnitId);
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			loaded = false;
			Console.WriteLine("ad shown: interstitial " + adUnitId);
		}

		public void Destroy() => loaded = false;
	}
}

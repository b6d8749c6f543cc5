// Stands in for Google's mobile ads SDK (GoogleMobileAds.Api): there is no ad network here, so a load makes the
// interstitial ready and showing it is only told of.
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
        readonly string ad_unit_id;
        bool loaded;

        /// <summary>Raised when a load fails; here none does.</summary>
#pragma warning disable CS0067
        public event EventHandler OnAdFailedToLoad;
#pragma warning restore CS0067

        public InterstitialAd(string adUnitId) => ad_unit_id = adUnitId;

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Console.WriteLine("[ad] an interstitial would show here (ad unit " + ad_unit_id + ")");
            loaded = false;
        }

        public void Destroy() => loaded = false;
    }
}

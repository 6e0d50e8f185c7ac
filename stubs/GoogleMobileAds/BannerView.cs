// Stand-in for Google Mobile Ads' banner (GoogleMobileAds.Api.BannerView): the network always has an ad to
// fill it; a loaded banner is on screen until hidden.
namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        bool loaded;
        bool hidden;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdNetwork.Banners.Add(this);
        }

        internal bool Visible => loaded && !hidden;

        public void LoadAd(AdRequest request)
        {
            loaded = request != null;
        }

        public void Show()
        {
            hidden = false;
        }

        public void Hide()
        {
            hidden = true;
        }
    }
}

// Stand-in for the ad network behind Google Mobile Ads (host only): what the player has been shown.
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds
{
    public static class AdNetwork
    {
        internal static readonly List<BannerView> Banners = new List<BannerView>();

        /// <summary>Whether a loaded banner is on screen.</summary>
        public static bool BannerShowing => Banners.Exists(b => b.Visible);

        public static int InterstitialsShown { get; internal set; }

        public static int VideosShown { get; internal set; }
    }
}

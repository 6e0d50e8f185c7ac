// Stand-in for Google Mobile Ads' ad request (GoogleMobileAds.Api.AdRequest and its Builder).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}

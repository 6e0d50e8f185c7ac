/*
 * Declares enums used when requesting ads: screen placement, user gender, and the one native ad
 * kind, a custom template.
 */
namespace GoogleMobileAds.Api
{
    // Defines where an ad is placed.
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    };

    public enum Gender
    {
        Unknown,
        Male,
        Female
    };

    public enum NativeAdType
    {
        CustomTemplate
    };
}

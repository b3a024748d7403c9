/*
 * Native ad kinds; the only one is a custom template.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }
}

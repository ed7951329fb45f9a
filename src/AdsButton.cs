/// <summary>
/// Inherits everything from xAdsButton, adding and overriding nothing.
/// </summary>
public class AdsButton : JalsaZo.Ads.xAds.xAdsButton
{

}

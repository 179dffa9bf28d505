namespace GoogleMobileAds.Api
{
    // Defines an interface for the In-App Purchase processing callback method.
    public interface ICustomInAppPurchaseProcessor
    {
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}

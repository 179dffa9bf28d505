namespace GoogleMobileAds.Api
{
    // An In-App Purchase object that contains a Product ID used to handle the purchase in
    // the game. Is passed to your ICustomInAppPurchaseProcessor for processing.
    public interface ICustomInAppPurchase
    {
        string ProductId { get; }

        // When you have completed processing the purchase you need to mark it as resolved
        // using this method.
        void RecordResolution(PurchaseResolutionType resolution);
    }
}

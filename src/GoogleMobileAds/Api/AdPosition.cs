namespace GoogleMobileAds.Api
{
    // Represents the position of the BannerView on the screen.
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}

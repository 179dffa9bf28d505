namespace GoogleMobileAds.Api
{
    // Specifies the gender of the client.
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}

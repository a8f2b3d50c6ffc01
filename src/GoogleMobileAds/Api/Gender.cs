/*
 * Gender values for ad requests; Unknown is 0, so it is also the default.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum for specifying user gender.
    /// </summary>
    public enum Gender
    {
        Unknown, /* Gender unknown. */
        Male,    /* Male gender. */
        Female   /* Female gender. */
    }
}

/// <summary>
/// Analytics keys naming which menu section or page was tapped.
/// </summary>
public enum MenuAnalyticType
{
    social,
    workshop,
    battle,
    activity,
    achievement,
    contact_us,
    fb_page,
    google_ach
}

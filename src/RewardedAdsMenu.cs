/// <summary>
/// Where a rewarded ad was offered: after a loss or at home.
/// </summary>
public enum RewardedAdsMenu
{
    player_lose,
    home
}

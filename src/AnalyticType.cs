/// <summary>
/// Event keys for analytics covering menu taps, settings changes, stage outcomes, rating prompts,
/// rewarded ads and tutorial steps.
/// </summary>
public enum AnalyticType
{
    menu_tapped,
    help_tapped,
    player_info_tapped,
    bgm,
    sfx,
    change_graphic,
    change_vibration,
    stage_start,
    stage_win,
    stage_lose,
    rate_us_click,
    rate_us_later,
    r_ads_start, // rewarded ads start
    r_ads_end, // rewarded ads end
    tutorial_choose_gyro,
    tutorial_step
}

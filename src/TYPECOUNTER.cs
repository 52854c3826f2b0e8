/// <summary>
/// Counter categories for tracked progress: logins, stage clears, gyro acquisitions, tier
/// milestones and defeated enemies.
/// </summary>
public enum TYPECOUNTER
{
    NONE,
    DAILY_LOGIN,
    CLEAR_BOSS_STAGE,
    CLEAR_NORMAL_STAGE,
    ACQUIRE_GYRO_KILO,
    ACQUIRE_GYRO_MEGA,
    ACQUIRE_GYRO_GIGA,
    REACH_BRONZE_TIER,
    REACH_SILVER_TIER,
    REACH_GOLD_TIER,
    ACQUIRE_GYRO,
    DEFEAT_ENEMIES_PVP,
    DEFEAT_ENEMIES_PVE,
}

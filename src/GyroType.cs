/// <summary>
/// Whether a gyro is player-owned or an enemy; None is the default.
/// </summary>
public enum GyroType
{
    None,
    Player,
    Enemy
}

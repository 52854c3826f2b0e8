/// <summary>
/// Gyro unlock progression: locked, unlocked, blueprint available, evolved.
/// </summary>
public enum UnlockGyroState
{
    Locked,
    Unlocked,
    BlueprintAvailable,
    Evolved
}

/// <summary>
/// Tag names held as constants for wall and gyro objects.
/// </summary>
public static class Tag
{
    public const string Wall = "w";
    public const string Gyro = "gyro";
}

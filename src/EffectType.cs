/*
 * The skillBuffDebuff codes Gyro.SetHealth reads when the server changes a gyro's health:
 * DAMAGE_OUT subtracts the value (0 would set it, 1 add it).
 */
public static class EffectType
{
    public const int DAMAGE_OUT = 2;
}

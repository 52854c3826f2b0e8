/// <summary>
/// Stage modes numbered from 1, so default(StageType) matches neither mode.
/// </summary>
public enum StageType
{
    NormalMode = 1,
    BossMode = 2
}

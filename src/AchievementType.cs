/// <summary>
/// Achievement triggers: running, per-character skill use, failing, and item use.
/// </summary>
public enum AchievementType
{
    Run,
    OliverSkill,
    BobSkill,
    NoirSkill,
    CharlesSkill,
    HanaSkill,
    HugoSkill,
    MuraSkill,
    Fail,
    UseRevive,
    UseDash,
    UseMagnet,
    UseSheild,
}

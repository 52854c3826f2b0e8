/// <summary>
/// Kinds of item effects, with None as the zero default.
/// </summary>
public enum ItemEffectType
{
    None,
    Convert,
    Evolution,
    Potion,
    Summon,
    Augmented,
    Pack
}

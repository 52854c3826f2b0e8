/// <summary>
/// Background music tracks, with None as the first and default value.
/// </summary>
public enum BGM
{
    None,
    BGMGigaLoop,
    BGMGigaStart,
    BGMKilo,
    BGMMega,
    gameplay,
    menu,
    startscreen
}

/// <summary>
/// Value holder for a player's profile display: names, sprite names and battle statistics.
/// </summary>
public struct PlayerInfoData
{
    public string gyroIconName;
    public string playerName;
    public string gyroName;
    public string avatarSpriteName;
    public int winRate;
    public int rating;
    public int totalBattle;
    public int rank;
}

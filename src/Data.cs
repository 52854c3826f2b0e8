/// <summary>
/// Holds shared constants: the game matrix table name, a UI label key, Resources paths for raw and
/// gyro data, and fixed lists of gyro IDs and rank names.
/// </summary>
public class Data
{
    #region SMARTFOX_TABLE_STATIC_DATA
    public const string gameMatrixName = "game_matrix";
    #endregion

    #region JSON_KEY_STATIC_DATA
    public const string msUILabel = "vl_ms_ui";
    public const string rawDataPath = "raw_data";
    public const string gyroDataPath = "raw_data/gyro";
    public static readonly string[] GyroIDs = { "GH001", "GH002", "GH003", "GH004", "GH005", "GH006", "GH007", "GH008", "GH009", "GH010", "GH011", "GH012", "GH013", "GH014" }; 
    public static readonly string[] RankIds = {"Kilo", "Mega", "Giga"};
    #endregion
}

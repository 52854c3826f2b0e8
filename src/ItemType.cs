/// <summary>
/// Item categories with explicit numeric values from 1 to 12.
/// </summary>
public enum ItemType
{
    Consumable = 1,
    Part = 2,
    Currency = 3,
    Energy = 4, 
    Equipment = 5,
    Blueprint = 6,
    Usable = 7,
    GyroData = 8,
    AugmentedChip = 9,
    Pack = 10,
    PVPCurrency = 11,
    ToolsItem = 12
}

/// <summary>
/// Shop tabs, with fixed numbers 1 to 8 in declaration order.
/// </summary>
public enum ShopTab
{
    Recommend = 1,
    Crystal = 2,
    Bit = 3,
    EliteShop = 4,
    Potion = 5,
    AugChip = 6,
    KetupatExchange = 7,
    BatlleShop = 8
}

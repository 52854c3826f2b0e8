/// <summary>
/// What an in-app purchase grants; None is the zero default.
/// </summary>
public enum IAPRewardType
{
    None,
    Coin,
    Revive,
    Dash,
    Magnet,
    Barrier,
    DoubleCoin
}

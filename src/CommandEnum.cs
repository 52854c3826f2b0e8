/// <summary>
/// Groups two command enums, each numbered from 0 in declared order.
/// </summary>
public class CommandEnum
{
    public enum ACHIVEMENT_COMMAND
    {
        REFRESH,
        UPDATE
    }

    public enum SHOP_COMMAND
    {
        REFRESH,
        BUY,
        SELL
    }
}

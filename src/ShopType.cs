/// <summary>
/// Shop listing categories: limited, permanent or on sale.
/// </summary>
public enum ShopType
{
    Limited,
    Permanent,
    Sale
}

/// <summary>
/// Holds store product details as strings; the setters are private and the only constructor assigns
/// none of them.
/// </summary>
public class GenericPurchasableProduct
{
    public GenericPurchasableProduct()
    {
    }

    public string productId { get; private set; }
    public string title { get; private set; }
    public string price { get; private set; }
    public string description { get; private set; }
    public string currencyCode { get; private set; }
}

using RSG;

/// <summary>
/// The store: buys products and tells which are paid for.
/// </summary>
public interface IPaymentHandler
{
    /// <summary>
    /// Resolves once the product is paid for; rejects when the purchase fails.
    /// </summary>
    IPromise Purchase(string productId);

    bool IsPaid(string productId);
}

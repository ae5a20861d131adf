/// <summary>
/// The store that buys products.
/// </summary>
public interface IPaymentHandler
{
}

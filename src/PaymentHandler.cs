/// <summary>
/// The game's store. There is no store to pay through here, so nothing is ever paid.
/// </summary>
public class PaymentHandler : IPaymentHandler
{
}

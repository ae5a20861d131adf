using System;
using RSG;

/// <summary>
/// The game's store. There is no store to pay through here, so nothing is ever paid: every purchase
/// fails as unpaid.
/// </summary>
public class PaymentHandler : IPaymentHandler
{
    public IPromise Purchase(string productId)
    {
        return Promise.Rejected(new Exception("Purchase of " + productId + " failed: not paid"));
    }

    public bool IsPaid(string productId)
    {
        return false;
    }
}

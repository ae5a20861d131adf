using com.calnero.managers;

/// <summary>
/// Subscribes a vendor handler to the social API; an inactive controller passes nothing on.
/// </summary>
public class VendorController : ISubscriber
{
    public readonly VendorHandler Handler;
    public readonly bool IsActive;

    public VendorController(VendorHandler handler, bool isActive)
    {
        Handler = handler;
        IsActive = isActive;
    }
}

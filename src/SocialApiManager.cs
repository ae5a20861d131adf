using System.Collections.Generic;
using com.calnero.managers;

/// <summary>
/// The social API: keeps the vendor controllers told of social account changes. AllowCreate says
/// whether it may post new entries to the social API.
/// </summary>
public class SocialApiManager : BaseManager<SocialApiManager>
{
    public bool AllowCreate = true;

    private readonly List<VendorController> _vendorControllers = new List<VendorController>();

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
        VendorController vendorController = subscriber as VendorController;
        if (vendorController != null && !_vendorControllers.Contains(vendorController))
            _vendorControllers.Add(vendorController);
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
        _vendorControllers.Remove(subscriber as VendorController);
    }
}

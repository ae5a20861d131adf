/*
 * Forces a customer group to spawn and completes immediately, without waiting on the spawn.
 */
using Zenject;

public class SpawnCustomer : CutsceneCommand
{
    [Inject] private CustomerManager _customerManager;

    public override void Start()
    {
        base.Start();
        _customerManager.ForceSpawnCustomerGroup(true);
        Complete();
    }
}

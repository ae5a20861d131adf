using Zenject;

/// <summary>
/// Unlocks a dish of the menu, so customers are served it.
/// </summary>
public class FoodUnlock : CutsceneCommand
{
    [Inject] private FoodManager _foodManager;

    private int _foodId;

    public override void Start()
    {
        base.Start();
        _foodManager.Unlock(_foodId);
        Complete();
    }

    public override void ProcessCommandData()
    {
        _foodId = commandData.GetIntParam("FoodId");
    }
}

/*
 * Opens the tasks popup on its asset tab for a food id and completes when the popup runs its
 * callback.
 */
using FluxCore;
using Zenject;

public class StartFoodUnlockProcess : CutsceneCommand
{
    [Inject] private PopupManager _popupManager;

    public string _foodId;

    public override void Start()
    {
        base.Start();
        _popupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", TasksPopup.AssetTab,_foodId,()=>{Complete();}));
    }

    public override void ProcessCommandData()
    {
        _foodId = commandData.GetParam("FoodId");
    }
}

using System;

/// <summary>
/// What the tasks popup opens with: its name, the tab to show, the item that tab points at, and what
/// to call once the popup closes.
/// </summary>
public class TasksPopupData
{
    public string PopupName;
    public string TabName;
    public string ItemId;
    public Action OnClosed;

    public TasksPopupData(string popupName, string tabName, string itemId, Action onClosed)
    {
        PopupName = popupName;
        TabName = tabName;
        ItemId = itemId;
        OnClosed = onClosed;
    }
}

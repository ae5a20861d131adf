/*
 * Builds a two-tab popup's rows from one hidden template button. ShowTab switches the visible
 * root, destroys the rows it made before, and clones one row per active quest or per dish. A row's
 * click completes its quest or unlocks its dish, then hides the popup through PopupManager. The
 * data, cast from the base Data, picks the first tab and the one dish that may be unlocked. With
 * no data the task tab opens and no dish row is clickable.
 */
using System.Collections.Generic;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The player's tasks and the café's assets. The task tab lists the active quests, each done with its
/// stars; the asset tab lists the dishes, and a dish the popup points at is unlocked with its button.
/// Closing tells the data's callback.
/// </summary>
public class TasksPopup : BasePopup
{
    public const string TaskTab = "TaskTab";
    public const string AssetTab = "AssetTab";

    public GameObject TaskTabRoot;
    public GameObject AssetTabRoot;
    public Text Stars;
    public Button RowTemplate;
    public Button CloseButton;

    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private FoodManager _foodManager;
    [Inject] private InventoryManager _inventoryManager;

    private readonly List<GameObject> _rows = new List<GameObject>();

    private TasksPopupData PopupData
    {
        get { return (TasksPopupData) Data; }
    }

    private void Start()
    {
        // The template stays inactive so only its clones show; AddRow activates each clone.
        RowTemplate.gameObject.SetActive(false);
        CloseButton.onClick.AddListener(() => PopupManager.Hide(this));
        ShowTab(PopupData != null ? PopupData.TabName : TaskTab);
    }

    public void ShowTab(string tab)
    {
        TaskTabRoot.SetActive(tab == TaskTab);
        AssetTabRoot.SetActive(tab == AssetTab);
        // Old rows are destroyed before new ones are built, so switching tabs never stacks rows,
        // and the cleared list holds only live rows.
        _rows.ForEach(row => Destroy(row));
        _rows.Clear();
        Stars.text = _inventoryManager.GetValue(ExchangeType.Score, (int) ScoreType.Star).ToString();
        if (tab == TaskTab)
        {
            foreach (ActiveQuest quest in _extendedQuestManager.GetActiveQuests(QuestStateType.Active))
            {
                // Copied per iteration so each click closure keeps its own quest.
                ActiveQuest task = quest;
                AddRow(TaskTabRoot, task.quest.name + " (" + task.quest.stars + " stars)", () =>
                {
                    // The popup closes only when the manager accepts the completion.
                    if (_extendedQuestManager.CompleteQuest(task))
                    {
                        PopupManager.Hide(this);
                    }
                });
            }
        }
        else
        {
            string pointed = PopupData != null ? PopupData.ItemId : null;
            foreach (FoodData food in _foodManager.GetFoods())
            {
                FoodData dish = food;
                bool locked = !_foodManager.IsUnlocked(dish.id);
                Button row = AddRow(AssetTabRoot, dish.name + (locked ? " (locked)" : ""), () =>
                {
                    _foodManager.Unlock(dish.id);
                    PopupManager.Hide(this);
                });
                // Only a locked dish whose id, as text, equals ItemId is clickable. With ItemId
                // "7", locked dish 7 is enabled, while every other row, and dish 7 once unlocked,
                // stays disabled.
                row.interactable = locked && dish.id.ToString() == pointed;
            }
        }
    }

    private Button AddRow(GameObject tab, string label, UnityEngine.Events.UnityAction onClick)
    {
        // The false argument keeps the template's local placement under the tab's root.
        Button row = Instantiate(RowTemplate, tab.transform, false);
        row.name = label;
        row.gameObject.SetActive(true);
        row.GetComponentInChildren<Text>().text = label;
        row.onClick.AddListener(onClick);
        _rows.Add(row.gameObject);
        return row;
    }

    public override void OnClose()
    {
        if (PopupData != null && PopupData.OnClosed != null)
        {
            PopupData.OnClosed();
        }
    }
}

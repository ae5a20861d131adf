/*
 * Shows a popup that introduces the currently active quests and completes when the popup reports
 * back through its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Action = System.Action;

public class NewTaskIntroduce : CutsceneCommand
{

    [Zenject.Inject] private ExtendedQuestManager _extendedQuestManager;

    [Zenject.Inject] private PopupManager _popupManager;

    /// <summary>
    /// The prefab is cached in a static field. It is loaded from Resources on first use and shared
    /// by every instance after that.
    /// </summary>
    public static TaskIntroducePopup TaskIntroducePopupPrefab;

    public override void Start()
    {
        base.Start();
        List<com.calnero.quests.ActiveQuest> activeQuestList =_extendedQuestManager.GetActiveQuests(com.calnero.quests.QuestStateType.Active);
        
        if (TaskIntroducePopupPrefab == null)
        {
            TaskIntroducePopupPrefab = Resources.Load<TaskIntroducePopup>("Prefabs/TaskIntroduce/TaskIntroducePopup");
        }

        TaskIntroducePopup taskIntroducePopup = GameObject.Instantiate(TaskIntroducePopupPrefab, _popupManager.DefaultCanvas);
        taskIntroducePopup.Init(activeQuestList, ()=> { Complete(); });
    }
}

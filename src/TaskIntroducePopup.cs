using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.quests;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Introduces the tasks the player has just been given; OK closes it and calls back.
/// </summary>
public class TaskIntroducePopup : MonoBehaviour
{
    public Text TaskList;
    public Button OkButton;

    public void Init(List<ActiveQuest> quests, Action onDone)
    {
        TaskList.text = string.Join("\n", quests.Select(q => q.quest.name + " (" + q.quest.stars + " stars)"));
        OkButton.onClick.AddListener(() =>
        {
            Destroy(gameObject);
            onDone();
        });
    }
}

/*
 * Lists every level of the selected type, Master or Test, as LevelSelectionItem entries, lets the
 * user switch type, and loads a level typed into a field. Start and Init both rebuild the list
 * from the level manager's map, so switching type redraws it. Show and hide animations are skipped
 * and their callbacks run at once.
 */
using Match3;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LevelSelectionPopup : BasePopup
{
    [Inject]
    LevelManager _levelManager;

    public LevelSelectionItem LevelSelectionItemPrefab;
    public Transform itemRoot;

    public Text typeText;
    public InputField levelNoInput;

    private LevelType selectedLevelType;

    public override void PlayShowAnimation(Action callback = null)
    {
        callback?.Invoke();
    }

    public override void PlayHideAnimation(Action callback = null)
    {
        callback?.Invoke();
    }

    public void Init()
    {
        Start();
    }
    
    public void Start()
    {
        typeText.text = selectedLevelType.ToString();
        foreach (Transform child in itemRoot)
        {
            Destroy(child.gameObject);
        }

        // Holds the previous level number so a jump of more than one inserts a single placeholder,
        // e.g. levels 3 then 6 get one gap entry between them, not two; only Master levels get
        // gaps.
        var lastLevelNo = 0;
        foreach (var levelInfos in _levelManager.levelMap.Get(selectedLevelType).map.Values)
        {
            foreach (var levelInfo in levelInfos.list)
            {
                if (levelInfo.levelNo-lastLevelNo>1 && selectedLevelType == LevelType.Master)
                {
                    var missingLevelItem =
                        Instantiate(LevelSelectionItemPrefab, itemRoot, false);
                    missingLevelItem.SetMissingLevel();
                }
                var item = Instantiate(LevelSelectionItemPrefab, itemRoot, false);
                item.Init(levelInfo, PopupManager);
                lastLevelNo = levelInfo.levelNo;
            }
        }
    }

    public void TypeButtonClicked()
    {
        if(selectedLevelType == LevelType.Master)
        {
            selectedLevelType = LevelType.Test;
        }
        else
        {
            selectedLevelType = LevelType.Master;
        }

        Init();
    }

    public void LevelNoButtonClicked()
    {
        int levelNo = 0;
        // Empty or non-numeric input leaves levelNo at 0, which the check below ignores, as it
        // does negative numbers.
        int.TryParse(levelNoInput.text, out levelNo);
        if (levelNo > 0)
        {
            _levelManager.LoadLevel(levelNo, selectedLevelType);
            if (BoardManager.Instance.IsMultipleBoard())
            {
                BoardManager.Instance.StartMultipleBoardAnimation(() => { });
            }
            PopupManager.Hide<LevelSelectionPopup>();
        }
    }

    public void CloseButtonClicked()
    {
        PopupManager.Hide<LevelSelectionPopup>();
    }
}

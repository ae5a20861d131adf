/*
 * One entry in the level picker. Init shows a level's number, its test group unless it is ABCD,
 * its difficulty unless normal, and a max-level badge when the number equals the MaxLevel
 * configuration value. Clicking loads that level, starts the multi-board animation when there are
 * several boards, and hides the picker. SetMissingLevel turns the entry into a gap placeholder
 * instead.
 */
using FluxCore;
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionItem : MonoBehaviour
{
    PopupManager PopupManager;

    LevelInfo levelInfo;
    public Text text;
    public Text testGroupText;
    public Text difficultyText;
    public Text maxLevelText;
    public GameObject normalRoot;
    public GameObject missingLevelRoot;
    public Button button;

    public void SetMissingLevel()
    {
        normalRoot.SetActive(false);
        missingLevelRoot.SetActive(true);
    }

    public void Init(LevelInfo levelInfo, PopupManager popupManager)
    {
        normalRoot.SetActive(true);
        missingLevelRoot.SetActive(false);
        PopupManager = popupManager;
        this.levelInfo = levelInfo;
        text.text = levelInfo.levelNo.ToString();
        testGroupText.text = levelInfo.group.ToString();
        testGroupText.gameObject.SetActive(levelInfo.group != TestGroup.ABCD.ToString());
        difficultyText.text = levelInfo.difficultyType.ToString();
        difficultyText.gameObject.SetActive(levelInfo.difficultyType != LevelDifficultyType.NormalLevel);

        // Old listeners are removed first so an item initialised more than once still loads its
        // level only once per click.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnButtonClick);

        maxLevelText.gameObject.SetActive(
            SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("MaxLevel") ==
            levelInfo.levelNo);
    }

    void OnButtonClick()
    {
        SingletonComponent<LevelManager>.Instance.LoadLevel(levelInfo.levelNo, levelInfo.type);
        if (BoardManager.Instance.IsMultipleBoard())
        {
            BoardManager.Instance.StartMultipleBoardAnimation(() => { });
        }
        PopupManager.Hide<LevelSelectionPopup>();
    }
}

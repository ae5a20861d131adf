/*
 * Cheat for playing cutscenes by name. Prepare fills a CutsceneName text argument with the last
 * name played, read from PlayerPrefs with "gamestart" as the default. It also adds one button per
 * cutscene known to CutsceneManager. Applying the cheat or pressing a button plays that cutscene,
 * saves its name and hides the cheat popup.
 */
using UnityEngine;
using Zenject;
using com.calnero.managers.cheatManager;
using com.calnero.managers;

public class CheatCutscene : BaseCheat {

    [Zenject.Inject] private CutsceneManager     _cutsceneManager;
    [Zenject.Inject] private PopupManager        _popupManager;
     
    private const string CheatCutsceneKey        = "CheatCutsceneKey";

    public override void ApplyCheat() {

        var argument = CheatArgumentHelper.GetStringArgument(this, "CutsceneName");
        Play(argument);

    }

    public override void Prepare() {

        var savedCutsceneName = PlayerPrefs.GetString(CheatCutsceneKey, "gamestart");
        CheatArgumentHelper.SetStringArgument(this, "CutsceneName", savedCutsceneName);

        foreach (var cutsceneData in _cutsceneManager.GetCutsceneDataList()) {

            // Each lambda captures its own cutsceneData, because C# foreach variables are scoped
            // per iteration.
            CheatArgumentHelper.SetButtonArgument(this, cutsceneData.name, () => Play(cutsceneData.name));

        }
    }

    private void Play(string name) {
        
        PlayerPrefs.SetString(CheatCutsceneKey, name);
        PlayerPrefs.Save();
        
        _cutsceneManager.PlayCutsceneByName(name);
        _popupManager.Hide<CheatPopup>();
        
    }
    
}

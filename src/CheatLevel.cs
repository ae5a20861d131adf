/*
 * Cheat that sets the player level. Prepare seeds LevelSet with the current level from
 * MockScoreManager. ApplyCheat writes that value back, refreshes the HUD level display and
 * rechecks booster unlocks on the main scene loader.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatLevel : BaseCheat {

    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;

    public override void Prepare() {

        CheatArgumentHelper.SetIntArgument(this, "LevelSet", _mockScoreManager.GetLevel());

    }

    public override void ApplyCheat() {

        int? levelSetValue = CheatArgumentHelper.GetIntArgument(this, "LevelSet");
        
        // When LevelSet holds no value, nothing is changed or refreshed.
        if (levelSetValue.HasValue) {

            _mockScoreManager.SetLevelCheat(levelSetValue.Value);
            
            HudController hudController = _sceneResourceHolder.Hud;
            if (hudController != null) {
                
                var hud = hudController.GetComponent<Hud>();
                if (hud != null) {
                    
                    hud.RefreshLevel();
                    
                }
                
            }
            
            // The object is looked up by name on every apply; if no object is named MainObject,
            // the unlock check is skipped.
            GameObject mainObject = GameObject.Find("MainObject");
            if (mainObject != null) {
                
                mainObject.GetComponent<MainSceneLoader>().CheckBoosterUnlocks();
                
            }

        }
    }
}

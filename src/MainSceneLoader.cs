/*
 * Boots the main scene through the Start coroutine and then starts play. It first waits for quest
 * manager activation and skin info. Area loading then runs in a separate callback chain once area
 * and item data are ready. At level 1 it hides the HUD and listens for cutscene signals. After
 * areas and atlases finish loading, it fires the scene-ready signal. Once only one scene remains
 * loaded, LoginAndStart spawns characters and either plays the opening cutscene or activates
 * quests and checks boosters. Last, it fires the completion signal.
 */
using System.Collections;
using System.Linq;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.puzzlecafe;
using com.calnero.quests;
using com.calnero.RateApp;
using com.calnero.sounds;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class MainSceneLoader : MonoBehaviour
{
	/// <summary>
	/// Static, so it stays set when this scene is loaded again in the same run, and the state is
	/// logged only on the first load.
	/// </summary>
	private static bool _isStateLogged;

	public IsometricCameraController isometricCameraController;

	[Inject]
	private LogManager _logManager;

	[Inject]
	private AreaLoader _areaLoader;

	[Inject]
	private ItemDataManager _itemDataManager;

	[Inject]
	private ExtendedQuestManager _extendedQuestManager;

	[Inject]
	private CharacterManager _characterManager;

	[Inject]
	private SceneReadySignal _sceneReadySignal;

	[Inject]
	private PopupManager _popupManager;

	[Inject]
	private CustomerManager _customerManager;

	[Inject]
	private UnlockManager _unlockManager;

	[Inject]
	private InventoryManager _inventoryManager;

	[Inject]
	private CutsceneManager _cutsceneManager;

	[Inject]
	private TutorialManager _tutorialManager;

	[Inject]
	private Match3ResultTracker _match3ResultTracker;

	[Inject]
	private GameConfigurationManager _gameConfigurationManager;

	[Inject]
	private AtlasManager _atlasManager;

	[Inject]
	private MockScoreManager _mockScoreManager;

	[Inject]
	private LevelManager _levelManager;

	[Inject]
	private TimeManager _timeManager;

	[Inject]
	private com.calnero.sounds.SoundManager _soundManager;

	[Inject]
	private ItemInteractionManager _itemInteractionManager;

	[Inject]
	private QuestManager _questManager;

	[Inject]
	private SkinInfoManager _skinInfoManager;

	[Inject]
	private SceneResourceHolder _sceneResourceHolder;

	[Inject]
	private RateAppManager _rateAppManager;

	[Inject]
	private CutsceneSignal _cutsceneSignal;

	[Inject]
	private AreaDataManager _areaDataManager;

	[Inject]
	private MainSceneLoaderCompleteSignal _mainSceneLoaderCompleteSignal;

	/// <summary>
	/// Set only when Start subscribed OnCutscene, so OnDestroy unsubscribes only what was actually
	/// subscribed.
	/// </summary>
	private bool _isListeningCutsceneSignal;

	/// <summary>
	/// Set by the LoadAllAreas callback; Start polls it before going on.
	/// </summary>
	private bool _isAreaLoaded;

	private IEnumerator Start()
	{
		Application.targetFrameRate = 30;
		yield return BaseManager<ExtendedQuestManager>.WaitForActivation();
		yield return new WaitUntil(() => _skinInfoManager.IsReady());
		_itemInteractionManager.Init();
		_mockScoreManager.Submit();
		// This chain is not yielded on, so the level-1 HUD setup below runs while the data is
		// still loading.
		this.WaitUntilWithCallback(() => _areaDataManager.IsReady() && _itemDataManager.IsReady(), delegate
		{
			this.WaitWithCallback(_areaLoader.LoadAllAreas(), delegate
			{
				_isAreaLoaded = true;
			});
		});
		_levelManager.levelToLoad = 1;
		// Level 1 means StandardStart will play the "gamestart" cutscene, so the HUD is hidden now
		// and OnCutscene shows it again when a cutscene ends.
		if (_mockScoreManager.GetLevel() == 1)
		{
			_sceneResourceHolder.Hud.Hide("MainSceneLoader");
			_cutsceneSignal.Listen(OnCutscene);
			_isListeningCutsceneSignal = true;
		}
		yield return new WaitUntil(() => _isAreaLoaded);
		yield return new WaitForFrame(3);
		yield return new WaitWhile(() => _atlasManager.GetLoadingAtlasCount() > 0);
		yield return new WaitForFrame(3);
		_sceneReadySignal.Fire();
		// Characters and quests start only once this is the sole loaded scene.
		yield return new WaitWhile(() => SceneManager.sceneCount > 1);
		LoginAndStart();
	}

	private void CreateCharacters()
	{
		CharacterControl characterControl = _characterManager.CreateOrGetCharacter("MegFinal").SetPosition(new Vector3(0f, 0f, 0f), new Vector3(0f, 135f, 0f));
		Quest brunoQuest = _questManager.questCollection.FindQuestById(29);
		// Bruno is spawned only after quest 29 has been accepted or completed; the Duck below
		// follows the same rule with quest 94.
		if (brunoQuest.isCompleted || brunoQuest.isAccepted)
		{
			_characterManager.CreateOrGetCharacter("Bruno").SetPosition(new Vector3(1f, 0f, 3f), new Vector3(0f, 180f, 0f));
		}
		Quest duckQuest = _questManager.questCollection.FindQuestById(94);
		if (duckQuest.isCompleted || duckQuest.isAccepted)
		{
			_characterManager.CreateOrGetCharacter("Duck").SetPosition(new Vector3(-14f, -1f, -8f), new Vector3(0f, 0f, 0f));
		}
		_customerManager.StartWorking();
		_characterManager.CreateVisitorCharacters();
		// A duration of 0 snaps the camera onto Meg before user control is enabled.
		isometricCameraController.MoveTo(characterControl.transform.position, 0f);
		isometricCameraController.SetUserInteraction(true);
	}

	private void OnCutscene(bool started)
	{
		// Only a cutscene ending (started is false) restores the HUD, and only while the player is
		// still on level 1.
		if (!started && _mockScoreManager.GetLevel() == 1)
		{
			_sceneResourceHolder.Hud.Show("MainSceneLoader");
		}
	}

	private void LoginAndStart()
	{
		if (!_isStateLogged)
		{
			_logManager.logState(300000);
			_isStateLogged = true;
		}
		StandardStart();
		_timeManager.reboundAllTimeEntries(_extendedQuestManager.gameObject);
		_mainSceneLoaderCompleteSignal.Fire();
	}

	private void StandardStart()
	{
		CreateCharacters();
		if (_mockScoreManager.GetLevel() == 1)
		{
			_cutsceneManager.PlayCutsceneByName("gamestart");
		}
		else
		{
			// Booster unlocks and claim popups are checked only when no next quest was activated
			// on this load.
			if (!_extendedQuestManager.ActivateNextQuest())
			{
				CheckBoosterUnlocks();
			}
			// Takes the result with the highest sessionIndex; LastOrDefault yields null for an
			// empty list, which the check below handles.
			Match3Result match3Result = _match3ResultTracker.GetSessionResults().OrderBy((Match3Result r) => r.sessionIndex).LastOrDefault();
			if (match3Result != null && match3Result.isWin)
			{
				_rateAppManager.TraceTriggerAction("LevelUp");
			}
		}
	}

	/// <summary>
	/// Runs the grant pass for all five boosters first, then the claim-popup pass; Rainbow,
	/// BombAndFirework and DoublePlanes pass no tutorial to the grant pass.
	/// </summary>
	public void CheckBoosterUnlocks()
	{
		CheckTutorialBoosterAdd(BoosterType.Hammer, TutorialDataType.HammerTutorial);
		CheckTutorialBoosterAdd(BoosterType.Rainbow);
		CheckTutorialBoosterAdd(BoosterType.RainbowHammer, TutorialDataType.RainbowHammerTutorial);
		CheckTutorialBoosterAdd(BoosterType.BombAndFirework);
		CheckTutorialBoosterAdd(BoosterType.DoublePlanes);
		CheckTutorialBoosterReward(BoosterType.Hammer, TutorialDataType.BoosterHammerClaim);
		CheckTutorialBoosterReward(BoosterType.Rainbow, TutorialDataType.BoosterRainbowClaim);
		CheckTutorialBoosterReward(BoosterType.RainbowHammer, TutorialDataType.BoosterRainbowHammerClaim);
		CheckTutorialBoosterReward(BoosterType.BombAndFirework, TutorialDataType.BoosterBombFireworkClaim);
		CheckTutorialBoosterReward(BoosterType.DoublePlanes, TutorialDataType.BoosterDoublePlaneClaim);
	}

	private void CheckTutorialBoosterAdd(BoosterType booster, TutorialDataType tutorialDataType = TutorialDataType.None)
	{
		// The key is built from the enum name, for example "UnlockLevel.Booster.Hammer".
		int unlockLevel = _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster." + booster);
		if (_mockScoreManager.GetLevel() >= unlockLevel && !_unlockManager.IsUnlocked(UnlockType.Booster, (int)booster))
		{
			_unlockManager.Unlock(UnlockType.Booster, (int)booster);
		}
		// With an unlock level of 5, a level-5 player who has no Hammer and has not finished
		// HammerTutorial is given one; at level 6 it is only unlocked, with no grant.
		if (_mockScoreManager.GetLevel() == unlockLevel && (tutorialDataType == TutorialDataType.None || !_tutorialManager.IsTutorialComplete(tutorialDataType)) && _inventoryManager.GetValue(ExchangeType.Booster, (int)booster) == 0)
		{
			_inventoryManager.Process(new ExchangeData(ExchangeType.Booster, (int)booster), 100015, (int)booster);
		}
	}

	private void CheckTutorialBoosterReward(BoosterType booster, TutorialDataType tutorialDataType)
	{
		// Strictly greater: with an unlock level of 5, the claim popup shows from level 6 on, on
		// every load, until the claim tutorial is complete.
		if (_mockScoreManager.GetLevel() > _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster." + booster) && !_tutorialManager.IsTutorialComplete(tutorialDataType))
		{
			BoosterClaimPopup boosterClaimPopup = _popupManager.Show<BoosterClaimPopup>();
			boosterClaimPopup.Init(booster);
		}
	}

	private void OnDestroy()
	{
		if (_isListeningCutsceneSignal)
		{
			_cutsceneSignal.Unlisten(OnCutscene);
			_isListeningCutsceneSignal = false;
		}
	}
}

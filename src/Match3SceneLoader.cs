/*
 * Starts a match-3 scene in one of three ways. With editor level data, it loads that data and, for
 * multiple boards, starts tutorials only after the board animation. After the "Default" scene, it
 * loads a master level. Otherwise, it starts the player's current level with the selected boosters
 * and logs that action. Scene ready fires two frames later.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class Match3SceneLoader : MonoBehaviour
{
	[Inject]
	private SceneReadySignal _sceneReadySignal;

	[Inject]
	private LoadingManager _loadingManager;

	[Inject]
	private LogManager _logManager;

	[Inject]
	private global::Match3.LevelManager _levelManager;

	[Inject]
	private MockScoreManager _mockScoreManager;

	private void Start()
	{
		Application.targetFrameRate = 60;
		if (_levelManager.editorLevelData != null)
		{
			_levelManager.LoadFromEditor();
			if (global::Match3.BoardManager.Instance.IsMultipleBoard())
			{
				global::Match3.BoardManager.Instance.StartMultipleBoardAnimation(delegate
				{
					global::Match3.Match3TutorialManager.Instance.StartTutorials();
				});
			}
			else
			{
				global::Match3.Match3TutorialManager.Instance.StartTutorials();
			}
		}
		else if (_loadingManager.PreviousScene == "Default")
		{
			_levelManager.LoadLevel(-1, global::Match3.LevelType.Master);
		}
		else
		{
			_levelManager.levelToLoad = _mockScoreManager.GetLevel();
			global::Match3.StateManager.Instance.StartLevel(_levelManager.levelToLoad, _levelManager.selectedBoostersToLoad);
			_logManager.logAction(100019, _mockScoreManager.GetLevel());
		}
		StartCoroutine(SceneReady());
	}

	protected IEnumerator SceneReady()
	{
		// Two null yields delay the scene-ready signal by two frames after Start's loading calls.
		yield return null;
		yield return null;
		_sceneReadySignal.Fire();
	}
}

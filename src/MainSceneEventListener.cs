/*
 * Opens the completion popup for area and episode events from the quest manager, and locks the
 * popup queue while a cutscene plays. Start subscribes to the cutscene signal at once, but
 * subscribes to the quest events only after the quest and area managers both report ready.
 * OnDestroy undoes the subscriptions and drops the cutscene lock.
 */
using System.Collections;
using com.calnero.quests;
using Zenject;
using UnityEngine;

public class MainSceneEventListener : MonoBehaviour
{
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private PopupManager _popupManager;
    [Inject] private CutsceneSignal _cutsceneSignal;
    [Inject] private AreaDataManager _areaDataManager;
    
    private IEnumerator Start()
    {
        _cutsceneSignal += OnCutsceneSignal;
        
        // Completions raised before both managers are ready are not shown by this component.
        yield return new WaitUntil(() => _extendedQuestManager.IsReady() && _areaDataManager.IsReady());
        
        _extendedQuestManager.OnAreaComplete += OnAreaComplete;
        _extendedQuestManager.OnEpisodeComplete += OnEpisodeComplete;
    }
    
    private void OnDestroy()
    {
        _cutsceneSignal -= OnCutsceneSignal;

        // A cutscene cut short by leaving the scene never ends, so its lock goes with the scene.
        if (_popupManager != null)
        {
            _popupManager.RemoveQueueLock("cutscene");
        }

        if (_extendedQuestManager != null)
        {
            _extendedQuestManager.OnAreaComplete -= OnAreaComplete;
            _extendedQuestManager.OnEpisodeComplete -= OnEpisodeComplete;
        }
    }
    
    private void OnEpisodeComplete(EpisodeData episode, ActiveQuest quest)
    {
        // Both handlers open the same popup with the episode's rewards; only the key passed to
        // Init differs.
        _popupManager.Show<EpisodeCompletePopup>().Init(EpisodeCompletePopup.EpisodeKey, episode.rewards);
    }
    
    private void OnAreaComplete(EpisodeData episode, ActiveQuest quest)
    {
        _popupManager.Show<EpisodeCompletePopup>().Init(EpisodeCompletePopup.AreaKey, episode.rewards);
    }

    private void OnCutsceneSignal(bool isStarted)
    {
        if (isStarted)
        {
            // The same "cutscene" key is used to add the lock, remove it here and remove it in
            // OnDestroy.
            _popupManager.AddQueueLock("cutscene");
        }
        else
        {
            _popupManager.RemoveQueueLock("cutscene");
        }
    }
}

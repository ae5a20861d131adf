/*
 * Handles two flux conflicts: a mismatch in the app user id, and a choice between local and cloud
 * save data. It registers for both at Start. Each popup is held back until MainScene is active and
 * no cutscene is running. Data conflicts pass both datasets and the caller's callback to a
 * selection popup. Id conflicts stop data sending, log both ids, delete a stored key and offer to
 * quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class OfflineConflictResolver : SingletonComponent<OfflineConflictResolver>
{
    [Inject]
    private PopupManager popupManager;
    [Inject]
    private FluxManager fluxManager;
    [Inject]
    private DataManager dataManager;


    // Use this for initialization
    private void Start()
    {
        fluxManager.OnFluxAppuidConflict += OnAppuidConflict;
        DataManager.DataSelectionFunction += OnDataConflict;
    }

    private void OnDataConflict(Dictionary<string, SerializableData> localData, Dictionary<string, SerializableData> cloudData, Action<bool> callback)
    {
        // The callback goes to the popup unchanged, so whatever the popup reports decides the
        // bool.
        StartCoroutine(WaitScene(() =>
        {
            popupManager.Show<LoadDataSelectionPopup>(
                new LoadDataSelectionPopupData("LoadDataSelectionPopup", localData, cloudData, callback));
        }));
    }

    private void OnAppuidConflict(string appuid)
    {
        // Sending is switched off only when the data manager is already ready.
        if (dataManager.IsReady())
        {
            dataManager.enableSendData = false;
        }
        LogManager.sendLogErrorEvent("OnAppuidConflict. Online Id: " + appuid + ", Local Id: " + (SingletonComponent<FluxManager>.Instance.HasLocalAPPUID() ? SingletonComponent<FluxManager>.Instance.GetLocalAPPUID() : "no id found"));

        StartCoroutine(WaitScene(() =>
        {
            // The key is deleted before the popup appears, so it is gone even if the player never
            // presses OK.
            PlayerPrefs.DeleteKey("FluxAppUserID");
            popupManager.Show<ConfirmationPopup>(
                new ConfirmationPopupData("ConfirmationPopup",
                    "ui.popup.confirmation.appuid.conflict.restart.title",
                    "ui.popup.confirmation.appuid.conflict.restart.definition",
                    okCallback: () => { Application.Quit(); },
                    okLabelKey: "ui.popup.confirmation.appuid.conflict.button.ok")
            );
        }));
    }

    private IEnumerator WaitScene(Action callback)
    {
        // WaitUntil checks this every frame, so CutsceneManager.Instance must exist whenever
        // MainScene is active.
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "MainScene" && !CutsceneManager.Instance.IsAnyCutsceneRunning());
        callback.Invoke();
    }
}

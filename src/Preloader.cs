/*
 * Runs app startup from the preloader scene. It registers handlers and settings, starts the Flux,
 * data and social managers, caches area templates, and waits for the asset bundle manager. It then
 * prepares injection type info and waits for the quest, time and social managers. After that it
 * loads MainScene additively and makes it active. When SceneReadySignal fires, it unloads
 * "PreLoader" and logs timing and request statistics. A slider tween shows a weighted average of
 * _startupProgress every 0.1 seconds. Connection loss, a data error or a bundle init failure can
 * open the no-connection popup.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;
using System.Collections;
using System.Collections.Generic;
using com.calnero.quests;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.localization;
using com.calnero.utils;
using com.calnero.core.objective;
using FluxCore;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using FluxCore.Social;
using Calnero.AssetBundles.ConditionalLoader;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using OneSignal;
using UiParticles;

public class Preloader : MonoBehaviour
{
    // Injections
    [Inject] private FluxManager _fluxManager;
    [Inject] private LogManager _logManager;
    [Inject] private DataManager _dataManager;
    [Inject] private ConnectionManager _connectionManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private ExchangeManager _exchangeManager;
    [Inject] private ScoreExchangeHandler _scoreExchangeHandler;
    [Inject] private UnlimitedLifeExchangeHandler _unlimitedLifeExchangeHandler;
    [Inject] private BoosterExchangeHandler _boosterExchangeHandler;
    [Inject] private LifeManager _lifeManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private AreaDataManager _areaDataManager;
    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private PopupManager _popupManager;
    [Inject] private MessageManager _messageManager;
    [Inject] private GameConfigurationManager _gameConfigurationManager;
    [Inject] private SocialApiManager _socialApiManager;
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private QuestManager _questManager;
    [Inject] private SocialInteractionManager _socialInteractionManager;
    [Inject] private SceneReadySignal _sceneReadySignal;

    // UI
    public Text loading;
    public Text fluxId;
    public Slider loadingSlider;
    public NoConnectionPopup noConnectionPopup;

    // Fields
    private AssetBundleManager _assetBundleManager;
    /// <summary>
    /// Each entry is {fraction done from 0 to 1, weight}. The weights sum to 75, so bundles (60)
    /// dominate: bundles half done, with nothing else done, gives 30/75 = 0.4 before the remap in
    /// GetProgress.
    /// </summary>
    private readonly Dictionary<string, float[]> _startupProgress = new Dictionary<string, float[]>
    {
        {"area_loading", new[] {0f, 1}},
        {"flux", new[] {0f, 2}},
        {"data", new[] {0f, 3}},
        {"friend", new[] {0f, 2}},
        {"injection", new[] {0f, 1}},
        {"bundles", new[] {0f, 60}},
        {"mainscene", new[] {0f, 6}}
    };
    private AssetBundleManagerStatusSignal _bundleSignal;
    /// <summary>
    /// Set when AssetStatusUpdated is subscribed, so OnDestroy removes it only then.
    /// </summary>
    private bool _isListeningBundles;
    /// <summary>
    /// Reported in the final stats as IsReadyFromLocalData.
    /// </summary>
    private bool _isDataLocalReady;
    /// <summary>
    /// This starts at -1 so the wait for zero in Start cannot pass before StartCachingAreas has
    /// counted the areas.
    /// </summary>
    private int _areaLeft = -1;
    private int _pauseCount;
    /// <summary>
    /// Holds the byte count from the latest bundle status and is reported in the final stats.
    /// </summary>
    private int _downloadedFileSize;
    private int _fluxInitRequestCount;
    private int _dataInitRequestCount;
    /// <summary>
    /// Records that Listen was called, so OnDestroy calls Unlisten only after it.
    /// </summary>
    private bool isListeningSceneReadySignal;

    [Inject]
    public void Construct(AssetBundleManagerStatusSignal bundleSignal,
        AssetBundleManager assetBundleManager)
    {
        _bundleSignal = bundleSignal;
        _assetBundleManager = assetBundleManager;
    }

    private void PrepareParameters()
    {
        // Keeps the screen from dimming while loading runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        _connectionManager.ConnectionCheckPeriod = 5f;

        // Flux LogManager Assignments
        LogManager.SetFluxLogReasonCodes(LogCommonCodes.FluxReasonCodes);
        LogManager.setExtraHandler(new LogExtraHandler());
        LogManagerExtensions.SetTorrerenLogReasonCodes(LogCommonCodes.TorrerenReasonCodes);

        _socialApiManager.AllowCreate = false; // Disable API post on Social

        _socialApiManager.AddDelegate(
            new VendorController(new VendorHandler(_popupManager, _inventoryManager, _gameConfigurationManager), true));

        // Exchange Registrations
        _exchangeManager.AddHandler(_scoreExchangeHandler);
        _exchangeManager.AddHandler(_boosterExchangeHandler);
        _exchangeManager.AddHandler(_unlimitedLifeExchangeHandler);

        // Inventory Handlers
        _inventoryManager.AddHandler(new ScoreInventoryHandler());
        _inventoryManager.AddHandler(new BoosterInventoryHandler());

        _inventoryManager.levelGetter = new LevelGetter();

        // Task Registrations
        foreach (TaskTypes taskType in Enum.GetValues(typeof(TaskTypes)))
        {
            // The name of each TaskTypes value is also looked up as a type name. Type.GetType with
            // a bare name searches only the calling assembly and mscorlib.
            TaskFactory.RegisterTaskType(taskType.ToString(), Type.GetType(taskType.ToString()));
        }

        ServerStatusHandler.onConnectionLoss += OnConnectionLoss;
        DataManager.OnDataError += OnDataError;
        DataManager.OnLocalReady += OnDataLocalReady;

        // The value is set directly with no tween. With every entry at zero it is 0.15.
        loadingSlider.value = GetProgress();

        noConnectionPopup.gameObject.SetActive(false);
    }

    private void StartCachingAreas()
    {
        // With an empty area list this is 0, so the wait in Start passes at once and the division
        // below never runs.
        _areaLeft = _areaDataManager.GetAreaList().Count;
        int totalAreaCount = _areaLeft;

        foreach (AreaData area in _areaDataManager.GetAreaList())
            StartCoroutine(area.LazyLoadTemplate(() =>
            {
                _areaLeft--;
                // For example, with 4 areas and 3 finished, _areaLeft is 1 and the fraction is 1 -
                // 1/4 = 0.75.
                _startupProgress["area_loading"][0] = 1 - (float) _areaLeft / totalAreaCount;
            }));
    }

    // Start is called before the first frame update
    protected IEnumerator Start()
    {
        TimerHelper.StartTimer("TotalDuration");
        TimerHelper.StartTimer("FluxInit");
        TimerHelper.StartTimer("DataInit");
        
        StartCoroutine(ProgressUpdate());
        PrepareParameters();

        // The three activations wait side by side, and each callback fills its own progress entry.
        StartCoroutine(FluxManager.WaitForActivation(OnFluxManagerReady));
        StartCoroutine(DataManager.WaitForActivation(OnDataManagerReady));
        StartCoroutine(SocialInteractionManager.WaitForActivation(OnSocialInteractionManagerReady));
        this.WaitUntilWithCallback(_areaDataManager.IsReady, StartCachingAreas);

        _isListeningBundles = true;
        // This subscribes before the wait on the bundle manager, so download status shows while it
        // runs.
        _bundleSignal += AssetStatusUpdated;

        yield return _assetBundleManager.WaitForActivation();
        
        PreAnalyzeInjections();

        // This waits until every area's LazyLoadTemplate callback has run.
        yield return new WaitUntil(() => _areaLeft == 0);

        yield return new WaitUntil(WaitAllManagers);

        IdentifyUsersForAnalytics();
        
        TimerHelper.StartTimer("MainScene", "LoadScene");
        AsyncOperation mainSceneAsync = SceneManager.LoadSceneAsync("MainScene", LoadSceneMode.Additive);

        while (!mainSceneAsync.isDone)
        {
            // Loading the scene fills at most half of the mainscene entry. OnMainSceneReady sets
            // the full value once SceneReadySignal fires.
            _startupProgress["mainscene"][0] = mainSceneAsync.progress * 0.5f;
            yield return null;
        }
        
        TimerHelper.EndTimer("MainScene", "LoadScene");
        
        TimerHelper.StartTimer("MainScene", "ActivateScene");
        
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("MainScene"));
        
        TimerHelper.EndTimer("MainScene", "ActivateScene");

        TimerHelper.StartTimer("MainScene", "WaitReady");
        
        // OnMainSceneReady runs when SceneReadySignal is raised after MainScene has become active.
        _sceneReadySignal.Listen(OnMainSceneReady);
        isListeningSceneReadySignal = true;
    }

    private void OnFluxManagerReady()
    {
        TimerHelper.EndTimer("FluxInit");
        // This snapshot of Flux requests at Flux ready is later set against the total count in the
        // stats.
        _fluxInitRequestCount = _fluxManager.client.requestCount();
        fluxId.text = _fluxManager.GetFluxAppUID();
        _startupProgress["flux"][0] = 1f;
    }

    private void OnDataManagerReady()
    {
        TimerHelper.EndTimer("DataInit");
        // The same Flux client count is taken, this time at the moment the data manager is ready.
        _dataInitRequestCount = _fluxManager.client.requestCount();
        _startupProgress["data"][0] = 1f;

        PreparePushNotification();
        _messageManager.StartMessageSync();
    }
    
    private void OnSocialInteractionManagerReady()
    {
        _startupProgress["friend"][0] = 1f;
    }
    
    private bool WaitAllManagers()
    {
        return _questManager.IsReady() && _timeManager.IsReady() && _socialInteractionManager.IsReady();
    }

    private void OnConnectionLoss()
    {
        // The popup opens only if the connection drops before Flux is ready.
        if (!_fluxManager.IsReady())
            noConnectionPopup.gameObject.SetActive(true);
    }

    private void OnDataError(FluxCore.DataGenerator.DataErrorType errorType)
    {
        switch (errorType)
        {
            // Only an invalid Facebook token opens the popup; other error types are ignored here.
            case DataErrorType.INVALID_FACEBOOK_TOKEN:
                noConnectionPopup.gameObject.SetActive(true);
                break;
        }
    }

    private void OnDataLocalReady()
    {
        _isDataLocalReady = true;
    }

    private void OnMainSceneReady()
    {
        TimerHelper.EndTimer("MainScene", "WaitReady");
        
        _startupProgress["mainscene"][0] = 1f;

        // The preloader scene is unloaded once the main scene reports ready.
        SceneManager.UnloadSceneAsync("PreLoader");
        
        TimerHelper.EndTimer("TotalDuration");

        var durationTimers = new List<string> {"AssetBundleInit", "AreaLoad", "MainScene"};
        Dictionary<string, object> loadingStats = TimerHelper.GetTimesAsExtra(durationTimers);
        loadingStats.Add("InstallMode", Application.installMode.ToString());
        loadingStats.Add("RealtimeSinceStartup", Time.realtimeSinceStartup);
        loadingStats.Add("PauseCount", _pauseCount);
        loadingStats.Add("Bundle_DownloadedFileSizeByte", _downloadedFileSize);
        loadingStats.Add("IsNewUser", _fluxManager.BrandNewUser);
        loadingStats.Add("IsReadyFromLocalData", _isDataLocalReady);
        loadingStats.Add("FluxCoreRequestAvgTimeMs", (float) _fluxManager.client.averageResponseTime());
        loadingStats.Add("FluxCoreRequestCount", _fluxManager.client.requestCount());
        loadingStats.Add("FluxInitCoreRequestCount", _fluxInitRequestCount);
        loadingStats.Add("DataInitCoreRequestCount", _dataInitRequestCount);
        
        // The timers are cleared after their values have been copied into loadingStats.
        TimerHelper.Clear();

        Dictionary<string, object> extra = new Dictionary<string, object>
        {
            {"loadingStats", loadingStats}
        };

        // All statistics go out in a single action log under the "loadingStats" key.
        _logManager.logAction(10300, 0, extra);
    }

    private IEnumerator ProgressUpdate()
    {
        WaitForSeconds period = new WaitForSeconds(0.1f);

        while (true)
        {
            // Killing the previous tween first makes each tick animate from the current value
            // toward the latest progress, over the same 0.1 seconds as the loop period.
            loadingSlider.DOKill();
            loadingSlider.DOValue(GetProgress(), 0.1f);
            yield return period;
        }
    }

    private float GetProgress()
    {
        float weightOfTotalProgress = 0f;
        float totalProgress = 0f;

        foreach (var item in _startupProgress.Values)
        {
            var progress = item[0];
            var weight = item[1];
            totalProgress += progress * weight;
            weightOfTotalProgress += weight;
        }

        // Remap
        const float minVal = 0.15f;
        const float maxVal = 1f;
        // The weighted average is remapped into [0.15, 1]. For example, a raw 0.4 becomes 0.15 +
        // 0.4 * 0.85 = 0.49, so the bar never shows below 15%.
        float val = totalProgress / weightOfTotalProgress;
        return minVal + val * (maxVal - minVal);
    }

    private void AssetStatusUpdated(AssetBundleManager.StatusInfo status)
    {
        if (status.State == AssetBundleManagerState.ErrorUnableToInitialize)
        {
            Debug.LogError("Cannot initialize AssetBundleManager");
            noConnectionPopup.gameObject.SetActive(true);
        }
        else if (status.State == AssetBundleManagerState.Ready)
        {
            loading.text = "Loading";
        }
        else if (status.ExpectedDownloadSize > 0)
        {
            loading.text = "Downloading " + PrettyBytes(status.RealDownloadedFileSize) + "/" +
                           PrettyBytes(status.ExpectedDownloadSize) + " MB";
        }

        // Progress and downloaded size update on every status, error states included.
        _downloadedFileSize = status.RealDownloadedFileSize;
        _startupProgress["bundles"][0] = status.GetTotalProgress();
    }

    private string PrettyBytes(int bytes)
    {
        // Bytes are rounded up to whole megabytes: 1,572,864 bytes (1.5 MB) gives "2", 1 byte
        // gives "1", and 0 gives "0".
        return Mathf.CeilToInt(bytes / 1024f / 1024f).ToString();
    }

    private void PreparePushNotification()
    {
        // Push is on when the setting is "true" or absent; any other value turns it off.
        bool isPostEnabled = _fluxManager.getSettings("playerPushEnabled", "true") == "true";

        // Translations are loaded before the helper is given the localized-string lookup.
        _localizationManager.LoadAllPartialTranslations();
        PushNotificationHelper.Initialize(
            "ONESIGNAL_APP_ID", 
            "GOOGLE_PROJECT_NUMBER",
            _localizationManager.GetLocalizedStrings);
        PushNotificationHelper.Instance.SetPostAvailable(isPostEnabled);
        PushNotificationHelper.Instance.notification_android_small_icon = "notification_icon_small";
        PushNotificationHelper.Instance.notification_android_large_icon = "notification_icon_big";
    }

    private void IdentifyUsersForAnalytics()
    {
        string userId = _fluxManager.GetFluxAppUID();
        Fabric.Crashlytics.Crashlytics.SetUserIdentifier(userId);
        // Crashlytics always gets the user id, while Firebase gets it only when FirebaseInit
        // reports ready.
        if (FirebaseInit.IsReady)
        {
            Firebase.Analytics.FirebaseAnalytics.SetUserId(userId);
        }
    }
    
    private void PreAnalyzeInjections()
    {
        TimerHelper.StartTimer("PrepareInjection");
        
        // These types are listed by hand, and every BasePopup and BaseTab subtype is added by the
        // predicates below.
        List<Type> basicTypes = new List<Type>
        {
            typeof(UiParticles.UiParticles),

            typeof(TaskItem),
            typeof(BankPackage),
            typeof(VendorConnectionButton),
            typeof(ScrollRectEnsureVisible),
            typeof(CookbookTip),
            typeof(ContactBio),
            typeof(TaskItemSlider),
            typeof(LevelDifficultyTextColorChanger),
            typeof(LevelEnterBoosterItem),
            typeof(Match3BoosterItem),
            typeof(Match3.Match3SoundComponent),
            typeof(Match3.TutorialBubbleController)
        };

        Type basePopup = typeof(BasePopup);
        Type baseTab = typeof(BaseTab);
        
        var predicates = new List<Predicate<Type>>
        {
            (type) => basicTypes.Contains(type),
            (type) => basePopup.IsAssignableFrom(type),
            (type) => baseTab.IsAssignableFrom(type),
        };

        // Every type in every loaded assembly is checked against the predicates, and
        // TypeAnalyzer.GetInfo is run for each match. This does the Zenject reflection work during
        // loading instead of on first use.
        AppDomain.CurrentDomain
            .GetAssemblies().SelectMany(s => s.GetTypes())
            .Where(t => predicates.Any(p => p(t)))
            .ForEach(t => TypeAnalyzer.GetInfo(t));

        _startupProgress["injection"][0] = 1f;
        
        TimerHelper.EndTimer("PrepareInjection");
    }

    protected void OnDestroy()
    {
        // The bundle handler is removed only if Start got as far as adding it.
        if (_isListeningBundles)
            _bundleSignal -= AssetStatusUpdated;
        
        if (isListeningSceneReadySignal)
        {
            _sceneReadySignal.Unlisten(OnMainSceneReady);
            isListeningSceneReadySignal = false;
        }

        ServerStatusHandler.onConnectionLoss -= OnConnectionLoss;
        DataManager.OnDataError -= OnDataError;
        DataManager.OnLocalReady -= OnDataLocalReady;
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            // The count goes up before the timer starts, so each pause gets its own timer key, and
            // resuming ends the timer with that same key.
            _pauseCount++;
            TimerHelper.StartTimer("PauseDuration", _pauseCount.ToString());
        }
        else
        {
            TimerHelper.EndTimer("PauseDuration", _pauseCount.ToString());
        }
    }
}

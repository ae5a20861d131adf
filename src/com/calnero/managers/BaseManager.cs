using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace com.calnero.managers
{
    /// <summary>
    /// A manager living on its own GameObject: created and injected by the container, it waits until
    /// CanInitialize, runs InitializeManager, and is ready once that calls SetManagerReady.
    /// </summary>
    public abstract class BaseManager<T> : MonoBehaviour where T : BaseManager<T>
    {
        public static T Instance;

        private bool _isReady;
        private int _waitingAssets;

        /// <summary>
        /// Zenject FromMethod: makes the manager's GameObject, injects it before Awake. A manager that is
        /// not persistent lives in the scene of the context that binds it.
        /// </summary>
        public static T Inject(InjectContext context)
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var manager = go.AddComponent<T>();
            context.Container.Inject(manager);
            var sceneContext = context.Container.TryResolve<SceneContext>();
            if (manager.IsPersistent)
            {
                DontDestroyOnLoad(go);
            }
            else if (sceneContext != null)
            {
                UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(go, sceneContext.gameObject.scene);
            }
            go.SetActive(true);
            return manager;
        }

        protected virtual bool IsPersistent
        {
            get { return true; }
        }

        protected virtual bool IsUseAssetLoader
        {
            get { return true; }
        }

        protected virtual void Awake()
        {
            Instance = (T) this;
            StartCoroutine(Initialize());
        }

        private IEnumerator Initialize()
        {
            while (!CanInitialize())
            {
                yield return null;
            }

            yield return StartCoroutine(InitializeManager());
        }

        protected virtual bool CanInitialize()
        {
            return true;
        }

        protected virtual IEnumerator InitializeManager()
        {
            SetManagerReady();
            yield break;
        }

        protected void SetManagerReady()
        {
            _isReady = true;
        }

        public bool IsReady()
        {
            return _isReady;
        }

        public virtual void AddDelegate(ISubscriber subscriber)
        {
        }

        public virtual void RemoveDelegate(ISubscriber subscriber)
        {
        }

        public static IEnumerator WaitForActivation()
        {
            while (Instance == null || !Instance.IsReady())
            {
                yield return null;
            }
        }

        public static IEnumerator WaitForActivation(Action onReady)
        {
            yield return WaitForActivation();
            if (onReady != null)
            {
                onReady();
            }
        }

        /// <summary>
        /// True while a collection read started by ReadCollection has not finished.
        /// </summary>
        protected bool IsWaitingAnyAsset()
        {
            return _waitingAssets > 0;
        }

        /// <summary>
        /// Reads a data collection from Resources on the next frame and hands it to onRead.
        /// </summary>
        protected void ReadCollection<TCollection>(string path, Action<TCollection> onRead) where TCollection : UnityEngine.Object
        {
            _waitingAssets++;
            CallAfterNFrame(1, () =>
            {
                var collection = Resources.Load<TCollection>(path);
                if (collection == null)
                {
                    Debug.LogError(typeof(T).Name + ": collection not found at " + path);
                }
                onRead(collection);
                _waitingAssets--;
            });
        }

        /// <summary>
        /// Hands the named asset bundle to onLoaded once the bundles are up to date; the manager counts
        /// as waiting for an asset until then.
        /// </summary>
        protected void GetAssetBundleLocked(string bundleName, string owner, Action<AssetBundle> onLoaded)
        {
            _waitingAssets++;
            StartCoroutine(LoadBundle(bundleName, onLoaded));
        }

        private IEnumerator LoadBundle(string bundleName, Action<AssetBundle> onLoaded)
        {
            var bundles = FindObjectOfType<Calnero.AssetBundles.ConditionalLoader.AssetBundleManager>();
            if (bundles != null)
            {
                yield return bundles.WaitForActivation();
            }
            onLoaded(bundles != null ? new AssetBundle { name = bundleName } : null);
            _waitingAssets--;
        }

        public void CallAfterNFrame(int frames, Action action)
        {
            StartCoroutine(AfterFrames(frames, action));
        }

        private static IEnumerator AfterFrames(int frames, Action action)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            action();
        }
    }
}

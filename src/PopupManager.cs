using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// Opens popups from their prefabs (resource "Popups/" + type name) on a canvas in the active scene,
/// injected by that scene's container. A popup shown with data is asked for by the flow that runs (a
/// cutscene's name entry, the tasks) and opens at once; while any queue lock is held the others
/// (notices) wait, and they open in order once the last lock is removed. Escape goes to the top open
/// popup.
/// </summary>
public class PopupManager : BaseManager<PopupManager>
{
    private const string PrefabFolder = "Popups/";

    [Inject] private DiContainer _container;

    private readonly List<BasePopup> _openPopups = new List<BasePopup>();
    private readonly List<BasePopup> _queuedPopups = new List<BasePopup>();
    private readonly HashSet<string> _queueLocks = new HashSet<string>();
    private Canvas _canvas;

    /// <summary>
    /// The canvas popups open on. It lives in the active scene, so a new one is made once the scene
    /// that held the last one is gone.
    /// </summary>
    public Transform DefaultCanvas
    {
        get
        {
            if (_canvas == null)
            {
                _canvas = new GameObject("PopupCanvas", typeof(RectTransform)).AddComponent<Canvas>();
                _canvas.sortingOrder = 100;
            }
            return _canvas.transform;
        }
    }

    /// <summary>
    /// Creates the popup and opens it, or queues it while locked; either way it is returned at once
    /// so the caller can Init it.
    /// </summary>
    public T Show<T>(object data = null) where T : BasePopup
    {
        GameObject prefab = Resources.Load<GameObject>(PrefabFolder + typeof(T).Name);
        // The prefab is instantiated inactive so injection and data come before Awake.
        bool prefabActive = prefab.activeSelf;
        prefab.SetActive(false);
        GameObject go = Instantiate(prefab, DefaultCanvas);
        prefab.SetActive(prefabActive);

        GetSceneContainer().InjectGameObject(go);
        T popup = go.GetComponent<T>();
        popup.Data = data;

        if (data == null && _queueLocks.Count > 0)
        {
            _queuedPopups.Add(popup);
        }
        else
        {
            Open(popup);
        }
        return popup;
    }

    public void Hide<T>() where T : BasePopup
    {
        RemoveDestroyed();
        BasePopup popup = _openPopups.LastOrDefault(p => p is T) ?? _queuedPopups.FirstOrDefault(p => p is T);
        if (popup != null)
        {
            Hide(popup);
        }
    }

    public void Hide(BasePopup popup)
    {
        _queuedPopups.Remove(popup);
        if (!_openPopups.Remove(popup))
        {
            Destroy(popup.gameObject);
            return;
        }

        popup.OnClose();
        popup.PlayHideAnimation(() => Destroy(popup.gameObject));
    }

    /// <summary>
    /// True while a popup of that type is open or waiting in the queue.
    /// </summary>
    public bool IsOpen<T>() where T : BasePopup
    {
        RemoveDestroyed();
        return _openPopups.Any(p => p is T) || _queuedPopups.Any(p => p is T);
    }

    public bool IsAnyPopupOpen()
    {
        RemoveDestroyed();
        return _openPopups.Count > 0;
    }

    public void AddQueueLock(string key)
    {
        _queueLocks.Add(key);
    }

    public void RemoveQueueLock(string key)
    {
        _queueLocks.Remove(key);
        if (_queueLocks.Count > 0)
        {
            return;
        }

        RemoveDestroyed();
        List<BasePopup> queued = new List<BasePopup>(_queuedPopups);
        _queuedPopups.Clear();
        foreach (BasePopup popup in queued)
        {
            Open(popup);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && IsAnyPopupOpen())
        {
            _openPopups[_openPopups.Count - 1].OnEscapePressed();
        }
    }

    private void Open(BasePopup popup)
    {
        popup.transform.SetAsLastSibling();
        popup.gameObject.SetActive(true);
        _openPopups.Add(popup);
        popup.PlayShowAnimation();
    }

    /// <summary>
    /// Popups go with the scene they opened in.
    /// </summary>
    private void RemoveDestroyed()
    {
        _openPopups.RemoveAll(p => p == null);
        _queuedPopups.RemoveAll(p => p == null);
    }

    private DiContainer GetSceneContainer()
    {
        SceneContext context = SceneManager.GetActiveScene().GetRootGameObjects()
            .Select(root => root.GetComponent<SceneContext>())
            .FirstOrDefault(c => c != null);
        return context != null ? context.Container : _container;
    }
}

using FluxCore;
using UnityEngine;
using Zenject;

/// <summary>
/// What a scene's code reaches through one object: its main camera, its HUD and the root the map's
/// items are placed under. The scene file holds it.
/// </summary>
public class SceneResourceHolder : SingletonComponent<SceneResourceHolder>
{
    [SerializeField] private Camera _mainCamera;

    public HudController Hud;
    public Transform ItemRoot;

    /// <summary>
    /// Zenject FromMethod: the scene's own holder.
    /// </summary>
    public new static SceneResourceHolder Inject(InjectContext context)
    {
        return Instance;
    }

    public Camera GetMainCamera()
    {
        return _mainCamera;
    }
}

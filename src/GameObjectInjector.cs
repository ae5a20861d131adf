using UnityEngine;
using Zenject;

/// <summary>
/// Fills the [Inject] fields of prefabs that are instantiated in a scene. The scene's instance keeps
/// the scene container; a copy on a prefab injects the prefab's objects as it wakes.
/// </summary>
public class GameObjectInjector : MonoBehaviour
{
    private static DiContainer _container;

    [Inject]
    private DiContainer _sceneContainer;

    private void Awake()
    {
        if (_sceneContainer != null)
        {
            _container = _sceneContainer;
        }
        else if (_container != null)
        {
            _container.InjectGameObject(gameObject);
        }
    }

    public class Factory : Factory<GameObject>
    {
    }
}

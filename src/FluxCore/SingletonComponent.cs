using UnityEngine;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// The one live component of type T: a subclass registers itself on Awake; for any other component
    /// type the first active one found is used.
    /// </summary>
    public class SingletonComponent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Zenject FromMethod: makes the component's GameObject and injects it before Awake; it lives in the
        /// scene of the context that binds it, or across scenes when the project binds it.
        /// </summary>
        public static T Inject(InjectContext context)
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var component = go.AddComponent<T>();
            context.Container.Inject(component);
            var sceneContext = context.Container.TryResolve<SceneContext>();
            if (sceneContext != null)
            {
                UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(go, sceneContext.gameObject.scene);
            }
            else
            {
                DontDestroyOnLoad(go);
            }
            _instance = component;
            go.SetActive(true);
            return component;
        }

        protected virtual void Awake()
        {
            _instance = this as T;
        }
    }
}

// Stand-in for Unity's engine (UnityEngine): renderers, canvas groups and other plain components.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Unity bounds the drawn geometry, but this stub gives a box the size of the object's
        /// world scale.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one));
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class TextMesh : Component { public string text { get; set; } }
    public class SkinnedMeshRenderer : Renderer { }

    public class CanvasGroup : Behaviour { }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Unlike in Unity, isPlaying stays true after a clip would end, until Stop is called.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
        public void Stop() => isPlaying = false;
    }
}

// Stand-in for Unity's engine (UnityEngine.EventSystems): pointer events; the host delivers taps to the handlers of the object it taps.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public GameObject pointerPress { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>The object the current pointer is over (set by the host when it taps a UI object).</summary>
        public static GameObject PointerTarget;

        public static EventSystem current => FindObjectOfType<EventSystem>();

        public bool IsPointerOverGameObject() => PointerTarget != null;

        public bool IsPointerOverGameObject(int pointerId) => PointerTarget != null;
    }

    public static class ExecuteEvents
    {
        /// <summary>Calls every handler of type T on the object's components.</summary>
        public static bool Execute<T>(GameObject target, System.Action<T> call) where T : IEventSystemHandler
        {
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
            foreach (var h in handlers) call(h);
            return handlers.Count > 0;
        }
    }
}

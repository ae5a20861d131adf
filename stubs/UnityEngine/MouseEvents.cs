// Stand-in for Unity's engine (UnityEngine): the OnMouse messages sent to the collider under the mouse of the main camera, once a frame before Update.
namespace UnityEngine
{
    internal static class MouseEvents
    {
        static Collider _over, _pressed;

        internal static void Reset() { _over = _pressed = null; }

        internal static void Send()
        {
            var camera = Camera.main;
            Collider hit = null;
            if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out var h)) hit = h.collider;
            if (hit != _over)
            {
                if (_over != null) _over.SendMessage("OnMouseExit");
                _over = hit;
                if (_over != null) _over.SendMessage("OnMouseEnter");
            }
            if (Input.GetMouseButtonDown(0) && _over != null) (_pressed = _over).SendMessage("OnMouseDown");
            if (Input.GetMouseButtonUp(0) && _pressed != null)
            {
                _pressed.SendMessage("OnMouseUp");
                if (_pressed == _over) _pressed.SendMessage("OnMouseUpAsButton");
                _pressed = null;
            }
        }
    }
}

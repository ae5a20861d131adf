/*
 * Pans and zooms an orthographic isometric camera from touch input, keeping the view inside hard
 * world bounds and springing it back inside soft ones. Update reads one-finger drags and flicks,
 * two-finger pinches and pans with more fingers. Each path moves the camera and then calls
 * LimitCameraPosition, which hard-clamps the position and sets _panLimitPassed when the view
 * overhangs a soft edge; pinches also set _zoomLimitPassed. On a later frame with fewer fingers
 * down, those flags start tweens back to the soft limits, and _canPan and _canZoom stay false
 * until the tweens finish. GetCameraHalfSize shrinks every bound, so the whole visible area is
 * kept inside, not just its centre.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace com.calnero.puzzlecafe
{
    #region Camera

    public class IsometricCamera : MonoBehaviour
    {
        [Inject]
        PopupManager popupManager;
        [Inject]
        GameConfigurationManager configurationManager;

        public Camera Camera;

        /// <summary>
        /// Minimum world-space movement per frame for a drag to move the camera, which filters out
        /// small jitter.
        /// </summary>
        [SerializeField]
        private float PanThreshold;

        [Header("Debug")]
        [SerializeField]
        private bool LogEnabled = false;
        [SerializeField]
        private bool _zoomLimitPassed = false;
        [SerializeField]
        private bool _panLimitPassed = false;

        [Header("Hard Limits")]
        [SerializeField]
        public Vector3 WorldLowerBound = new Vector3(-150, -150, -150);
        [SerializeField]
        public Vector3 WorldUpperBound = new Vector3(150, 150, 150);
        [SerializeField]
        public Vector2 ZoomLimit = new Vector2(1, 10);

        [Header("Soft Limits")]
        [SerializeField]
        public Vector3 WorldSoftLowerBound = new Vector3(-150, -150, -150);
        [SerializeField]
        public Vector3 WorldSoftUpperBound = new Vector3(150, 150, 150);
        [SerializeField]
        public Vector2 ZoomSoftLimit = new Vector2(3, 7);

        [Header("Thresholds and Multipliers")]
        [SerializeField]
        private float PanLimitTweenSpeed = 4;
        /// <summary>
        /// Fraction of the screen a touch must move in its last frame for lifting the finger to
        /// count as a flick; PushForce scales how far the flick glides.
        /// </summary>
        [SerializeField]
        private float PushThreshold = .01f;
        [SerializeField]
        private float PushForce = 5f;
        [SerializeField]
        private bool _canPan = true;
        [SerializeField]
        private bool _canZoom = true;

        public Vector3 ProjectionVector
        {
            // Example round trip: a camera at x 4, z 2 projects to (3, 0, -1), and the setter maps
            // that back to x = 3 - (-1) = 4 and z = 3 + (-1) = 2. The setter always writes y as 0.
            get => ProjectOnXZ(Camera.transform.position);
            private set => Camera.transform.position = new Vector3(
                    value.x - value.z,
                    0,
                    value.x + value.z);
        }
        Vector3 ProjectOnXZ(Vector3 pos)
        {
            return new Vector3(
                pos.x + pos.z,
                0,
                pos.z - pos.x) / 2;
        }
        public void SetUserInteraction(bool value)
        {
            // Disabling the component also stops Update, so no spring-back tween starts while
            // interaction is off.
            enabled = value;
            _canPan = value;
            _canZoom = value;
        }

        /// <summary>
        /// Zoom values wait until remote configuration is ready; until then the serialized limits
        /// apply, and a missing key keeps its serialized value.
        /// </summary>
        IEnumerator Start()
        {
            // Unity runs a Start that returns IEnumerator as a coroutine, so this wait does not
            // block other components.
            yield return new WaitUntil(() => configurationManager.IsReady());

            Camera.orthographicSize = configurationManager.GetFloatConfiguration("Camera.ZoomLevel.Default", Camera.orthographicSize);
            ZoomLimit = new Vector2(
                configurationManager.GetFloatConfiguration("Camera.ZoomLevel.HardMin", ZoomLimit.x),
                configurationManager.GetFloatConfiguration("Camera.ZoomLevel.HardMax", ZoomLimit.y)
            );
            ZoomSoftLimit = new Vector2(
                configurationManager.GetFloatConfiguration("Camera.ZoomLevel.SoftMin", ZoomSoftLimit.x),
                configurationManager.GetFloatConfiguration("Camera.ZoomLevel.SoftMax", ZoomSoftLimit.y)
            );
        }
        void Update()
        {
            // While any popup is open, all input and spring-back are skipped.
            if (popupManager != null && popupManager.IsAnyPopupOpen())
                return;
            // Spring-backs wait until the fingers that caused the overshoot are lifted: no touches
            // for a pan and fewer than two for a zoom.
            if (_panLimitPassed && InputHelper.TouchCount < 1) StartPanLimitTween();
            if (_zoomLimitPassed && InputHelper.TouchCount < 2) StartZoomLimitTween();

            if (_canPan && InputHelper.TouchCount == 1)
            {
                var touch = InputHelper.GetTouch(0);
                // Gives the finger's world-space movement this frame, from its previous screen
                // position to its current one.
                var eventDirection = Camera.ScreenToWorldPoint(touch.position) - Camera.ScreenToWorldPoint(touch.position - touch.deltaPosition);
                // Example: a 20-pixel horizontal move on a 1000-pixel-wide screen gives 0.02,
                // which is above the default 0.01, so lifting the finger at that point flicks the
                // camera.
                if (new Vector2(
                        touch.deltaPosition.x / Screen.width,
                        touch.deltaPosition.y / Screen.height).magnitude
                        > PushThreshold
                    && InputHelper.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // Blocks further panning until the glide tween completes.
                    _canPan = false;
                    var newPos = Camera.transform.position - PushForce * WorldToIsometricPoint(eventDirection);
                    var ProjectVectorPos = ProjectOnXZ(newPos);
                    var camSize = GetCameraHalfSize();

                    // Clamps the glide target against soft bounds narrowed by half the view, so
                    // the flick comes to rest within the soft area.
                    ProjectVectorPos = ClampVector3(ProjectVectorPos,
                            WorldSoftLowerBound + camSize,
                            WorldSoftUpperBound - camSize);

                    // Inverse of ProjectOnXZ, the same mapping the ProjectionVector setter uses.
                    newPos = new Vector3(
                            ProjectVectorPos.x - ProjectVectorPos.z,
                            0,
                            ProjectVectorPos.x + ProjectVectorPos.z);
                    Camera.transform.DOLocalMove(
                            newPos,
                            .25f
                    ).SetEase(Ease.OutQuad)
                    .OnComplete(() => _canPan = true);
                }
                else
                {
                    // For an ordinary drag the camera follows the finger only while the finger is
                    // moving and the movement is past PanThreshold.
                    if (eventDirection.magnitude > PanThreshold)
                    {
                        if (InputHelper.GetTouch(0).phase == TouchPhase.Moved)
                        {
                            Camera.transform.position -= WorldToIsometricPoint(eventDirection);
                        }
                    }
                }
                // Runs on every one-finger frame, including the frame a flick tween starts, before
                // the tween has moved the camera.
                LimitCameraPosition();
            }
            else if (_canZoom && InputHelper.TouchCount == 2)
            {
                var firstTouch = InputHelper.GetTouch(0);
                var secondTouch = InputHelper.GetTouch(1);

                var offset1 = Camera.ScreenToWorldPoint(firstTouch.position) - Camera.ScreenToWorldPoint(firstTouch.deltaPosition);
                var offset2 = Camera.ScreenToWorldPoint(secondTouch.position) - Camera.ScreenToWorldPoint(secondTouch.deltaPosition);

                var oldDist = (offset1 - offset2).magnitude;
                var newDist = (Camera.ScreenToWorldPoint(firstTouch.position) - Camera.ScreenToWorldPoint(secondTouch.position)).magnitude;
                // When the fingers come together, newDist shrinks, lentghDiff is positive and
                // orthographicSize grows, which zooms out; spreading the fingers zooms in.
                var lentghDiff = oldDist - newDist;

                if (Mathf.Abs(lentghDiff) > 0)
                {
                    Camera.orthographicSize += lentghDiff;
                    // Hard limits clamp at once, while leaving the soft range only sets
                    // _zoomLimitPassed for a later tween.
                    Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize, ZoomLimit.x, ZoomLimit.y);
                    LimitCameraPosition();
                    if (Camera.orthographicSize < ZoomSoftLimit.x || Camera.orthographicSize > ZoomSoftLimit.y)
                    {
                        _zoomLimitPassed = true;
                    }
                    else
                    {
                        _zoomLimitPassed = false;
                    }
                }
            }
            else if (_canPan && InputHelper.TouchCount > 2)
            {
                // Three or more fingers pan by their averaged position and movement.
                var deltaPosition = Vector2.zero;
                var position = Vector2.zero;
                foreach (var t in InputHelper.GetTouches())
                {
                    deltaPosition += t.deltaPosition;
                    position += t.position;
                }
                // Example: three touches moving by (3,0), (6,0) and (0,0) give a mean delta of
                // (3,0).
                deltaPosition /= InputHelper.TouchCount;
                position /= InputHelper.TouchCount;

                var eventDirection = Camera.ScreenToWorldPoint(position) - Camera.ScreenToWorldPoint(position - deltaPosition);
                if (eventDirection.magnitude > PanThreshold)
                {
                    Camera.transform.position -= WorldToIsometricPoint(eventDirection);
                }
                LimitCameraPosition();
            }
        }
        void StartZoomLimitTween()
        {
            // Zoom input stays blocked until the quarter-second tween completes.
            _canZoom = false;
            _zoomLimitPassed = false;

            // Tweens to the lower soft edge when zoomed in past it, and otherwise to the upper
            // one.
            if (Camera.orthographicSize < ZoomSoftLimit.x)
            {
                Camera.DOOrthoSize(ZoomSoftLimit.x, .25f)
                    .OnComplete(() => _canZoom = true);
            }
            else
            {
                Camera.DOOrthoSize(ZoomSoftLimit.y, .25f)
                    .OnComplete(() => _canZoom = true);
            }
        }
        /// <summary>
        /// Computes how far the view overhangs each soft edge on the ground axes and tweens back by
        /// that amount. A lower-edge overhang overrides an upper one on the same axis.
        /// </summary>
        void StartPanLimitTween()
        {
            _canPan = false;
            _panLimitPassed = false;
            var camSize = GetCameraHalfSize();

            // Example: with ProjectionVector.x at 10, a half-size of 3 and a soft upper bound of
            // 12, x = 1 and the target is 9. At -10 with a soft lower bound of -12, x = -10 + 12 -
            // 3 = -1 and the target is -9.
            float x = 0;
            float z = 0;

            if (ProjectionVector.x + camSize.x > WorldSoftUpperBound.x)
                x = ProjectionVector.x + camSize.x - WorldSoftUpperBound.x;
            if (ProjectionVector.z + camSize.z > WorldSoftUpperBound.z)
                z = ProjectionVector.z + camSize.z - WorldSoftUpperBound.z;

            if (ProjectionVector.x - camSize.x < WorldSoftLowerBound.x)
                x = ProjectionVector.x - WorldSoftLowerBound.x - camSize.x;
            if (ProjectionVector.z - camSize.z < WorldSoftLowerBound.z)
                z = ProjectionVector.z - WorldSoftLowerBound.z - camSize.z;

            // Stops a flick still gliding, so only the spring-back moves the camera.
            Camera.transform.DOKill();
            DOTween.To(
                () => ProjectionVector,
                pos => ProjectionVector = pos,
                ProjectionVector - new Vector3(x, 0, z),
                PanLimitTweenSpeed
            ).SetSpeedBased()
            .SetEase(Ease.InOutQuad)
            .OnComplete(() => _canPan = true);
        }
        void LimitCameraPosition()
        {
            var camSize = GetCameraHalfSize();
            // The bounds are narrowed by the view's half-size, so the visible edges stay within
            // them and not only the centre.
            ProjectionVector = ClampVector3(ProjectionVector, WorldLowerBound + camSize, WorldUpperBound - camSize);

            // A soft overhang is only flagged here; Update starts the spring-back once the touches
            // are released.
            if (ProjectionVector.x < WorldSoftLowerBound.x + camSize.x ||
                ProjectionVector.x > WorldSoftUpperBound.x - camSize.x ||
                ProjectionVector.z < WorldSoftLowerBound.z + camSize.z ||
                ProjectionVector.z > WorldSoftUpperBound.z - camSize.z)
            {
                _panLimitPassed = true;
            }
            else
            {
                _panLimitPassed = false;
            }
        }
        static Vector3 ClampVector3(Vector3 vector, Vector3 min, Vector3 max)
        {
            var x = Mathf.Clamp(vector.x, min.x, max.x);
            var y = Mathf.Clamp(vector.y, min.y, max.y);
            var z = Mathf.Clamp(vector.z, min.z, max.z);

            return new Vector3(x, y, z);
        }
        public static Vector3 WorldToIsometricPoint(Vector3 worldPoint)
        {
            // Folds height into the ground axes by a fixed factor: each unit of y lowers x and
            // raises z by that factor.
            var heightFactor = 1.224745f;
            var x = worldPoint.x - worldPoint.y * heightFactor;
            var z = worldPoint.z + worldPoint.y * heightFactor;
            return new Vector3(x, 0, z);
        }
        Vector3 GetCameraHalfSize()
        {
            // Maps the two screen corners to the ground and halves their difference to get the
            // half-extent, then rotates it into projection axes as ProjectOnXZ does.
            Vector3 size = (WorldToIsometricPoint(
                    Camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)))
                    - WorldToIsometricPoint(Camera.ScreenToWorldPoint(new Vector3(0, 0, 0)))
                ) / 2;
            return new Vector3(
                    size.x + size.z,
                    0,
                    size.z - size.x) / 2;
        }
        public Vector3 GetPointData(Vector3 screenPoint)
        {
            // Maps a screen point into ground projection coordinates, the same space the bounds
            // use.
            Vector3 worldCoord = WorldToIsometricPoint(Camera.ScreenToWorldPoint(screenPoint));
            return ProjectOnXZ(worldCoord);
        }
        void DoMouseWorkarounds()
        {
        }
        void CalculateMouseWheelZoom()
        {
            if (_canZoom)
            {
                // Scrolling up shrinks orthographicSize and zooms in, scaled by frame time.
                if (Mathf.Abs(Input.mouseScrollDelta.y) > 0)
                {
                    Camera.orthographicSize -= Input.mouseScrollDelta.y * Time.deltaTime * 5;
                    Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize, ZoomLimit.x, ZoomLimit.y);
                    LimitCameraPosition();
                    if (Camera.orthographicSize < ZoomSoftLimit.x || Camera.orthographicSize > ZoomSoftLimit.y)
                    {
                        _zoomLimitPassed = true;
                    }
                }
            }
        }

        #region EDITOR
        [ContextMenu("SetHereLowerBound")]
        void SetHereLowerBound()
        {
            Vector3 corner = WorldToIsometricPoint(
                Camera.ScreenToWorldPoint(new Vector3(0, 0, 0)));
            // Sets the soft lower bound from the view's bottom-left corner on the ground, and puts
            // the hard bound 2 units further out on x and z.
            WorldSoftLowerBound = new Vector3(
                    corner.x + corner.z,
                    0,
                    corner.z - corner.x) / 2;

            WorldLowerBound = WorldSoftLowerBound - new Vector3(2, 0, 2);
        }
        [ContextMenu("SetHereUpperBound")]
        void SetHereUpperBound()
        {
        }
        [ContextMenu("DisableAllLimits")]
        void DisableAllLimits()
        {
            // Makes positions effectively unbounded and widens the zoom range to 0 to 100.
            WorldLowerBound = int.MinValue * Vector3.one;
            WorldSoftLowerBound = int.MinValue * Vector3.one;
            WorldUpperBound = int.MaxValue * Vector3.one;
            WorldSoftUpperBound = int.MaxValue * Vector3.one;

            ZoomLimit = new Vector2(0, 100);
            ZoomSoftLimit = new Vector2(0, 100);
        }
        #endregion
        /// <summary>
        /// The Conditional attribute strips calls to Log from builds that do not define
        /// UNITY_EDITOR.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        void Log(string str)
        {
            if (LogEnabled)
                Debug.Log("IsometricCamera " + str);
        }
    }
    #endregion
}

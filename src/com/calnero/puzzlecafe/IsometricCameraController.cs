/*
 * Scripted camera control layered over IsometricCamera. Cutscene signals switch user input off and
 * back on, tweening helpers move and zoom the camera, and a follow mode tracks a target transform
 * each frame. MoveTo, ZoomTo and StartFallowMode all turn user interaction off and leave it off,
 * so the caller must turn it back on when done, as the MoveAndZoom example does in its OnComplete.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace com.calnero.puzzlecafe
{
    public class IsometricCameraController : MonoBehaviour
    {
        [Inject] CutsceneSignal cutsceneSignal;
        bool isCutsceneSignalListening = false;

        [SerializeField] IsometricCamera IsometricCamera;
        [SerializeField] Transform FollowTarget;
        bool isFollowing = false;

        void Start()
        {
            cutsceneSignal.Listen(OnCutscene);
            // The subscription is recorded so that OnDestroy unsubscribes only when a listener was
            // registered.
            isCutsceneSignalListening = true;

            // The component starts disabled, so Update runs only after follow mode enables it.
            this.enabled = isFollowing;
        }
        void OnCutscene(bool started) { SetUserInteraction(!started); }

        void Update()
        {
            // Moves this object's transform, not the camera's, to the target's isometric ground
            // point.
            transform.position = IsometricCamera.WorldToIsometricPoint(
                                                    FollowTarget.position);
        }

        #region IsometricCamera Interface
        public void SetUserInteraction(bool value)
        {
            IsometricCamera.SetUserInteraction(value);
        }
        public void StartFallowMode(Transform target)
        {
            SetUserInteraction(false);
            this.FollowTarget = target;
            isFollowing = true;
            this.enabled = true;
        }
        public Tweener MoveTo(Vector3 position, float duration)
        {
            // Converts the world position with the camera's isometric mapping before tweening to
            // it.
            position = IsometricCamera.WorldToIsometricPoint(position);
            SetUserInteraction(false);
            // Returns the tween so callers can chain it or join it into a sequence.
            return IsometricCamera.transform.DOMove(
                position, duration
            );
        }
        public Tweener MoveTo(float xPosition, float zPosition, float duration)
        {
            // y is fixed at 0, so callers supply only a ground position.
            var position = new Vector3(xPosition, 0, zPosition);
            return MoveTo(position, duration);
        }
        public Tweener ZoomTo(float value, float duration)
        {
            SetUserInteraction(false);
            return IsometricCamera.Camera.DOOrthoSize(value, duration);
        }
        #endregion
        void OnDestroy()
        {
            if (isCutsceneSignalListening)
            {
                cutsceneSignal.Unlisten(OnCutscene);
                isCutsceneSignalListening = false;
            }
        }

        #region EDITOR
        [ContextMenu("StoptFallowMode")]
        public void StoptFallowMode()
        {
            FollowTarget = null;
            isFollowing = false;
            // Disabling the component stops Update, which would otherwise read the cleared
            // FollowTarget.
            this.enabled = false;
        }
        [ContextMenu("StartFallowMode")]
        public void EditorStarFallowMode()
        {
            if (FollowTarget != null)
            {
                IsometricCamera.SetUserInteraction(false);
                this.enabled = true;
                return;
            }
            Debug.LogError("FollowTarget is null.");
        }
        [ContextMenu("MoveAndZoom")]
        void EditorMoveAndZoomExample()
        {
            DOTween.Sequence()
            .Join(MoveTo(10, 10, 3))
            .Join(ZoomTo(5, 3))
            .OnComplete(() => SetUserInteraction(true))
            .Play();
        }
        #endregion
    }
}

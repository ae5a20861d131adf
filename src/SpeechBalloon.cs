/*
 * Screen-space speech balloon that follows a character. Init sets the character. Show places the
 * balloon over that character, picks a side from the character's yaw, caps the text width,
 * rebuilds the layout, scales the balloon up and can schedule Hide after a duration. Hide scales
 * it down, deactivates it and runs the callback. While the balloon is shown, Update eases it
 * toward the character's projected screen position.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class SpeechBalloon : MonoBehaviour {

#region Serialize Field

    [SerializeField]
    private string DebugText = "...";
    [SerializeField]
    private float DebugDuration = 5f;
    [SerializeField]
    private bool LogEnable;
    [SerializeField]
    private Vector3 PositionOffset;

    [SerializeField]
    private RectTransform Tail;
    [SerializeField]
    private CanvasScaler CanvasScaler;
    [SerializeField]
    private Text Text;
    [SerializeField]
    private LayoutElement LayoutElementOfText;
    [SerializeField]
    private VerticalLayoutGroup SpeechBalloonLayoutGroup;

#endregion

    /// <summary>
    /// Shared by all balloons and built once from the first balloon's Text settings, so every
    /// balloon measures text with those settings.
    /// </summary>
    private static TextGenerator TextGenerator;
    private static TextGenerationSettings TextGenerationSettings;

    private Action _callback;

    private Transform _character;

    private Sequence _sequence;

    private Camera _camera;

    /// <summary>
    /// Hides Component.transform with the RectTransform cast in Awake.
    /// </summary>
    private RectTransform transform;

    private void Awake() {

        transform = (RectTransform) base.transform;

        _camera = SceneResourceHolder.Instance.GetMainCamera();

        // The balloon starts hidden with Update off; Show turns both back on.
        gameObject.SetActive(false);

        // The starting scale matches the scale Hide shrinks to, so Show always grows the balloon
        // from 0.4 to 1.
        transform.localScale = 0.4f * Vector3.one;

        enabled = false;

        if (TextGenerator == null) {

            TextGenerator = new TextGenerator();
            TextGenerationSettings = Text.GetGenerationSettings(Vector2.zero);
            // A scale factor of 1 measures widths in unscaled layout units, the same units as the
            // 450 cap in Show.
            TextGenerationSettings.scaleFactor = 1f;
        }

    }

    public SpeechBalloon Init(Transform character) {

        _character = character;

        return this;
    }

    private void Update() {

        // Moves halfway toward the target each frame, so the balloon trails the character instead
        // of snapping to it.
        transform.position = Vector3.Lerp(transform.position, _camera.WorldToScreenPoint(_character.position + PositionOffset), 0.5f);

        var x = transform.anchoredPosition.x;
        var y = transform.anchoredPosition.y;

        transform.anchoredPosition = new Vector2(x, y);

    }

    public void Show(string text, float duration = 0, Action callback = null) {

        // Cancels a pending timed Hide and finishes any running scale tween at its end value
        // before the balloon is reused.
        CancelInvoke();
        transform.DOComplete();

        _callback = callback;

        // A yaw from 135 to 315 degrees selects right mode. For example, a character facing 180
        // gets right mode, and one facing 90 does not.
        if ((_character.transform.eulerAngles.y <= 315f) && (_character.transform.eulerAngles.y >= 135f)) {

            SetRightMode(true);

        }
        else {

            SetRightMode(false);

        }

        // Snaps to the target first, so the balloon does not glide in from its previous spot.
        transform.position = _camera.WorldToScreenPoint(_character.position + PositionOffset);

        var targetWidth = TextGenerator.GetPreferredWidth(text, TextGenerationSettings);

        // Text wider than 450 units wraps at 450; -1 leaves the layout element without a preferred
        // width.
        if (targetWidth > 450f) {

            LayoutElementOfText.preferredWidth = 450f;

        }
        else {

            LayoutElementOfText.preferredWidth = -1;

        }

        Text.text = text;
        gameObject.SetActive(true);
        enabled = true;

        // The forced rebuild sizes the balloon to the new text in this frame rather than at the
        // next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
        
        transform.DOScale(1f, 0.15f).OnComplete(() => {} );

        // A duration of 0.15 or less, including the default 0, keeps the balloon up until Hide is
        // called.
        if (duration > 0.15f) {

            Invoke("Hide", duration);
        }

    }

    [ContextMenu("Hide")]
    public void Hide() {

        transform.DOComplete();

        // The callback runs only after the shrink finishes.
        transform.DOScale(0.4f, 0.15f).OnComplete(() => {

            gameObject.SetActive(false);
            enabled = false;

            if (_callback != null) {

                _callback();

            }

        });

    }

    private void SetRightMode(bool value) {

        if (value) {

            // Right mode pivots on the bottom-left corner and mirrors the tail horizontally; the
            // other mode pivots bottom-right.
            transform.pivot = new Vector2(0, 0);
            Tail.localScale = new Vector3(-1, 1, 1);
            SpeechBalloonLayoutGroup.childAlignment = TextAnchor.MiddleLeft;

        }
        else {

            transform.pivot = new Vector2(1, 0);
            Tail.localScale = new Vector3(1, 1, 1);
            SpeechBalloonLayoutGroup.childAlignment = TextAnchor.MiddleRight;
        }
    }

    [ContextMenu("Show")]
    public void DebugShow() {

        Show(DebugText, DebugDuration);

    }

    /// <summary>
    /// Calls are compiled out outside the editor; inside the editor, LogEnable must also be set.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void Log(string str) {

        if (LogEnable) {

            Debug.LogFormat("{0} speech balloon {1}.", _character, str);

        }
    }

}

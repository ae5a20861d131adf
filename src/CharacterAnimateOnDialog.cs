/*
 * Registers with DialogManager to react when this character speaks. In default mode it shows a
 * "..." speech balloon while this character is the active speaker, and hides it when the speech
 * passes or the dialog ends. In custom mode it plays a looping action at dialog start and stops it
 * at dialog end, and no balloon is shown.
 */
using System.Diagnostics;
using UnityEngine;
using Zenject;

public class CharacterAnimateOnDialog : MonoBehaviour, IDialogSubscriber {
	[Inject]
	private DialogManager dialogManager;

	[SerializeField]
	private bool LogEnable = false;

	private CharacterControl _characterControl;

	private string _customLoopAnimation;
	private bool _customMode;

	/// <summary>
	/// Guards against showing the balloon twice or hiding one that was never shown.
	/// </summary>
	private bool _speaking = false;
	private string _id;

	void Start() {
		_characterControl = GetComponent<CharacterControl>();
		// The speaker id is compared as a string, e.g. CharacterPanelId 3 becomes "3";
		// CharacterControl must be on the same object.
		_id = "" + _characterControl.CharacterPanelId;
		dialogManager.AddDelegate(this);
	}

	public void SetCustomLoopMode(string animationName) {
		_customLoopAnimation = animationName;
		_customMode = true;
	}

		/// <summary>
		/// Clears the loop name without stopping a loop already started; DialogEnded stops a loop
		/// only while custom mode is still on.
		/// </summary>
		public void SetDefaultMode() {
			_customMode = false;
			_customLoopAnimation = null;
		}

	public void DialogStarted(Dialog dialog) {
		if (_customMode) {
			_characterControl.PlayAction(_customLoopAnimation);
		}
	}

	public void DialogEnded(Dialog dialog) {
		if (_customMode) {
			_characterControl.StopLoopAction(_customLoopAnimation);
		} else if (_speaking) {
			_characterControl.SpeechBalloon.Hide();
			_speaking = false;
		}
	}

	public void SpeechPassed(Speech speech) {
		if(!_customMode && speech.GetActiveSpeaker() == _id && _speaking) {
			_characterControl.SpeechBalloon.Hide();
			_speaking = false;
		}
	}

	public void SpeechStarted(Speech speech) {
		if (!_customMode && speech.GetActiveSpeaker() == _id && !_speaking) {
			_speaking = true;
			_characterControl.SpeechBalloon.Show("...");
		}
	}

	void OnDestroy() {
		dialogManager.RemoveDelegate(this);
	}

	#region ISubscriber Support
		public void CancelSubscription() { }
		public void Subscribe() { }
	#endregion //ISubscriber Support

	/// <summary>
	/// Calls to this method are compiled out outside the editor.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	private void Log(string str) {
		if (LogEnable) {
			UnityEngine.Debug.LogFormat("{0} {1} speaking:{2} AnimateOnDialog", this.name, str, _speaking);
		}
	}
}

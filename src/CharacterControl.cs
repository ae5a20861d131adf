using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DG.Tweening;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(NavMeshAgent), typeof(Rigidbody))]
public class CharacterControl : MonoBehaviour {

    [SerializeField]
    GameObject SpeechBalloonPrefab;

    public SpeechBalloon SpeechBalloon { get; private set; }

    [SerializeField]
    public Transform SitPoint;

    [SerializeField]
	Animator Animator;

	[SerializeField]
	NavMeshAgent Agent;

	[SerializeField]
	GameObject RendererRoot;

	[SerializeField]
	Rigidbody Rigidbody;

	[SerializeField]
	CharacterItemController CharacterItemController;

	[SerializeField]
	private CharacterAnimateOnDialog CharacterAnimateOnDialog;

	public int CharacterPanelId;

	[HideInInspector]
	public string PrefabName;
	
	[Tooltip("Speed Based Tween Parameter.")]
	public float RotationSpeed = 270f;

	public bool LogEnabled = false;

	[SerializeField]
	float AgentSpeed = 1.2f;

	Transform _target;

	public Action<bool,NavMeshPathStatus> OnTargetReached;

	private void Awake() {
		SpeechBalloon = Object.Instantiate(SpeechBalloonPrefab, this.transform, false)
			.GetComponentInChildren<SpeechBalloon>(true)
			.Init(this.transform);
		SpeechBalloon.name = this.name + " SpeechBalloon";
		Agent.isStopped = true;
		Agent.speed *= Animator.GetFloat("WalkSpeed");
	}

	private void OnValidate() {
		if (Agent == null) {
			Agent = this.GetComponent<NavMeshAgent>();
		}
		if (Animator == null) {
			Animator = this.GetComponent<Animator>();
		}
		if(RendererRoot == null) {
			RendererRoot = this.GetComponentInChildren<Renderer>().transform.parent.gameObject;
		}
		if(SitPoint == null) {
			SitPoint = this.transform.Find("SitPoint");
		}
		if(Rigidbody == null) {
			Rigidbody = this.GetComponent<Rigidbody>();
		}
		if (CharacterItemController == null) {
			CharacterItemController = this.GetComponent<CharacterItemController>();
		}
		CharacterAnimateOnDialog = this.GetComponent<CharacterAnimateOnDialog>();
		Agent.speed = AgentSpeed;
	}

	public CharacterControl SetPosition(Vector3 position, Vector3? rotation = null) {
		Agent.enabled = false;
		this.transform.position = position;
		if (rotation.HasValue) {
			this.transform.rotation = Quaternion.Euler(rotation.Value);
		}
		Agent.enabled = true;
		Agent.isStopped = true;
		return this;
	}

	public void Move(Vector3 speed) {
		const float maxTurnSpeed = 360.0F;
		const float minTurnSpeed = 180.0F;
		if (speed.magnitude > 1f) { speed.Normalize(); }
		speed = transform.InverseTransformDirection(speed);
		speed = Vector3.ProjectOnPlane(speed, Vector3.up);
		var speedAngle = Mathf.Atan2(speed.x, speed.z);
		var speedForward = speed.z;
		var turnSpeed = Mathf.Lerp(maxTurnSpeed, minTurnSpeed, speedForward);

		transform.Rotate(0, speedAngle * turnSpeed * Time.deltaTime, 0);
	}

	#region Visibility
	public void Hide() {
		RendererRoot.SetActive(false);
	}

	public void Show() {
		RendererRoot.SetActive(true);
	}
	#endregion //Visibility

	#region Movement
	public void SetTarget(Transform target) {
		_target = target;
		Agent.SetDestination(_target.position);
	}

	public void MoveTo(Transform target, Action<bool, NavMeshPathStatus> callback = null) {
		MoveToCustomAnimation(target, "Walk", Animator.GetFloat("WalkSpeed"), callback);
	}

	public void MoveToCustomAnimation(Transform target, string stateName, float speed, Action<bool, NavMeshPathStatus> callback = null) {
		SetTarget(target);
		OnTargetReached = callback;
		if (Agent.isStopped) {
			Animator.SetFloat(stateName + "Speed", speed);
			Agent.speed = AgentSpeed * speed;
			Animator.SetTrigger("Start" + stateName);
		}
	}

	public void Stop() {
		if (IsMoving) {
			Animator.SetTrigger("StopWalk");
			Agent.isStopped = true;
			if (OnTargetReached != null) { OnTargetReached(Agent.hasPath, Agent.pathStatus); }
		}
	}
#endregion //Movement

#region Action
	public void Wave(Action finishCallback = null) {
		RotateTo(new Vector3(0, 90, 0), () => {
			PlayAction("Wave", null, finishCallback);
		});
	}

	public void PlayAction(string stateName, float? duration = null, Action finishCallback = null) {
		var behaviours = new List<GenericAnimationStateBehaviour>(Animator.GetBehaviours<GenericAnimationStateBehaviour>());
		var action = behaviours.Find(b => b.EnterParameter == stateName);
		if (action) {
			action.FinishCallback = finishCallback;
			if (action is LoopableAnimationStateBehaviour && duration.HasValue) {
				(action as LoopableAnimationStateBehaviour).SetDuration(duration.Value);
			}
			Animator.SetTrigger(action.EnterParameter);
		}
	}

	public void StopLoopAction(string stateName) {
		var behaviours = new List<LoopableAnimationStateBehaviour>(Animator.GetBehaviours<LoopableAnimationStateBehaviour>());
		var action = behaviours.Find(b => b.EnterParameter == stateName);
		if (action) {
			action.Exit();
		}
	}

	public void CancelAction(string stateName) {
		var behaviours = new List<GenericAnimationStateBehaviour>(Animator.GetBehaviours<GenericAnimationStateBehaviour>());
		var action = behaviours.Find(b => b.EnterParameter == stateName);
		if (action && !(action is LoopableAnimationStateBehaviour)) {
			Animator.SetBool(action.EnterParameter, false);
			if (!Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
				Animator.SetTrigger("Stop");
			}
		}
	}

	public void ResetAnimator() {
		CharacterItemController.HideAll();
		if (Animator.isInitialized) {
			Animator.Rebind();
		}
	}

	public void SetDialogAnimation(string animationName) {
		if (!string.IsNullOrEmpty(animationName)) {
			CharacterAnimateOnDialog.SetCustomLoopMode(animationName);
		} else {
			CharacterAnimateOnDialog.SetDefaultMode();
		}
	}

	#endregion //Action

	#region SITTING ACTION

	public void Sit(Vector3 position, Vector3 rotation, Action callback = null) {
		base.StartCoroutine(DoSit(position, rotation, callback));
	}

	public IEnumerator DoSit(Vector3 position, Vector3 rotation, Action callback = null) {
		yield return new WaitForFrame(1);

		Agent.enabled = false;
		transform.position = position;
		transform.rotation = Quaternion.Euler(rotation);
		transform.position -= transform.up * SitPoint.localPosition.y;
		transform.position -= transform.forward * SitPoint.localPosition.z;
		Animator.Play("Sit");
		if (callback != null) {
			callback();
		}
	}

	public void ChangeSeat(Vector3 position, Vector3 rotation) {
		transform.position = position;
		transform.rotation = Quaternion.Euler(rotation);
		transform.position -= transform.up * SitPoint.localPosition.y;
		transform.position -= transform.forward * SitPoint.localPosition.z;
	}

	public void Stand(Vector3 standPosition) {
		transform.position = standPosition;
		Agent.enabled = true;
		Agent.isStopped = true;
		Animator.SetBool("StopWalk", false);
		Animator.Play("Idle");
	}
#endregion //SITTING SECTION

	public void RotateTo(Vector3 angle, Action callback = null) {
		if (IsMoving) {
#if UNITY_EDITOR
			Debug.LogError(this.name
						   + " is moving."
						   + "Rotate is not called");
#endif
		} else {
			transform.DORotate(angle, RotationSpeed).SetSpeedBased().OnComplete(() => {
				if (callback != null) {
					callback();
				}
			});
		}
	}

	public void LookAt(Vector3 target, Action callback = null) {
		if (IsMoving) {
#if UNITY_EDITOR
			Debug.LogError(this.name
						   + " is moving."
						   + "Rotate is not called");
#endif
		} else {
			target = new Vector3(target.x, transform.position.y, target.z);
			transform.DOLookAt(target, RotationSpeed).SetSpeedBased().OnComplete(() => {
				if (callback != null) {
					callback();
				}
			});
		}
	}

#region CONDITIONS
	public bool IsMoving { get { return !Agent.isStopped; } }

	public void JumpToAnimation(string animationName) {
		Animator.Play(animationName);
	}
#endregion //CONDITIONS


#region LOGS
	[Conditional("UNITY_EDITOR")]
	private void Log(string str) {
		if (LogEnabled) {
			Debug.Log(this.name + " " + str + "CharacterControl");
		}
	}
	[Conditional("UNITY_EDITOR")]
	private void LogError(string str) {
		Debug.LogError(this.name + " " + str + " CharacterControl");
	}
#endregion //LOGS

#region CONTEXTMENU
	[ContextMenu("MoveTo")]
	public void ContexMoveTo() {
		MoveTo(_target, (hasPath, status) => {
			if (hasPath && status == NavMeshPathStatus.PathComplete) {
				print("im arrived");
			} else {
				print("im stuck");
			}
		});
	}

	[ContextMenu("LookTo")]
	public void ContexLookTo() {
	}

	[ContextMenu("Wave")]
	public void ContexWave() {
		Wave();
	}
#endregion //CONTEXTMENU
}

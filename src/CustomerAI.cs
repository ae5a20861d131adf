/*
 * Drives a table customer through its visit. Init supplies the table and the start mode before
 * Start runs. The customer either sits at once or first walks to the table's suitable locator. It
 * then sits until the table allows standing and no cutscene runs, stands up, and walks to a random
 * spawn locator where it is destroyed. _state records the phase, and OnCutscene and OnDestroy
 * treat the seated phase differently.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using Zenject;

[RequireComponent(typeof(CharacterControl))]
public class CustomerAI : CharacterAI {

	public enum State {
		Nothing,
		Waiting,
		MovingATarget,
		ItemStandAction,
		ItemSitAction,
		ItemlessAction,
		Exiting
	}

	[Inject]
	LocatorLoader locatorLoader;

	[Inject]
	private CustomerManager customerManager;

	[Inject]
	private SeatingManager seatingManager;

	CharacterPutDishOnSit _dishComponent;

	private List<MapLocatorGroupComponent> SpawnLocators;

	Table _table;
	State _state;

	bool _startSitting;

	void Awake() {
		base.Awake();
		_dishComponent = GetComponent<CharacterPutDishOnSit>();
	}

	void Start() {
		base.Start();
		// The spawn locators are the exit destinations used by Exit.
		SpawnLocators = locatorLoader.GetLocatorGroupList(1, LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators);

		if (_startSitting) {
			StartFromSitting();
		} else {
			Work();
		}
	}

	/// <summary>
	/// Must be called before Start, since Start and FindItemTarget read _startSitting and _table.
	/// </summary>
	public void Init(bool startSitting, Table table) {
		_table = table;
		_startSitting = startSitting;
	}

	private void Work() {
		_state = State.Nothing;
		FindAnAction();
	}

	private void StartFromSitting() {
		var target = FindItemTarget();
		if (target) {
			SetCurrentLocator(target);
			StartCoroutine(ItemSitAction(target));
		} else {
			// With no free seat, a customer that should start seated is destroyed at once.
			Debug.LogError(name + " has no suitable chair for StartFromSitting " + _table.name);
			customerManager.DestroyCustomer(Character);
		}
	}

	private void Exit() {
		_state = State.Exiting;
		RemoveCurrentLocator();
		var locator = SpawnLocators.GetRandomElement().transform;
		// The callback ignores hasPath and status, so the customer is destroyed whether it arrived
		// or got stuck.
		Character.MoveTo(locator, (hasPath, status) => {
			customerManager.DestroyCustomer(Character);
		});
	}

	protected override void OnCutscene(bool started) {
		// Runs on both cutscene start and end; only a seated customer survives it.
		if(_state != State.ItemSitAction) {
			customerManager.DestroyCustomer(Character);
		}
	}

	protected override void OnSkinSelection(bool selection, bool cutscene) {
		// Any skin selection change, whether on or off, removes the customer.
		customerManager.DestroyCustomer(Character);
	}

	private void FindAnAction() {
		var target = FindItemTarget();
		if (target) {
			DoItemAction(target);
		} else {
			Debug.Log(name + " has nothing to do!");
			// WaitAction without a callback calls Work again, so the customer retries every second
			// until a target appears.
			StartCoroutine(WaitAction(1));
		}
	}

	private void DoItemAction(MapLocatorGroupComponent target) {
		_state = State.MovingATarget;
		SetCurrentLocator(target);
		Character.MoveTo(target.GetMoveLocation(), (hasPath, status) => {
			UnityEngine.Debug.Log(this.name + " finished moving to " + target+" "+ hasPath + " " + status);
			DecideItemAction(target);
		});
	}

	private void DecideItemAction(MapLocatorGroupComponent targetWithItem) {
		if (targetWithItem.HasSitLocator()) {
			StartCoroutine(ItemSitAction(targetWithItem));
		} else {
			Debug.LogError(targetWithItem + " has no sit.");
			StartCoroutine(WaitAction(1, () => {
				Exit();
			}));
		}
	}

	#region ITEM ACTIONS

	public IEnumerator ItemSitAction(MapLocatorGroupComponent targetWithItem) {
		var locator = targetWithItem.GetSitLocator();
		Character.Sit(locator.transform.position, locator.transform.rotation.eulerAngles, () => {
			_dishComponent.OnSit();
		});
		// The table is told at once, although Sit places the character a frame later; OnStand
		// below or OnDestroy balances this call.
		_table.OnSit();
		_state = State.ItemSitAction;
		// Standing waits for three things in order: the table allows it, no cutscene runs, then a
		// random 0 to 1 second delay.
		yield return new WaitUntil(() => _table.CanStand());
		yield return new WaitWhile(() => cutsceneManager.IsAnyCutsceneRunning());
		 yield return new WaitForSeconds(Random.Range(0f,1f));
		Character.Stand(targetWithItem.GetPreSitLocator().transform.position);
		_dishComponent.OnStand();
		_table.OnStand();
		// Leaving ItemSitAction before the 0.5 second wait stops OnDestroy from calling
		// _table.OnStand a second time.
		_state = State.Waiting;
		yield return new WaitForSeconds(0.5f);
		Exit();
	}

	#endregion //ITEM ACTIONS

	private IEnumerator WaitAction(float waitTime, Action doAfter = null) {
		_state = State.Waiting;
		yield return new WaitForSeconds(waitTime);
		if (doAfter != null) {
			doAfter();
		} else {
			Work();
		}
	}

	private MapLocatorGroupComponent FindItemTarget() {
		return _table.GetSuitableLocator();
	}

	/// <summary>
	/// Reports only the MovingATarget phase, read from _state rather than from the navigation
	/// agent.
	/// </summary>
	public bool IsMoving() {
		return _state == State.MovingATarget;
	}

	void OnDestroy() {
		// Balances the _table.OnSit call when the customer is destroyed while seated.
		if(_state == State.ItemSitAction) {
			_table.OnStand();
		}
		base.OnDestroy();
	}
}

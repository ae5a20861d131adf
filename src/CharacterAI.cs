/*
 * Gives characters a shared base that subclasses extend by overriding the empty OnItemClick,
 * OnSkinSelection and OnCutscene hooks. Start subscribes those hooks to the injected signals, and
 * to item clicks only when ListenClickEvents is set. The class tracks the one locator group the
 * character has reserved. OnDestroy releases that group and removes the subscriptions. Awake must
 * run before any locator call, because the reservation calls pass Character.
 */
using UnityEngine;
using Zenject;

public class CharacterAI : MonoBehaviour {
	/// <summary>
	/// Checked in both Start and OnDestroy, so the click handler is added and removed as a pair.
	/// </summary>
	[SerializeField]
	bool ListenClickEvents = false;

	[Inject]
	private SkinSelectionSignal _skinSelectionSignal;

	[Inject]
	private CutsceneSignal _cutsceneSignal;

	[Inject]
	private ItemInteractionManager _itemInteractionManager;

	[Inject]
	protected CutsceneManager cutsceneManager;

	/// <summary>
	/// The group this character holds reserved, or null when it holds none.
	/// </summary>
	MapLocatorGroupComponent _currentLocator;

	protected CharacterControl Character;

	protected void Awake() {
		this.Character = base.GetComponent<CharacterControl>();
	}

	protected void Start() {
		if (ListenClickEvents) {
			_itemInteractionManager.interactionSignal += OnItemClick;
		}
		_skinSelectionSignal.Listen(OnSkinSelection);
		_cutsceneSignal.Listen(OnCutscene);
	}

	/// <summary>
	/// Resolves the clicked item to the locator group of its last active visual and passes it to
	/// the virtual overload.
	/// </summary>
	private void OnItemClick(ItemInteractionData interaction) {
		this.OnItemClick(interaction.itemRegister.mainController.GetLastActiveGroupComponent(interaction.itemRegister.lastActiveVisual));
	}

	protected virtual void OnItemClick(MapLocatorGroupComponent clickedLocator) { }

	protected virtual void OnSkinSelection(bool selection, bool cutscene) {
	}

	protected virtual void OnCutscene(bool started) {
	}

	#region LOCATOR SECTION
	/// <summary>
	/// Releases the old group before reserving the new one, so at most one group is held;
	/// locatorGroup must not be null.
	/// </summary>
	public void SetCurrentLocator(MapLocatorGroupComponent locatorGroup) {
		if (_currentLocator != null) {
			_currentLocator.RelaseAll(Character);
		}
		_currentLocator = locatorGroup;
		locatorGroup.ReserveAll(Character);
	}

	/// <summary>
	/// Only clears the field when no group is held, so OnDestroy can call it unconditionally.
	/// </summary>
	public void RemoveCurrentLocator() {
		if (_currentLocator != null) {
			_currentLocator.RelaseAll(Character);
		}
		_currentLocator = null;
	}

	public MapLocatorGroupComponent GetCurrentLocator() {
		return _currentLocator;
	}
#endregion //LOCATOR SECTION

	protected void OnDestroy() {
		RemoveCurrentLocator();
		if (ListenClickEvents && _itemInteractionManager != null) {
			_itemInteractionManager.interactionSignal -= OnItemClick;
		}
		_skinSelectionSignal.Unlisten(OnSkinSelection);
		_cutsceneSignal.Unlisten(OnCutscene);
		base.StopAllCoroutines();
	}
}

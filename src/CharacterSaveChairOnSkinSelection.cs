/*
 * Hides the character during skin selection and, if it was seated, remembers the item that owns
 * its seat. When selection ends it shows the character again. If its old locator group is no
 * longer active in the hierarchy, it reserves a random active group of that item and moves the
 * character onto that group's sit locator. A CharacterAI must be on the same object.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(CharacterControl))]
public class CharacterSaveChairOnSkinSelection : MonoBehaviour {

  [Inject]
  SkinSelectionSignal skinSelectionSignal;

  CharacterControl _character;
  MapItemVisualController _itemCache;
  CharacterAI _ai;

  private void Awake() {
    _character = GetComponent<CharacterControl>();
    _ai = GetComponent<CharacterAI>();
  }

  private void Start() {
    skinSelectionSignal.Listen(OnSkinSelection);
  }

  private void OnSkinSelection(bool isInSelectionMode, bool isCutsceneRunning) {
    // Signals that arrive while a cutscene is running are ignored, both at the start and at the
    // end of selection.
    if (!isCutsceneRunning) {
      if (isInSelectionMode) {
        OnSkinSelectionBegin();
      } else {
        OnSkinSelectionEnd();
      }
    }
  }

  public void OnSkinSelectionBegin() {
    _character.Hide();
    // Reset on every begin so an item from an earlier selection is never reused.
    _itemCache = null;
    var currentLocator = _ai.GetCurrentLocator();
    if (currentLocator != null && currentLocator.HasSitLocator()) {
      _itemCache = currentLocator.GetComponentInParent<MapItemVisualController>();
    }
  }

  public void OnSkinSelectionEnd() {
    _character.Show();
    var currentLocator = _ai.GetCurrentLocator();
    // ChangeSeat only moves the transform, so the sitting animation carries on at the new seat.
    if (_itemCache != null && !currentLocator.gameObject.activeInHierarchy) {
      var locator = _itemCache.GetActiveLocatorGroups().GetRandomElement();
      _ai.SetCurrentLocator(locator);
      var sitLocator = locator.GetSitLocator();
      _character.ChangeSeat(sitLocator.transform.position, sitLocator.transform.eulerAngles);
    }
  }

  private void OnDestroy() {
    skinSelectionSignal.Unlisten(OnSkinSelection);
  }
}

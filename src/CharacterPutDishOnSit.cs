/*
 * When its character sits, reserves the nearest unreserved ItemDishLocator around the seat, and
 * releases it again on standing or destruction.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterPutDishOnSit : MonoBehaviour {

  private ItemDishLocator _dishLocator;

  private CharacterControl _character;

  void Awake() {
    _character = GetComponent<CharacterControl>();
  }

  public void OnSit() {
    // Probes from a point 0.65 units down and 0.11 units back from the character, within a radius
    // of 1.5 units.
    Vector3 sitPos = transform.position;
    sitPos -= transform.up * 0.65f;
    sitPos -= transform.forward * 0.11f;

    Debug.Log(name + ":" + transform.position);

    List<Collider> colliders = new List<Collider>(Physics.OverlapSphere(sitPos, 1.5f));
    // Sorting by distance makes the first unreserved locator in the loop the closest one; if none
    // qualifies, nothing is reserved.
    colliders = colliders
      .OrderBy(c => Vector3.Distance(c.transform.position, sitPos))
      .ToList();
    foreach (var collider in colliders) {
      var dishLocator = collider.gameObject.GetComponent<ItemDishLocator>();
      if (dishLocator != null && !dishLocator.IsReserved()) {
        _dishLocator = dishLocator;
        _dishLocator.Reserve(_character);
        break;
      }
    }
  }

  public void OnChangeSeat() {
  }

  public void OnStand() {
    // Clearing the field after Relase stops OnDestroy from releasing the same locator again.
    if (_dishLocator != null) {
      _dishLocator.Relase();
      _dishLocator = null;
    }
  }

  private void OnDestroy() {
    if (_dishLocator != null) {
      _dishLocator.Relase();
      _dishLocator = null;
    }
  }
}

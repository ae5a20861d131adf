/*
 * Toggles the Items renderers: ShowItem enables one by its index, which must be in range, and
 * HideAll disables all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterItemController : MonoBehaviour {

  [SerializeField]
  List<SkinnedMeshRenderer> Items;

  private void OnValidate() {
    HideAll();
  }

  public void ShowItem(int index) {
    var render = Items[index];
    render.enabled = true;
  }

  public void HideAll() {
    Items.ForEach(i => {
      i.enabled = false;
    });
  }
}

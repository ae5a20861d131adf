/*
 * Makes a clickable object a move target: clicking sends CharacterControl to this transform, and
 * hovering turns an idle character to face it.
 */
using UnityEngine;


public class CharacterControlTarget : MonoBehaviour {

    public CharacterControl CharacterControl;

    private void OnMouseUpAsButton() {
        CharacterControl.MoveTo(this.transform, (arrived, pathStatus) => {
            print("i am arrived");
        });
    }

    private void OnMouseEnter() {
        if (!CharacterControl.IsMoving) {
            CharacterControl.LookAt(transform.position);
        }
    }
}

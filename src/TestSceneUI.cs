/*
 * Test UI for playing animations on a character. One button jumps to the clip named in the input
 * field. The template button is copied once for each clip in the character's animator controller,
 * and each copy jumps to the clip named on its label. The template is hidden after cloning.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestSceneUI : MonoBehaviour {
    public CharacterControl CharacterControl;

    [Header("JumpAnimationArea")]
    public InputField JumpInputField;
    public Button TextJumpButton;

    [Header("AnimationButton")]
    public Button DirectJumpButton;

    void Start() {
        TextJumpButton.onClick.AddListener(() => {
                CharacterControl.JumpToAnimation(JumpInputField.text);
            }
        );

        foreach (var item in CharacterControl.GetComponent<Animator>().runtimeAnimatorController.animationClips) {
            var newButton = Instantiate(DirectJumpButton, DirectJumpButton.transform.parent, false);
            newButton.GetComponentInChildren<Text>().text = item.name;
            newButton.onClick.AddListener(() => { CharacterControl.JumpToAnimation(newButton.GetComponentInChildren<Text>().text); });
        }

        DirectJumpButton.gameObject.SetActive(false);
    }
}

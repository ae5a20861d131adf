/*
 * Picks a random tutorial area and a random drop sprite in Awake. SetMode stores whether the
 * target scene is the match-3 one. Start then shows the chosen area in that mode or the logo
 * otherwise, so SetMode only changes the display if it is called before Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingTutorials : MonoBehaviour
{
    [SerializeField]
    private Image Logo;
    [SerializeField]
    private List<Sprite> DropSprites;
    [SerializeField]
    private List<LoadingTutorialArea> TutorialAreas;

    private LoadingTutorialArea _selected;

    private bool _isTutorial;

    private void OnValidate()
    {
        // In the editor, this refills the list from all child areas, inactive ones too, each time
        // the component is validated.
        TutorialAreas = new List<LoadingTutorialArea>(GetComponentsInChildren<LoadingTutorialArea>(true));
    }

    private void Awake()
    {
        _selected = TutorialAreas.GetRandomElement();
        _selected.SetSprites(DropSprites.GetRandomElement());
    }

    public void SetMode(bool isTutorial)
    {
        _isTutorial = isTutorial;
    }

    public void Start()
    {
        _selected.gameObject.SetActive(_isTutorial);
        // The logo and the tutorial area are shown the opposite way to each other.
        Logo.enabled = !_isTutorial;
    }
}

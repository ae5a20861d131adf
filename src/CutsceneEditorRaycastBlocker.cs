/*
 * Each frame, turns the isometric camera off while the pointer is over UI.
 */
using com.calnero.puzzlecafe;
using UnityEngine;

public class CutsceneEditorRaycastBlocker : MonoBehaviour 
{
    [SerializeField]
    private IsometricCamera IsometricCamera;

	// Update is called once per frame
	void Update () 
    {
        IsometricCamera.enabled = !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject ();
	}
}

/*
 * Holds a gizmo colour and an editor preference key name; Start has an empty body.
 */
using UnityEngine;

public class LocatorGizmoHelper : MonoBehaviour
{
	[SerializeField]
	private Color gizmoColor = Color.yellow;
	private const string editorPrefLocatorGizmoEnabledStatus = "EditorPrefLocatorGizmoEnabledStatus";

	private void Start()
	{}
}

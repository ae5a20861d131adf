using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the dialog's id over the dialog window while debug titles are on.
/// </summary>
public class DialogDebugTitle : MonoBehaviour
{
    public static bool Active;

    public Text text;

    public void SetText(string value)
    {
        text.text = value;
        gameObject.SetActive(Active);
    }
}

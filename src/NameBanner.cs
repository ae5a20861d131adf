/*
 * Shows or hides a speaker's name label, whose text is set through a localization key.
 */
using com.calnero.localization.ui;
using UnityEngine;

public class NameBanner : MonoBehaviour
{
    public LocalizedLabelUI text;
    public AnimationControl animator;
    /// <summary>
    /// The argument is a localization key, not the text that is displayed.
    /// </summary>
    public void SetText(string _text)
    {
        text.SetLocalizationTextKey(_text);
    }

    public void Hide()
    {
        if(gameObject.activeSelf)
            gameObject.SetActive(false);
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
    }
}

using UnityEngine;

/// <summary>
/// The scene's HUD: shown while no key hides it.
/// </summary>
public class HudController : MonoBehaviour
{
    private readonly KeyCounter _hideKeys = new KeyCounter();

    public void Hide(string key)
    {
        _hideKeys.AddLock(key);
        gameObject.SetActive(false);
    }

    public void Show(string key)
    {
        _hideKeys.RemoveLock(key);
        gameObject.SetActive(_hideKeys.IsOpen());
    }
}

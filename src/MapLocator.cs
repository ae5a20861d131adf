using UnityEngine;

/// <summary>
/// A named spot on the map that cutscenes and characters walk to, look at or place things on. The
/// cutscene tools show its marker on the map.
/// </summary>
public class MapLocator : MonoBehaviour
{
    private const string MarkerSprite = "Locators/marker";

    public void Show()
    {
        Marker().enabled = true;
    }

    public void Hide()
    {
        Marker().enabled = false;
    }

    private SpriteRenderer Marker()
    {
        SpriteRenderer marker = GetComponent<SpriteRenderer>();
        if (marker == null)
        {
            marker = gameObject.AddComponent<SpriteRenderer>();
            marker.sprite = Resources.Load<Sprite>(MarkerSprite);
        }

        return marker;
    }
}

/*
 * Gives every Image under DropsRoot, inactive ones included, the same sprite, and gathers the
 * images again on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingTutorialArea : MonoBehaviour
{
    [SerializeField]
    private Transform DropsRoot;

    private List<Image> _drops;

    public void SetSprites(Sprite sprite)
    {
        _drops = new List<Image>(DropsRoot.GetComponentsInChildren<Image>(true));

        foreach (Image image in _drops)
        {
            image.sprite = sprite;
        }
    }
    
}

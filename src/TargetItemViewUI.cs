using Match3;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A target's icon; count is the number left on the board's target panel, unused elsewhere.
/// </summary>
public class TargetItemViewUI : MonoBehaviour
{
    public Image icon;
    public Text count;

    public void SetDropType(TargetModel target)
    {
        icon.sprite = Resources.Load<Sprite>("Match3/Targets/" + target.targetType);
    }
}

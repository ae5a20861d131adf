/*
 * Fills one quit-dialog row for a level target with its icon, a complete or incomplete marker, and
 * a "current/goal" count whose current value is tinted green when met and red otherwise.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class LevelQuitPopupTargetItem : MonoBehaviour
{
    public Image completeIcon;
    public Image notCompleteIcon;
    public Text remainingGoal;
    public TargetItemViewUI targetView;
    private static readonly string failColor = "#D31111FF";

    private static readonly string successColor = "#289310FF";

    public void Init(TargetModel target)
    {
        targetView.SetDropType(target);
        // Exactly one marker shows, and reaching the goal exactly counts as met, e.g. 5/5.
        completeIcon.gameObject.SetActive(target.current >= target.goal);
        notCompleteIcon.gameObject.SetActive(target.current < target.goal);

        if (target.current >= target.goal)
        {
            remainingGoal.text = $"<color={successColor}>{target.current}</color>/{target.goal}";
        }
        else
        {
            remainingGoal.text = $"<color={failColor}>{target.current}</color>/{target.goal}";
        }
    }
    
    private void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
    
}

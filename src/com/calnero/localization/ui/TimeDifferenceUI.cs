using UnityEngine;
using UnityEngine.UI;

namespace com.calnero.localization.ui
{
    /// <summary>
    /// A time left, in seconds, shown as minutes and seconds (hours too when there are any).
    /// </summary>
    public class TimeDifferenceUI : MonoBehaviour
    {
        public Text timeText;

        public void SetCountdown(int seconds)
        {
            var time = System.TimeSpan.FromSeconds(Mathf.Max(seconds, 0));
            timeText.text = time.TotalHours >= 1 ? time.ToString(@"h\:mm\:ss") : time.ToString(@"mm\:ss");
        }
    }
}

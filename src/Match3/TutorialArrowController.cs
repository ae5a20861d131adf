using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The arrow of the tutorial, placed at the tutorial's arrow position and turned by its angle.
    /// </summary>
    public class TutorialArrowController : MonoBehaviour
    {
        public GameObject arrow;

        /// <summary>
        /// LevelModelFactory leaves the position at zero when the level's data gives none; no arrow
        /// is shown then.
        /// </summary>
        public void Show(Vector2 position, float angle)
        {
            if (position == Vector2.zero)
            {
                return;
            }

            arrow.transform.localPosition = position;
            arrow.transform.localRotation = Quaternion.Euler(0, 0, angle);
            arrow.SetActive(true);
        }

        public void Clear()
        {
            arrow.SetActive(false);
        }
    }
}

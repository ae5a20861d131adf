using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// How the double planes booster's planes fly in: their speed and easing.
    /// </summary>
    public class DoublePlaneAnimationComponent : MonoBehaviour
    {
        public float animationSpeed = 1f;
        public Ease easeType = Ease.InOutQuad;
    }
}

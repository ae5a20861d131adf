using System;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// An almond, collected at an exit point at the bottom: its destroy hands the almond to the target's
    /// tween first.
    /// </summary>
    public class AlmondDropController : DropController
    {
        public void AnimateAlmondDestroy(Action nearEnd, Action<GameObject> onStartTween, Action onComplete)
        {
            if (onStartTween != null)
            {
                onStartTween(gameObject);
            }
            AnimateDestroy(false, nearEnd, onComplete);
        }
    }
}

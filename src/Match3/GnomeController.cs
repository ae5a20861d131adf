/*
 * Connects a gnome model to its view. SetModel shows the sprite for the model's type, and Animate
 * plays the horizontal or vertical clip on that sprite and hands the caller's callback to its
 * GnomeAnimationComponent.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
    public class GnomeController : MonoBehaviour
    {
        public GnomeView gnomeView;

        private GnomeModel gnomeModel;
        private Sequence currentSequence;

        private Action immediateCompleteAnimation;

        public void SetModel(GnomeModel gnomeModel)
        {
            this.gnomeModel = gnomeModel;

            gnomeView.SetGnomeType(gnomeModel.type);
        }

        /// <summary>
        /// SetModel must run first so that the view has an active sprite. The callback runs when
        /// that component's OnStartTween is called.
        /// </summary>
        public void Animate(Action onStartTween)
        {
            Animator activeGnomeAnimator = gnomeView.activeSprite.GetComponent<Animator>();
            GnomeAnimationComponent activeGnomeAnimation = gnomeView.activeSprite.GetComponent<GnomeAnimationComponent>();

            if(gnomeView.IsHorizontal())
            {
                activeGnomeAnimator.Play("Horizontal");
            }
            else
            {
                activeGnomeAnimator.Play("Vertical");
            }

            activeGnomeAnimation.RegisterStartTweenEvent(onStartTween);
        }

        public void Clear()
        {

        }
    }
}

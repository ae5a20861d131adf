/*
 * Deals the board's plain colour pieces out again. Shuffle locks the player's actions, stops hints
 * and shows the banner. The banner's trigger event calls Deal, and its completion event undoes the
 * lock and hints and unregisters the animation, which StateManager's end check waits on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// When no move is left the plain colour pieces of the board are dealt again: shuffled until
    /// no three stand in a row and at least one swap makes a match. The shuffle banner's animation
    /// does it halfway through, and the player's actions are locked until it ends.
    /// </summary>
    public class ShuffleManager : MonoBehaviour
    {
        public static ShuffleManager Instance;

        /// <summary>
        /// Caps the reshuffles: if no deal passes within 100 tries, the last one stays on the
        /// board.
        /// </summary>
        private const int MaxTries = 100;

        public ShuffleAnimationComponent shuffleAnimation;

        private void Awake()
        {
            Instance = this;
        }

        public void Shuffle()
        {
            string animationKey = AnimationTracker.Instance.RegisterAnimation("Shuffle");
            StateManager.Instance.LockUserActions();
            HintManager.Instance.DisableHints();
            Match3SoundManager.Instance.PlayShuffleSound();

            shuffleAnimation.gameObject.SetActive(true);
            shuffleAnimation.RegisterAnimationTriggerEvent(Deal);
            shuffleAnimation.RegisterAnimationCompleteEvent(() =>
            {
                shuffleAnimation.gameObject.SetActive(false);
                AnimationTracker.Instance.UnregisterAnimation(animationKey);
                StateManager.Instance.UnlockUserActions();
                HintManager.Instance.EnableHints();
            });
        }

        private void Deal()
        {
            // Only unlocked, swappable base squares holding a plain colour piece and no obstacle
            // take part, so power-ups, obstacles and locked areas keep their places.
            List<SquareModel> squares = BoardManager.Instance.Cast<SquareModel>()
                .Where(s => s.type == SquareType.Base && s.HasDrop() && !s.HasObstacle() && s.IsSwapable()
                            && s.container.drop.type >= DropType.Color1 && s.container.drop.type <= DropType.Color6
                            && !BoardManager.Instance.IsLocked(s.pos))
                .ToList();
            // The same colours are dealt back, so each colour's count is unchanged.
            List<DropType> types = squares.Select(s => s.container.drop.type).ToList();

            for (int i = 0; i < MaxTries; i++)
            {
                types.Shuffle();
                for (int j = 0; j < squares.Count; j++)
                {
                    squares[j].container.drop = DropModelFactory.Create(types[j]);
                }

                // A deal is kept when none of its squares starts a match and a swap hint exists.
                if (!squares.Any(s => MatchManager.Instance.CheckInitialBoardMatches(s.pos)) && HintManager.Instance.FindSwapHint() != null)
                {
                    break;
                }
            }

            // Views are refreshed once, after the final deal, so rejected tries never show.
            foreach (SquareModel square in squares)
            {
                var dropController = ContainerManager.Instance.GetContainerController(square).dropController;
                dropController.SetDrop(square.container.drop);
                dropController.view.RefreshView();
            }
        }
    }
}

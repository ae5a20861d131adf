using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using Zenject;

namespace Match3
{
    /// <summary>
    /// The level from start to end: it loads the level and starts its tutorials and boosters, keeps
    /// the lock on the player's actions, and once the board is at rest ends the level: targets met
    /// wins it (the moves left turn into power-ups that go off for coins, then the win popup), no
    /// move left loses it (the quit popup).
    /// </summary>
    public class StateManager : MonoBehaviour
    {
        public static StateManager Instance;

        private const int WinLifeReasonId = (int) LogActionId.ADD_LIFE;

        [Inject] private LevelManager _levelManager;
        [Inject] private PopupManager _popupManager;
        [Inject] private LifeManager _lifeManager;
        [Inject] private MockScoreManager _mockScoreManager;
        [Inject] private Match3ResultTracker _match3ResultTracker;
        [Inject] private GameConfigurationManager _gameConfigurationManager;

        public BoardState state = BoardState.None;

        private bool userActionsLocked;
        private Coroutine endCheck;

        private void Awake()
        {
            Instance = this;
        }

        public void StartLevel(int levelNo, HashSet<BoosterType> selectedBoosters)
        {
            _levelManager.selectedBoostersToLoad = selectedBoosters;
            _levelManager.LoadLevel(levelNo, LevelType.Master);
            state = BoardState.Play;
            LockUserActions();

            if (BoardManager.Instance.IsMultipleBoard())
            {
                BoardManager.Instance.StartMultipleBoardAnimation(StartTutorialsAndBoosters);
            }
            else
            {
                StartTutorialsAndBoosters();
            }
        }

        /// <summary>
        /// With tutorials the tutorial manager activates the boosters after the last one; without,
        /// they are activated here, and the player's actions open once they are placed.
        /// </summary>
        private void StartTutorialsAndBoosters()
        {
            if (Match3TutorialManager.Instance.HasTutorial())
            {
                UnlockUserActions();
                Match3TutorialManager.Instance.StartTutorials();
            }
            else
            {
                BoosterManager.Instance.ActivateBoosters(UnlockUserActions);
            }
        }

        public void LockUserActions()
        {
            userActionsLocked = true;
        }

        public void UnlockUserActions()
        {
            userActionsLocked = false;
        }

        public bool IsUserActionsLocked()
        {
            return userActionsLocked;
        }

        /// <summary>
        /// Squares of the board in play holding a plain colour piece, in random order: where
        /// boosters and the moves left at a win put their power-ups.
        /// </summary>
        public List<SquareModel> RandomPowerUpPositions()
        {
            List<SquareModel> squares = new List<SquareModel>();
            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.type == SquareType.Base && square.HasDrop() && !square.HasObstacle()
                    && !PowerUpManager.Instance.IsPowerUp(square.container.drop)
                    && square.container.drop.isMatchable && !BoardManager.Instance.IsLocked(square.pos))
                {
                    squares.Add(square);
                }
            }

            squares.Shuffle();
            return squares;
        }

        /// <summary>
        /// The back button: the quit popup, with the targets left.
        /// </summary>
        public void ShowQuitPopup()
        {
            _popupManager.Show<LevelQuitPopup>().Init();
        }

        /// <summary>
        /// The last target met: the level is won once the board comes to rest.
        /// </summary>
        public void OnTargetsComplete()
        {
            CheckEndWhenAtRest();
        }

        /// <summary>
        /// The last move used: its pieces may still meet the targets, so the level ends once the
        /// board comes to rest.
        /// </summary>
        public void OnOutOfMoves()
        {
            CheckEndWhenAtRest();
        }

        private void CheckEndWhenAtRest()
        {
            if (state == BoardState.Play && endCheck == null)
            {
                endCheck = StartCoroutine(CheckEnd());
            }
        }

        /// <summary>
        /// The board must stay at rest a moment, so that a cascade between two animations does
        /// not end the level.
        /// </summary>
        private IEnumerator CheckEnd()
        {
            do
            {
                yield return WaitForRest();
                yield return new WaitForSeconds(0.5f);
            }
            while (userActionsLocked || AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0);

            endCheck = null;
            if (state != BoardState.Play)
            {
                yield break;
            }

            if (TargetManager.Instance.AreTargetsCompleteWithCommits())
            {
                StartCoroutine(Win());
            }
            else if (!LimitManager.Instance.CanMove())
            {
                state = BoardState.Fail;
                HintManager.Instance.DisableHints();
                ShowQuitPopup();
            }
        }

        private IEnumerator Win()
        {
            state = BoardState.Complete;
            LockUserActions();
            HintManager.Instance.DisableHints();
            PlayerControlManager.Instance.CancelSelection();
            int remainingMoves = LimitManager.Instance.GetRemainingMoves();
            _match3ResultTracker.OnMatch3End(true, remainingMoves, _levelManager.currentLevelData.moveLimit);
            MetricsManager.Instance.SendLevelLogs();

            // Each move left becomes a firework or a bomb on a random piece.
            var positions = RandomPowerUpPositions();
            for (int i = 0; i < Mathf.Min(remainingMoves, positions.Count); i++)
            {
                LimitManager.Instance.TriggerMove();
                var type = new[] { DropType.FireworkHorizontal, DropType.FireworkVertical, DropType.Bomb }[Random.Range(0, 3)];
                DropManager.Instance.CreatePowerUp(positions[i].pos, type, true, () => { }, () => { });
                yield return new WaitForSeconds(0.1f);
            }

            // Every power-up on the board goes off, each paying its coins, until none is left.
            while (true)
            {
                yield return WaitForRest();
                var powerUps = BoardManager.Instance.Cast<SquareModel>().Where(s => PowerUpManager.Instance.IsPowerUp(s) && !s.HasObstacle()).ToList();
                if (powerUps.Count == 0)
                {
                    break;
                }

                foreach (var square in powerUps)
                {
                    if (PowerUpManager.Instance.IsPowerUp(square) && !BoardManager.Instance.IsLocked(square.pos))
                    {
                        PowerUpManager.Instance.UsePowerUp(square.pos);
                        yield return new WaitForSeconds(0.2f);
                    }
                }
            }

            // The last coins land before they are counted.
            yield return new WaitForSeconds(TargetManager.Instance.tweenDuration);
            _mockScoreManager.IncreaseAndCommitLevel();
            _lifeManager.GainLife(1, WinLifeReasonId);
            var star = new ExchangeData(ExchangeType.Score, (int) ScoreType.Star, 1);
            var coin = new ExchangeData(ExchangeType.Score, (int) ScoreType.Coin, _gameConfigurationManager.GetIntConfiguration("Match3.WinCoin"));
            var extraCoin = new ExchangeData(ExchangeType.Score, (int) ScoreType.Coin, TargetManager.Instance.collectedCoins);
            _popupManager.Show<LevelSuccessPopup>().Init(star, coin, extraCoin);
        }

        private IEnumerator WaitForRest()
        {
            do
            {
                yield return new WaitForSeconds(0.25f);
            }
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0);
        }
    }
}

using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    /// <summary>
    /// The level's targets and their icons on the target panel. A collected piece flies to its
    /// target's icon and is counted when it lands; until then it is one of the target's commits.
    /// </summary>
    public class TargetManager : MonoBehaviour
    {
        public static TargetManager Instance;

        public Transform targetViewRoot;
        public TargetItemViewUI targetViewPrefab;
        public TargetItemViewUI dropTweenPrefab;
        public Transform dropTweenContainer;
        public GameObject coinTweenPrefab;
        public Text coinText;

        public float tweenDelay = 0.2f;
        public float tweenDuration = 0.5f;

        [System.NonSerialized]
        public List<TargetModel> currentTargets = new List<TargetModel>();

        /// <summary>
        /// Coins flown in from the power-ups fired after the targets were met.
        /// </summary>
        [System.NonSerialized]
        public int collectedCoins;

        private Dictionary<TargetType, TargetItemViewUI> targetViews = new Dictionary<TargetType, TargetItemViewUI>();
        private List<Tween> tweens = new List<Tween>();

        void Awake()
        {
            Instance = this;
        }

        public void CreateTargetModel(TargetType targetType, int goal)
        {
            TargetModel model = new TargetModel(targetType, goal);
            currentTargets.Add(model);

            TargetItemViewUI view = Instantiate(targetViewPrefab, targetViewRoot);
            view.SetDropType(model);
            targetViews[targetType] = view;
            UpdateView(model);
        }

        /// <summary>
        /// Counts toward the target of that type, if the level has one; a power-up also counts
        /// toward AnyPowerUp. Meeting the last target tells StateManager.
        /// </summary>
        public void AddToTarget(TargetType targetType, int amount)
        {
            bool wasComplete = AreTargetsComplete();

            Add(targetType, amount);
            if (targetType == TargetType.Bomb || targetType == TargetType.Firework || targetType == TargetType.Rainbow || targetType == TargetType.Plane)
            {
                Add(TargetType.AnyPowerUp, amount);
            }

            if (!wasComplete && AreTargetsComplete())
            {
                StateManager.Instance.OnTargetsComplete();
            }
        }

        public bool IsTarget(DropType dropType)
        {
            return IsTarget((TargetType)dropType);
        }

        public bool IsTarget(TargetType targetType)
        {
            return GetTarget(targetType) != null;
        }

        /// <summary>
        /// Whether a piece of this type still counts: its target is not met yet. Pieces in flight
        /// are not counted, so the last ones may go over the goal.
        /// </summary>
        public bool CanAdd(DropType dropType)
        {
            TargetModel model = GetTarget((TargetType)dropType);
            return model != null && !model.IsComplete();
        }

        public bool CanAddWithCommits(TargetType targetType)
        {
            TargetModel model = GetTarget(targetType);
            return model != null && model.current + model.commits < model.goal;
        }

        public bool AreTargetsCompleteWithCommits()
        {
            return currentTargets.Count > 0 && currentTargets.TrueForAll(model => model.current + model.commits >= model.goal);
        }

        /// <summary>
        /// A piece that counts flies from its square to its target's icon, after tweenDelay plus
        /// delay, by a hop offset sideways; it is counted on landing. Other pieces make no tween.
        /// </summary>
        public void CreateDropTween(SquarePosition pos, DropType dropType, float delay = 0f, float offset = 0f)
        {
            if (!CanAdd(dropType))
            {
                return;
            }

            TargetModel model = GetTarget((TargetType)dropType);
            model.commits++;

            TargetItemViewUI tweenView = Instantiate(dropTweenPrefab, dropTweenContainer);
            tweenView.SetDropType(model);
            Vector3 start = BoardManager.Instance.SquarePositionToRealGlobalPosition(pos);
            tweenView.transform.position = start;

            Tween tween = null;
            tween = DOTween.Sequence()
                .AppendInterval(Mathf.Max(0f, tweenDelay + delay))
                .Append(tweenView.transform.DOMove(start + new Vector3(offset, 0.5f, 0f), tweenDuration * 0.3f).SetEase(Ease.OutSine))
                .Append(tweenView.transform.DOMove(targetViews[model.targetType].transform.position, tweenDuration).SetEase(Ease.InSine))
                .OnComplete(() =>
                {
                    tweens.Remove(tween);
                    Destroy(tweenView.gameObject);
                    model.commits--;
                    AddToTarget(model.targetType, 1);
                });
            tweens.Add(tween);
        }

        /// <summary>
        /// A power-up fired after the targets were met gives a coin that flies to the coin counter.
        /// </summary>
        public void CreateCoinTween(SquarePosition position, DropType type)
        {
            GameObject coin = Instantiate(coinTweenPrefab, dropTweenContainer);
            coin.transform.position = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);

            Tween tween = null;
            tween = DOTween.Sequence()
                .Append(coin.transform.DOMove(coinText.transform.position, tweenDuration).SetEase(Ease.InSine))
                .OnComplete(() =>
                {
                    tweens.Remove(tween);
                    Destroy(coin);
                    collectedCoins++;
                    coinText.text = collectedCoins.ToString();
                });
            tweens.Add(tween);
        }

        /// <summary>
        /// A freed gnome plays its animation, then leaves the board for the target panel and goes
        /// back to its pool.
        /// </summary>
        public void CreateGnomeTween(GameObject gnomeObj)
        {
            GnomeController controller = gnomeObj.GetComponent<GnomeController>();
            controller.Animate(() =>
            {
                controller.gnomeView.BringToUI();

                Tween tween = null;
                tween = DOTween.Sequence()
                    .Append(gnomeObj.transform.DOMove(targetViewRoot.position, tweenDuration).SetEase(Ease.InSine))
                    .OnComplete(() =>
                    {
                        tweens.Remove(tween);
                        TrashMan.despawn(gnomeObj);
                    });
                tweens.Add(tween);
            });
        }

        /// <summary>
        /// Drops the level's targets and their icons. Tweens still flying are finished at once, so
        /// their objects go, and count toward nothing.
        /// </summary>
        public void Clear()
        {
            foreach (TargetItemViewUI view in targetViews.Values)
            {
                Destroy(view.gameObject);
            }
            targetViews.Clear();
            currentTargets.Clear();

            foreach (Tween tween in tweens.ToArray())
            {
                tween.Complete();
            }
            tweens.Clear();

            collectedCoins = 0;
            coinText.text = collectedCoins.ToString();
        }

        private TargetModel GetTarget(TargetType targetType)
        {
            return currentTargets.Find(model => model.targetType == targetType);
        }

        private void Add(TargetType targetType, int amount)
        {
            TargetModel model = GetTarget(targetType);
            if (model != null)
            {
                model.current += amount;
                UpdateView(model);
            }
        }

        private bool AreTargetsComplete()
        {
            return currentTargets.Count > 0 && currentTargets.TrueForAll(model => model.IsComplete());
        }

        /// <summary>
        /// The icon shows how many are left, never below zero.
        /// </summary>
        private void UpdateView(TargetModel model)
        {
            targetViews[model.targetType].count.text = Mathf.Max(0, model.goal - model.current).ToString();
        }
    }
}

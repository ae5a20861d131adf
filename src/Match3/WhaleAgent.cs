using com.calnero.managers.inventoryManager;
using Zenject;

namespace Match3
{
    /// <summary>
    /// Plays as a player who spends: while it holds hammers it breaks the obstacles of the targets
    /// with them, as the hammer button and a tap would; otherwise it plays as the aggressive agent.
    /// </summary>
    public class WhaleAgent : AggressiveAgent
    {
        [Inject] private InventoryManager inventoryManager;

        protected override void MakeMove()
        {
            if (inventoryManager.GetValue(ExchangeType.Booster, (int) BoosterType.Hammer) > 0)
            {
                foreach (SquareModel square in BoardManager.Instance)
                {
                    ObstacleModel obstacle = ObstacleManager.Instance.GetPriorObstacle(square);
                    if (obstacle != null && ObstacleManager.Instance.IsTarget(obstacle.type) && BoosterManager.Instance.CanUseHammerOn(square.pos))
                    {
                        BoosterManager.Instance.SetHammerSelection(true);
                        BoosterManager.Instance.UseHammerOn(square.pos);
                        return;
                    }
                }
            }

            base.MakeMove();
        }
    }
}

/*
 * Syncs the visibility and idle animation of a cell's drop and obstacles with its ContainerModel,
 * acting through the controllers that ContainerController holds. SetModel must run before
 * UpdateView, which reads both references. A cell with neither obstacles nor a drop is left
 * untouched.
 */
using UnityEngine;

namespace Match3
{
    public class ContainerView : MonoBehaviour
    {
        public ContainerModel model;
        public ContainerController controller;

        public void SetModel(ContainerModel model, ContainerController controller)
        {
            this.model = model;
            this.controller = controller;
        }

        public void UpdateView()
        {
            if (model.HasObstacle())
            {
                ObstacleModel priorObstacleModel = model.GetPriorObstacle();
                if (model.HasDrop())
                {
                    // The drop object is switched on before its animation calls and only switched
                    // off afterwards if an obstacle hides it.
                    controller.dropController.gameObject.SetActive(true);

                    bool hideDrop = false;
                    foreach (var obstacle in model.obstacles)
                    {
                        if (obstacle.hideDrop)
                        {
                            hideDrop = true;
                            break;
                        }
                    }

                    // One halting obstacle is enough to freeze the drop, and the drop is frozen
                    // once however many obstacles halt it. With none, the drop resumes its idle.
                    if (model.obstacles.Exists(obstacle => obstacle.haltDropAnimation))
                    {
                        foreach (var obstacle in model.obstacles)
                        {
                            if (obstacle.haltDropAnimation)
                            {
                                controller.dropController.FreezeAnimation();
                                break;
                            }
                        }
                    }
                    else
                    {
                        controller.dropController.ContinueIdle();
                    }

                    if (hideDrop)
                    {
                        controller.dropController.Clear();
                        controller.dropController.gameObject.SetActive(false);
                    }
                    else
                    {
                        controller.dropController.gameObject.SetActive(true);
                    }
                }
                // Only obstacles flagged haltAnimationWhenNotPrior that have a controller are
                // touched: the highest-priority one idles and the rest freeze. This runs whether
                // or not the cell has a drop.
                foreach (var obstacle in model.obstacles)
                {
                    if (obstacle.haltAnimationWhenNotPrior)
                    {
                        if (controller.obstacleControllers.ContainsKey(obstacle))
                        {
                            if (obstacle != priorObstacleModel)
                            {
                                controller.obstacleControllers[obstacle].FreezeAnimation();
                            }
                            else
                            {
                                controller.obstacleControllers[obstacle].ContinueIdle();
                            }
                        }
                    }
                }
            }
            else if (model.HasDrop())
            {
                controller.dropController.gameObject.SetActive(true);
                controller.dropController.ContinueIdle();
            }
        }
    }
}

/*
 * Creates, damages and removes blocks, which are board obstacles that can cover several squares.
 * Each block model is stored under every square it covers. Its single view controller is stored
 * only under its main position. Creating a block clears the containers on the covered squares and
 * gives each of them an empty container with block swapping turned on. A view is then spawned at
 * the main square's container. DecreaseBlockDurability applies hits from explosions, neighbors and
 * the hammer. On the last hit it locks the covered squares, plays the destroy animation, and then
 * unlocks them and checks gravity on them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class BlockManager : MonoBehaviour
    {
        public static BlockManager Instance;

        public Transform blockTransformRoot;
        public Transform itemTransformRoot;

        public GameObject squareBlockPrefab;
        /// <summary>
        /// Holds one entry per covered square, so a block covering four squares appears four times
        /// and all four entries refer to the same model.
        /// </summary>
        public Dictionary<SquarePosition, BlockModel> blockModels = new Dictionary<SquarePosition, BlockModel>();

        /// <summary>
        /// Holds one entry per block, under its main position only. Look up a controller through
        /// block.mainPosition, not through an arbitrary covered square.
        /// </summary>
        private Dictionary<SquarePosition, BlockController> blockControllers =
            new Dictionary<SquarePosition, BlockController>();

        private void Awake()
        {
            Instance = this;
        }

        public void InitLevel(LevelModel levelModel)
        {
            foreach (var blockModel in levelModel.blocks)
            {
                CreateBlockObjectFromModel(blockModel);
            }
        }

        /// <summary>
        /// Does nothing for BlockType.None. Otherwise it builds the model and then its view, in
        /// that order, because the view is looked up through the model just added at this position.
        /// </summary>
        public void CreateBlock(SquarePosition position, BlockType blockType, int itemAmount)
        {
            if (blockType != BlockType.None)
            {
                CreateBlockModel(position, blockType, itemAmount);
                CreateBlockObjectFromModel(blockModels[position]);
            }
        }

        /// <summary>
        /// Dictionary.Add throws when a template position already holds a block, so two blocks
        /// cannot overlap. Returns null for BlockType.None.
        /// </summary>
        public BlockModel CreateBlockModel(SquarePosition position, BlockType blockType, int itemAmount)
        {
            if (blockType != BlockType.None)
            {
                var blockModel = BlockModelFactory.Create(blockType, position, itemAmount);

                foreach (var blockPosition in blockModel.templatePositions)
                {
                    blockModels.Add(blockPosition, blockModel);
                }

                // Each covered square loses its old container, which is removed and destroyed. It
                // gets a fresh empty ContainerModel marked blockSwap, and its model is not rebuilt
                // as a view here.
                foreach (var blockPosition in blockModel.templatePositions)
                {
                    var squareModel = BoardManager.Instance.GetSquare(blockPosition);

                    ContainerManager.Instance.DestroyContainerOf(
                        ContainerManager.Instance.RemoveContainerAt(squareModel));

                    squareModel.container = new ContainerModel();
                    squareModel.container.blockSwap = true;
                }

                return blockModel;
            }

            return null;
        }

        /// <summary>
        /// Expects the model's squares to be set up already. The container object of the main
        /// square is created first, because its world position is where the block prefab spawns.
        /// </summary>
        public void CreateBlockObjectFromModel(BlockModel blockModel)
        {
            var squareModel = BoardManager.Instance.GetSquare(blockModel.mainPosition);
            ContainerManager.Instance.CreateContainerObjFromModel(squareModel);
            var pos = ContainerManager.Instance.GetContainerObject(squareModel).transform.position;
            var blockObj = TrashMan.spawn(GetBlockPrefab(blockModel.type), pos, Quaternion.identity);
            blockObj.transform.SetParent(blockTransformRoot);
            var blockController = blockObj.GetComponent<BlockController>();
            blockController.SetModel(blockModel);
            blockController.SetOrderLayer(blockModel.mainPosition);
            blockControllers.Add(blockModel.mainPosition, blockController);
        }

        public BlockModel GetBlock(SquarePosition position)
        {
            if (blockModels.ContainsKey(position))
            {
                return blockModels[position];
            }

            return null;
        }

        /// <summary>
        /// Returns true when the hit applies. Explosions count only if affectedByExplosion is set,
        /// and neighbor hits only if affectedByNeighbors is set; hammer hits always count. The
        /// &amp;&amp; operators bind tighter than ||, so the hammer check does not depend on either
        /// flag. Example: a block with durability 3 takes hits 3→2 and 2→1, and the third hit
        /// destroys it.
        /// </summary>
        public bool DecreaseBlockDurability(SquarePosition position, TriggerSource source)
        {
            var block = GetBlock(position);
            if (block != null)
            {
                if (block.affectedByExplosion && source == TriggerSource.Explosion ||
                    (block.affectedByNeighbors && source == TriggerSource.Neighbor ||
                     source == TriggerSource.Hammer))
                {
                    if (block.durability == 1)
                    {
                        // Each covered square is locked under the label "<position> BlockRemove"
                        // while the animation runs. The first AnimateDestroy callback unlocks the
                        // squares with that same label and lets gravity refill them.
                        foreach (var blockPosition in block.templatePositions)
                        {
                            BoardManager.Instance.LockSquare(blockPosition, blockPosition + " BlockRemove");
                        }

                        blockControllers[block.mainPosition].AnimateDecrease();
                        blockControllers[block.mainPosition].AnimateDestroy(() =>
                        {
                            foreach (var blockPosition in block.templatePositions)
                            {
                                BoardManager.Instance.UnlockSquare(blockPosition, blockPosition + " BlockRemove");
                            }

                            GravityManager.Instance.CheckSquareGravities(block.templatePositions);
                        }, () =>
                        {
                            blockControllers[block.mainPosition].Clear();
                            TrashMan.despawn(blockControllers[block.mainPosition].gameObject);
                            blockControllers.Remove(block.mainPosition);
                        });

                        // The model entries and containers are removed at once, before the
                        // animation ends. From here on, GetBlock returns null for these squares
                        // while they stay locked.
                        foreach (var blockPosition in block.templatePositions)
                        {
                            var squareModel = BoardManager.Instance.GetSquare(blockPosition);

                            ContainerManager.Instance.DestroyContainerOf(
                                ContainerManager.Instance.RemoveContainerAt(squareModel));

                            blockModels.Remove(blockPosition);
                        }
                    }
                    else
                    {
                        blockControllers[block.mainPosition].AnimateDecrease();
                        block.durability--;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only BlockSquare has a prefab. Any other type returns null.
        /// </summary>
        public GameObject GetBlockPrefab(BlockType blockType)
        {
            if (blockType == BlockType.BlockSquare)
            {
                return squareBlockPrefab;
            }

            return null;
        }

        /// <summary>
        /// A BlockSquare counts toward the Cupcake target. Every other type maps to
        /// TargetType.None.
        /// </summary>
        public TargetType GetTargetTypeForBlock(BlockType blockType)
        {
            switch (blockType)
            {
                case BlockType.BlockSquare:
                    return TargetType.Cupcake;
            }

            return TargetType.None;
        }

        /// <summary>
        /// True only when Cupcake is an active target and TargetManager still accepts another
        /// Cupcake once pending commits are counted.
        /// </summary>
        public bool IsTarget(BlockType blockType)
        {
            switch (blockType)
            {
                case BlockType.BlockSquare:
                    return TargetManager.Instance.IsTarget(TargetType.Cupcake) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Cupcake);
            }

            return false;
        }

        /// <summary>
        /// Despawns the views and empties both dictionaries. The squares' containers are left as
        /// they are.
        /// </summary>
        public void Clear()
        {
            foreach (var blockController in blockControllers.Values)
            {
                TrashMan.despawn(blockController.gameObject);
            }

            blockModels.Clear();
            blockControllers.Clear();
        }
    }
}

/*
 * Turns serialized LevelData into a LevelModel through three calls that share one square
 * dictionary. Create builds the squares, a three-deep ring of None squares around them, gnomes,
 * portals, tutorials and board areas; it also has the target and limit managers build their own
 * models. CreateDrops and CreateObstacles then look squares up by position hash and pass them to
 * the drop, gnome, wall, carpet, obstacle and block managers. Both therefore need a model that
 * Create built from the same LevelData, because a missing position makes the dictionary indexer
 * throw.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3
{
    public class LevelModelFactory
    {
        /// <summary>
        /// Besides returning the model, it resets BoardManager's active area index to 0 and builds
        /// target and limit models inside those managers' own state.
        /// </summary>
        public static LevelModel Create(LevelData levelData)
        {
            LevelModel levelModel = new LevelModel();
            levelModel.width = levelData.width;
            levelModel.height = levelData.height;
            levelModel.dropSet = levelData.dropSet;

            // SquarePosition.Init receives the level data before any position is created in this
            // method.
            SquarePosition.Init(levelData, 6);
            MatchManager.Instance.InitTemplates();

            BoardManager.Instance.activeBoardAreaIndex = 0;
            // The capacity covers only the real squares, and the padding added later grows the
            // dictionary. Dictionary.Add throws ArgumentException if two SquareData entries map to
            // the same position hash.
            levelModel.squares = new Dictionary<int, SquareModel>(levelData.squares.Count);
            foreach (SquareData squareData in levelData.squares)
            {
                SquarePosition squarePosition = SquarePosition.New(squareData.x, squareData.y);

                SquareModel squareModel = new SquareModel(squareData.squareType, squarePosition);
                levelModel.squares.Add(squarePosition.hash, squareModel);
                // The position records the same model object that is stored in the dictionary.
                squarePosition.squareModel = squareModel;

                // Spawn and exit flags are read only for real squares. A None square keeps the
                // model defaults even if its data marks it as a spawn.
                if (squareData.squareType != SquareType.None)
                {
                    squareModel.isSpawnPoint = squareData.spawn;
                    // A spawn pattern is built only when the square is a spawn point and the data
                    // carries a pattern; otherwise spawnPattern stays unset.
                    if (squareModel.isSpawnPoint && squareData.spawnPattern != null)
                    {
                        squareModel.spawnPattern = new SpawnPatternModel(squareData.spawnPattern);
                    }

                    squareModel.isExitPoint = squareData.exitPoint;
                }
            }

            // Gives every position up to three steps outside the board a square model of type
            // None. For a 5 by 5 board the side loops add 3*5*2 = 30 squares and the top and
            // bottom loops add 3*11*2 = 66, so the real 25 plus the padding make an 11 by 11 block
            // of 121 keys. A SquareData outside the board would collide with a padding key and
            // make Add throw.
            int paddingDepth = 3; 
            for (int x = 0; x < paddingDepth; x++)
            {
                for (int y = 0; y < levelData.height; y++)
                {
                    SquarePosition rightSquarePosition = SquarePosition.New(levelData.width + x, y);
                    SquarePosition leftSquarePosition = SquarePosition.New(-1 - x, y);

                    // The models given to squareModel are separate objects from those stored in
                    // the dictionary. Each still holds its own position.
                    SquareModel leftSquareModel = new SquareModel(SquareType.None, leftSquarePosition);
                    SquareModel rightSquareModel = new SquareModel(SquareType.None, rightSquarePosition);

                    levelModel.squares.Add(leftSquarePosition.hash, new SquareModel(SquareType.None, leftSquarePosition));
                    levelModel.squares.Add(rightSquarePosition.hash, new SquareModel(SquareType.None, rightSquarePosition));

                    leftSquarePosition.squareModel = leftSquareModel;
                    rightSquarePosition.squareModel = rightSquareModel;
                }
            }

            for (int y = 0; y < paddingDepth; y++)
            {
                // x runs from -3 to width+2, so these rows also fill the corner blocks that the
                // side columns skip.
                for (int x = -paddingDepth; x < levelData.width + paddingDepth; x++)
                {
                    SquarePosition topSquarePosition = SquarePosition.New(x, levelData.height + y);
                    SquarePosition bottomSquarePosition = SquarePosition.New(x, -1 - y);

                    SquareModel bottomSquareModel = new SquareModel(SquareType.None, bottomSquarePosition);
                    SquareModel topSquareModel = new SquareModel(SquareType.None, topSquarePosition);

                    levelModel.squares.Add(bottomSquarePosition.hash, new SquareModel(SquareType.None, bottomSquarePosition));
                    levelModel.squares.Add(topSquarePosition.hash, new SquareModel(SquareType.None, topSquarePosition));

                    bottomSquarePosition.squareModel = bottomSquareModel;
                    topSquarePosition.squareModel = topSquareModel;
                }
            }

            // Targets and the move limit are stored in their managers, not in the returned model.
            foreach (TargetData targetData in levelData.targets)
            {
                TargetManager.Instance.CreateTargetModel(targetData.type, targetData.goal);
            }

            LimitManager.Instance.CreateLimitModel(levelData.moveLimit, levelData.limitData);

            // Gnomes, portals and tutorials keep only positions and are not attached to square
            // models here.
            foreach(GnomeData gnomeData in levelData.gnomes)
            {
                SquarePosition squarePosition = SquarePosition.New(gnomeData.x, gnomeData.y);
                GnomeModel gnomeModel = new GnomeModel(squarePosition, gnomeData.gnomeType);
                levelModel.gnomes.Add(gnomeModel);
            }

            foreach (PortalData portalData in levelData.portals)
            {
                SquarePosition inPosition = SquarePosition.New(portalData.inX, portalData.inY);
                SquarePosition outPosition = SquarePosition.New(portalData.outX, portalData.outY);
                PortalModel portalModel = new PortalModel(inPosition, outPosition);
                levelModel.portals.Add(portalModel);
            }

            foreach(TutorialData tutorialData in levelData.tutorials)
            {
                TutorialModel tutorialModel = new TutorialModel(tutorialData.tutorialType);

                foreach (TutorialPositionData positionData in tutorialData.positions)
                {
                    tutorialModel.squarePositions.Add(SquarePosition.New(positionData.x, positionData.y));
                }

                // Each optional position keeps its model default when the data leaves it null. The
                // angle, translation key and highlight flags are always copied.
                if (tutorialData.primaryPosition != null)
                {
                    tutorialModel.primaryPosition = SquarePosition.New(tutorialData.primaryPosition.x, tutorialData.primaryPosition.y);
                }

                if (tutorialData.secondaryPosition != null)
                {
                    tutorialModel.secondaryPosition = SquarePosition.New(tutorialData.secondaryPosition.x, tutorialData.secondaryPosition.y);
                }

                if(tutorialData.arrowPosition != null)
                {
                    tutorialModel.arrowPosition = new Vector2(tutorialData.arrowPosition.x, tutorialData.arrowPosition.y);
                }

                if(tutorialData.bubblePosition != null)
                {
                    tutorialModel.bubblePosition = new Vector2(tutorialData.bubblePosition.x, tutorialData.bubblePosition.y);
                }

                tutorialModel.arrowAngle = tutorialData.arrowAngle;
                tutorialModel.bubbleTranslationKey = tutorialData.bubbleTranslationKey;
                tutorialModel.highlightMoves = tutorialData.highlightMoves;
                tutorialModel.highlightTargets = tutorialData.highlightTargets;

                levelModel.tutorials.Add(tutorialModel);
            }

            // Area 0 covers the full board from (0,0) to (width-1,height-1); for width 8 and
            // height 6 it ends at (7,5). Areas from the data are appended after it with their
            // indices copied unchanged.
            BoardAreaModel defaultBoardArea = new BoardAreaModel();
            defaultBoardArea.index = 0;
            defaultBoardArea.startPosition = SquarePosition.New(0, 0);
            defaultBoardArea.endPosition = SquarePosition.New(levelData.width - 1, levelData.height - 1);
            defaultBoardArea.isSeparated = true;

            levelModel.boardAreas.Add(defaultBoardArea);

            if (levelData.boardAreas.Count > 0)
            {
                foreach(BoardAreaData boardAreaData in levelData.boardAreas)
                {
                    BoardAreaModel boardAreaModel = new BoardAreaModel();
                    boardAreaModel.index = boardAreaData.index;
                    boardAreaModel.startPosition = SquarePosition.New(boardAreaData.startX, boardAreaData.startY);
                    boardAreaModel.endPosition = SquarePosition.New(boardAreaData.endX, boardAreaData.endY);
                    boardAreaModel.isSeparated = boardAreaData.isSeparated;
                    levelModel.boardAreas.Add(boardAreaModel);
                }
            }

            return levelModel;
        }

        /// <summary>
        /// Creates drop models in two passes: first every fixed drop type, then every RandomColor
        /// drop, so all fixed drops already exist when the random colors are created. None squares
        /// and squares with no drop data get no drop.
        /// </summary>
        public static LevelModel CreateDrops(LevelModel levelModel, LevelData levelData)
        {
            foreach (SquareData squareData in levelData.squares)
            {
                SquarePosition squarePosition = SquarePosition.New(squareData.x, squareData.y);
                // The indexer throws KeyNotFoundException if levelModel was not built from this
                // same levelData.
                SquareModel squareModel = levelModel.squares[squarePosition.hash];

                if (squareData.squareType != SquareType.None)
                {
                    if (squareData.drop != null && squareData.drop.dropType != DropType.RandomColor)
                    {
                        DropManager.Instance.CreateDropModel(squareModel, squareData.drop.dropType, true);
                    }
                }
            }

            foreach (SquareData squareData in levelData.squares)
            {
                SquarePosition squarePosition = SquarePosition.New(squareData.x, squareData.y);
                SquareModel squareModel = levelModel.squares[squarePosition.hash];

                if (squareData.squareType != SquareType.None)
                {
                    if (squareData.drop != null && squareData.drop.dropType == DropType.RandomColor)
                    {
                        DropManager.Instance.CreateDropModel(squareModel, squareData.drop.dropType, true);
                    }
                }
            }

            return levelModel;
        }

        /// <summary>
        /// Sorts obstacles by category: Biscuit types go to GnomeManager's ice handler, wall sides
        /// to WallManager, Carpet1 to CarpetManager, and all others to ObstacleManager. Blocks are
        /// created afterwards. Only wall models are also kept in levelModel.walls.
        /// </summary>
        public static LevelModel CreateObstacles(LevelModel levelModel, LevelData levelData)
        {
            bool anyWall = false;
            foreach(SquareData squareData in levelData.squares)
            {
                SquarePosition squarePosition = SquarePosition.New(squareData.x, squareData.y);
                SquareModel squareModel = levelModel.squares[squarePosition.hash];

                // A None square ignores its obstacle list, and a null list means the square has no
                // obstacles.
                if (squareData.squareType != SquareType.None && squareData.obstacles != null)
                {
                    foreach (ObstacleData obstacleData in squareData.obstacles)
                    {
                        if (IsIce(obstacleData.obstacleType))
                        {
                            GnomeManager.Instance.CreateIceObstacleModel(squareModel, obstacleData.obstacleType);
                        }
                        else if (IsWall(obstacleData.obstacleType))
                        {
                            WallModel wallModel = WallManager.Instance.CreateWallModel(squareModel.pos, obstacleData.obstacleType);
                            // A null wall model is neither stored nor counted toward anyWall.
                            if (wallModel != null)
                            {
                                levelModel.walls.Add(wallModel);
                                anyWall = true;
                            }
                        }
                        else if (IsCarpet(obstacleData.obstacleType))
                        {
                            CarpetManager.Instance.CreateCarpetModel(squareModel, obstacleData.obstacleType);
                        }
                        else
                        {
                            ObstacleManager.Instance.CreateObstacleModel(squareModel, obstacleData.obstacleType);
                        }
                    }
                }
            }

            // The wall checker is injected once, after all walls exist, and only if at least one
            // wall model was created.
            if (anyWall)
            {
                WallManager.Instance.InjectWallChecker();
            }

            foreach (BlockData blockData in levelData.blocks)
            {
                SquarePosition squarePosition = SquarePosition.New(blockData.x, blockData.y);
                SquareModel squareModel = levelModel.squares[squarePosition.hash];

                // BlockType.None entries are skipped. Other blocks pass their itemAmount to the
                // manager.
                if (blockData.blockType != BlockType.None)
                {
                    BlockModel blockModel = BlockManager.Instance.CreateBlockModel(squarePosition, blockData.blockType, blockData.itemAmount);
                    levelModel.blocks.Add(blockModel);
                }
            }

            return levelModel;
        }

        private static bool IsWall(ObstacleType obstacleType)
        {
            return obstacleType == ObstacleType.WallUp || obstacleType == ObstacleType.WallDown || obstacleType == ObstacleType.WallLeft || obstacleType == ObstacleType.WallRight;
        }

        /// <summary>
        /// Biscuit1 to Biscuit3 count as ice and take the ice path in CreateObstacles. Box and
        /// Chain types fall through to ObstacleManager.
        /// </summary>
        private static bool IsIce(ObstacleType obstacleType)
        {
            return obstacleType == ObstacleType.Biscuit1 || obstacleType == ObstacleType.Biscuit2 || obstacleType == ObstacleType.Biscuit3;
        }

        private static bool IsCarpet(ObstacleType obstacleType)
        {
            return obstacleType == ObstacleType.Carpet1;
        }

    }
}

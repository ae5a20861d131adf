/*
 * Builds LevelData for testing, either as a fixed 10 by 10 level or with random size, targets and
 * move limit. A chain of steps each fills in part of the data and returns the same object. Squares
 * must be generated first, because drops, obstacles and spawn flags are all set by walking
 * levelData.squares. Random draws use Unity's integer Random.Range, which excludes the upper
 * bound. The empty and obstacle chances come from DebugManager as percentages.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Match3
{
    public class TestLevelGenerator
    {
        public static LevelData GenerateTestLevel()
        {
            LevelData levelData = new LevelData();

            levelData.width = 10;
            levelData.height = 10;

            levelData.dropSet = DropSet.RandomSet();

            levelData = GenerateSquares(levelData);
            levelData = GenerateDrops(levelData);
            levelData = GenerateObstacles(levelData);
            // The goal and move limit of 9999 are set directly here instead of by GenerateTargets
            // and GenerateLimit.
            levelData.targets.Add(new TargetData(TargetType.Candle, 9999));
            levelData.moveLimit = 9999;
            levelData = GenerateSpawnPoints(levelData);

            return levelData;
        }

        public static LevelData GenerateRandomLevel()
        {
            LevelData levelData = new LevelData();

            // Width is 5 to 12 and height is 5 to 8, because the upper bounds are exclusive.
            levelData.width = Random.Range(5, 13);
            levelData.height = Random.Range(5, 9);
            levelData.dropSet = DropSet.RandomSet();

            levelData = GenerateSquares(levelData);
            levelData = GenerateDrops(levelData);
            levelData = GenerateObstacles(levelData);
            levelData = GenerateTargets(levelData);
            levelData = GenerateLimit(levelData);
            levelData = GenerateSpawnPoints(levelData);

            return levelData;
        }

        /// <summary>
        /// Makes the board symmetric left to right: the left half is random, an odd width gets a
        /// random middle column, and the right half copies the left. For width 7, columns 0 to 2
        /// are random and column 3 is the middle. Column x is copied to 7 - x - 1, so column 0 maps
        /// to 6 and column 2 to 4.
        /// </summary>
        public static LevelData GenerateSquares(LevelData levelData)
        {
            Dictionary<SquarePosition, SquareType> levelMapHelper = new Dictionary<SquarePosition, SquareType>();

            // SquarePosition.Init runs before the first SquarePosition.New here, as it does in
            // LevelModelFactory.Create.
            SquarePosition.Init(levelData, 6);

            for (int x = 0; x < levelData.width / 2; x++)
            {
                for (int y = 0; y < levelData.height; y++)
                {
                    SquarePosition squarePosition = SquarePosition.New(x, y);
                    // With emptySquareProbability 30, Random.Range(0, 100) returns 0 to 99 and the
                    // values 0 to 29 pass, giving a 30 percent chance of a None square.
                    SquareType squareType = DebugManager.Instance.emptySquareProbability > Random.Range(0, 100) ? SquareType.None : SquareType.Ground;
                    levelData.squares.Add(new SquareData(x, y, squareType));
                    levelMapHelper.Add(squarePosition, squareType);
                }
            }

            if (levelData.width % 2 == 1)
            {
                for (int y = 0; y < levelData.height; y++)
                {
                    SquareType squareType = DebugManager.Instance.emptySquareProbability > Random.Range(0, 100) ? SquareType.None : SquareType.Ground;
                    levelData.squares.Add(new SquareData(levelData.width / 2, y, squareType));
                }
            }

            for (int x = 0; x < levelData.width / 2; x++)
            {
                for (int y = 0; y < levelData.height; y++)
                {
                    SquarePosition helperPosition = SquarePosition.New(x, y);
                    SquareType squareType = levelMapHelper[helperPosition];
                    levelData.squares.Add(new SquareData(levelData.width - x - 1, y, squareType));
                }
            }

            return levelData;
        }

        public static LevelData GenerateDrops(LevelData levelData)
        {
            foreach (SquareData squareData in levelData.squares)
            {
                if (squareData.squareType != SquareType.None)
                {
                    // Every real square gets a RandomColor drop, and None squares get none.
                    squareData.drop = new DropData(DropType.RandomColor);
                }
            }

            return levelData;
        }

        public static LevelData GenerateObstacles(LevelData levelData)
        {
            foreach (SquareData squareData in levelData.squares)
            {
                if (squareData.squareType != SquareType.None && DebugManager.Instance.obstacleSquareProbability > Random.Range(0, 100))
                {
                    ObstacleType obstacleType = ObstacleType.None;
                    // Picks one of nine obstacle types with equal odds. Indices 0 to 8 map to Box1
                    // to Box5, Biscuit1, Biscuit2, Chain1 and Chain2.
                    int obstacleTypeIndex = Random.Range(0, 9);
                    if (obstacleTypeIndex == 0)
                    {
                        obstacleType = ObstacleType.Box1;
                    }
                    else if (obstacleTypeIndex == 1)
                    {
                        obstacleType = ObstacleType.Box2;
                    }
                    else if (obstacleTypeIndex == 2)
                    {
                        obstacleType = ObstacleType.Box3;
                    }
                    else if (obstacleTypeIndex == 3)
                    {
                        obstacleType = ObstacleType.Box4;
                    }
                    else if (obstacleTypeIndex == 4)
                    {
                        obstacleType = ObstacleType.Box5;
                    }
                    else if (obstacleTypeIndex == 5)
                    {
                        obstacleType = ObstacleType.Biscuit1;
                    }
                    else if (obstacleTypeIndex == 6)
                    {
                        obstacleType = ObstacleType.Biscuit2;
                    }
                    else if (obstacleTypeIndex == 7)
                    {
                        obstacleType = ObstacleType.Chain1;
                    }
                    else if (obstacleTypeIndex == 8)
                    {
                        obstacleType = ObstacleType.Chain2;
                    }

                    squareData.obstacles.Add(new ObstacleData(obstacleType));
                }
            }

            return levelData;
        }

        /// <summary>
        /// Builds 1 or 2 targets. dropTargetsCount drop types from the drop set and one special
        /// type are shuffled together, and only the first dropTargetsCount are kept. For a count of
        /// 2, three candidates are shuffled and one is dropped. Each kept target gets a goal from
        /// 10 to 30.
        /// </summary>
        public static LevelData GenerateTargets(LevelData levelData)
        {
            int dropTargetsCount = Random.Range(1, 3);

            List<TargetType> levelTargets = new List<TargetType>();

            foreach (TargetType targetType in levelData.dropSet.GetRandomDropTypes(dropTargetsCount))
            {
                levelTargets.Add(targetType);
            }

            var specialTargetTypes = new List<TargetType>();
            specialTargetTypes.Add(TargetType.Bomb);
            specialTargetTypes.Add(TargetType.Firework);
            specialTargetTypes.Add(TargetType.Rainbow);
            specialTargetTypes.Add(TargetType.AnyPowerUp);
            specialTargetTypes.Add(TargetType.Box);
            specialTargetTypes.Add(TargetType.Biscuit);
            specialTargetTypes.Shuffle();

            // The special index is drawn below levelTargets.Count, which is 1 or 2 here, so only
            // the first one or two entries of the shuffled special list can be chosen.
            levelTargets.Add(specialTargetTypes[Random.Range(0, levelTargets.Count)]);
            levelTargets.Shuffle();

            foreach (TargetType targetType in levelTargets.GetRange(0, dropTargetsCount))
            {
                levelData.targets.Add(new TargetData(targetType, Random.Range(10, 31)));
            }

            return levelData;
        }

        public static LevelData GenerateLimit(LevelData levelData)
        {
            levelData.moveLimit = Random.Range(15, 31);

            return levelData;
        }


        /// <summary>
        /// Marks each real square in the top row (y = height - 1) as a spawn point; for height 8
        /// that is row 7.
        /// </summary>
        public static LevelData GenerateSpawnPoints(LevelData levelData)
        {
            foreach (SquareData squareData in levelData.squares)
            {
                if(squareData.squareType != SquareType.None && squareData.y == levelData.height - 1)
                {
                    squareData.spawn = true;
                }
            }

            return levelData;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace com.calnero.managers.cheatManager
{
    /// <summary>
    /// The game's cheats, and whether cheating is allowed (the game setting "Cheat.Enabled"). With the
    /// key the listener waits for: "Cheat.Key" holds the screen cells in order as digits, on a grid
    /// of "Cheat.RegionX" by "Cheat.RegionY", each tap within "Cheat.Timeout" seconds of the last.
    /// </summary>
    public class CheatManager : BaseManager<CheatManager>
    {
        [Inject] private GameConfigurationManager _gameConfigurationManager;

        public bool CanCheat()
        {
            return _gameConfigurationManager.IsReady() && _gameConfigurationManager.GetIntConfiguration("Cheat.Enabled") == 1;
        }

        public float TimeoutDuration
        {
            get { return _gameConfigurationManager.GetFloatConfiguration("Cheat.Timeout"); }
        }

        public int[] CheatKey
        {
            get { return _gameConfigurationManager.GetIntConfiguration("Cheat.Key").ToString().Select(digit => digit - '0').ToArray(); }
        }

        public UnityEngine.Vector2Int CheatRegion
        {
            get { return new UnityEngine.Vector2Int(_gameConfigurationManager.GetIntConfiguration("Cheat.RegionX"), _gameConfigurationManager.GetIntConfiguration("Cheat.RegionY")); }
        }

        /// <summary>
        /// Every cheat of the game the container can make here; a cheat whose manager this scene
        /// lacks is left out.
        /// </summary>
        public List<BaseCheat> CreateCheats(DiContainer container)
        {
            var cheats = new List<BaseCheat>();
            foreach (Type type in typeof(BaseCheat).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseCheat)) && !t.IsAbstract).OrderBy(t => t.Name))
            {
                try
                {
                    cheats.Add((BaseCheat) container.Instantiate(type));
                }
                catch (ZenjectException)
                {
                }
            }

            return cheats;
        }
    }
}

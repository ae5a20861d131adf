using com.calnero.managers;

namespace Match3
{
    /// <summary>
    /// The match-3 level to play and the one being played.
    /// </summary>
    public class LevelManager : BaseManager<LevelManager>
    {
        public int levelToLoad;
    }
}

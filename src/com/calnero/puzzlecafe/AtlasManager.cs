using System;
using com.calnero.managers;
using UnityEngine;
using UnityEngine.U2D;

namespace com.calnero.puzzlecafe
{
    /// <summary>
    /// Loads sprite atlases a frame after they are asked for and counts the ones still loading.
    /// </summary>
    public class AtlasManager : BaseManager<AtlasManager>
    {
        private int _loadingAtlasCount;

        protected override bool IsPersistent
        {
            get { return false; }
        }

        public int GetLoadingAtlasCount()
        {
            return _loadingAtlasCount;
        }

        public void LoadAtlas(string path, Action<SpriteAtlas> onLoaded)
        {
            _loadingAtlasCount++;
            CallAfterNFrame(1, () =>
            {
                onLoaded(Resources.Load<SpriteAtlas>(path));
                _loadingAtlasCount--;
            });
        }
    }
}

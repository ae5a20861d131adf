// Stand-in for Unity's engine (UnityEngine.U2D): sprite atlases hand out blank placeholder sprites by name.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            if (!_sprites.TryGetValue(name, out var s)) _sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}

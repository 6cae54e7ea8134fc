// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas (engine not available headless): GetSprite gives a blank Sprite of
// the asked name (the same one each time); spriteCount counts the sprites it holds.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public int spriteCount { get { return sprites.Count; } }

        public Sprite GetSprite(string name)
        {
            name = name ?? "";
            if (!sprites.TryGetValue(name, out Sprite s))
                sprites[name] = s = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            return s;
        }

        public int GetSprites(Sprite[] result)
        {
            int i = 0;
            foreach (Sprite s in sprites.Values) { if (i >= result.Length) break; result[i++] = s; }
            return i;
        }
    }
}

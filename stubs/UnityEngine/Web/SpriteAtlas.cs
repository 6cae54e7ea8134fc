// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas (engine not available headless): GetSprite gives a blank Sprite of
// the asked name (the same one each time); spriteCount counts the sprites it holds. A numbered series the bundle
// declares ("avatar-1", "avatar-2") holds just those numbers: GetSprite of another is null, as for art not in the atlas.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        readonly HashSet<string> series = new HashSet<string>();

        public int spriteCount { get { return sprites.Count; } }

        public Sprite GetSprite(string name)
        {
            name = name ?? "";
            if (!sprites.TryGetValue(name, out Sprite s) && !series.Contains(Series(name)))
                sprites[name] = s = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            return s;
        }

        // A sprite the bundle's manifest names; a numbered one makes its series closed.
        internal void Declare(string name)
        {
            series.Remove(Series(name) ?? "");
            GetSprite(name);
            if (Series(name) != null) series.Add(Series(name));
        }

        static string Series(string name)
        {
            int dash = name.LastIndexOf('-');
            return dash > 0 && int.TryParse(name.Substring(dash + 1), out _) ? name.Substring(0, dash + 1) : null;
        }

        public int GetSprites(Sprite[] result)
        {
            int i = 0;
            foreach (Sprite s in sprites.Values) { if (i >= result.Length) break; result[i++] = s; }
            return i;
        }
    }
}

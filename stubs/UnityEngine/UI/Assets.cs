// Stand-in for Unity's asset types (Sprite, Texture, Texture2D, Material, Shader, Font, Mesh, AudioClip, AnimationClip,
// RuntimeAnimatorController) (engine not available headless): named blank objects holding their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always makes a shader with the given name; Unity's Shader.Find returns null when no
        /// shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; color = source.color; name = source.name; mainTexture = source.mainTexture;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
            keywords.UnionWith(source.keywords);
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
        }
        public Shader shader { get; set; }
        /// <summary>
        /// Kept apart from SetColor's values here; in Unity, color is the shader's main colour
        /// property, which SetColor can also change.
        /// </summary>
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        readonly HashSet<string> keywords = new HashSet<string>();
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
    }

    public class Font : Object { }
    public class Mesh : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}

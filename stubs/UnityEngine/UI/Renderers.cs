// Stand-in for Unity's UnityEngine.Renderer/MeshRenderer/SpriteRenderer (engine not available headless): hold their
// material, sprite and colour; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material materialValue;
        public bool enabled { get; set; } = true;
        // As in Unity, reading .material gives this renderer its own material.
        public Material material { get => materialValue ?? (materialValue = new Material((Shader)null)); set => materialValue = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}

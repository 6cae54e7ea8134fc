// Stand-in for Unity's UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text) (engine not available
// headless): they hold their values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        // Unity fades the CanvasRenderer's alpha, not color; nothing here reads it back.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        float fill = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public bool preserveAspect { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
    }
}

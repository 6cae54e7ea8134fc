// Stand-in for TextMesh Pro (TMPro: TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_InputField, TMP_FontAsset,
// ShaderUtilities) (engine not available headless): texts hold their values; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028
    }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        string value = "";
        Material instanceMaterial;
        public virtual string text { get => value; set => this.value = value ?? ""; }
        public void SetText(string text) { this.text = text; }
        // No font metrics: each character counts as half the font size wide, one line high.
        public Vector2 GetPreferredValues(string text) { return new Vector2((text ?? "").Length * fontSize * 0.5f, fontSize); }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMax { get; set; } = 72f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        // As in TMP, reading fontMaterial gives this text its own material instance.
        public Material fontMaterial { get => instanceMaterial ?? (instanceMaterial = new Material((Shader)null)); set => instanceMaterial = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string value = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public string text
        {
            get => value;
            set { string v = value ?? ""; if (v == this.value) return; this.value = v; onValueChanged.Invoke(v); }
        }
    }

    public static class ShaderUtilities
    {
        public static int ID_FaceColor = 1, ID_FaceDilate = 2, ID_OutlineColor = 3, ID_OutlineWidth = 4, ID_UnderlayColor = 5;
        public static string Keyword_Outline = "OUTLINE_ON", Keyword_Underlay = "UNDERLAY_ON";
    }
}

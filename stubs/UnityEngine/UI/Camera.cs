// Stand-in for Unity's UnityEngine.Camera/Screen/SleepTimeout/SystemLanguage (engine not available headless): a camera
// that maps world x/y straight to screen pixels (no projection), and a fixed portrait screen the host may resize.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The scene's camera; a scene without one gets one, as Unity scenes have.
        public static Camera main
        {
            get
            {
                Camera any = FindObjectOfType<Camera>();
                if (any != null) return any;
                return new GameObject("Main Camera").AddComponent<Camera>();
            }
        }
        public float aspect => (float)Screen.width / Screen.height;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
}

/// <summary>
/// Serializable holder for three string arrays: gfx, image and text.
/// </summary>
[System.Serializable]
public class ChatProfileResult
{
    public string[] gfx, image, text;
}

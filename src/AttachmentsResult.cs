/// <summary>
/// Attachments payload of a profile, holding an array of world data entries.
/// </summary>
public class AttachmentsResult
{
	public WorldDataResult[] worlds;
}

/// <summary>
/// Profile response with a status, a server utc value, an error object and the profile data.
/// </summary>
public class ProfileResult
{
	public string status;

	public int utc;

	public ErrorResult error;

	public ProfileDataResult data;
}

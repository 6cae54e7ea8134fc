/// <summary>
/// Static application name and version values shared as plain strings.
/// </summary>
public class AppConfig 
{
	public static string appName = "mf";
	public static string appVersion = "0.1";
}

/// <summary>
/// The game's version, taken from its assembly.
/// </summary>
public class VersionInfo {
	public static string GetVersionNumber() {
		return typeof(VersionInfo).Assembly.GetName().Version.ToString();
	}
}

/// <summary>
/// Holds the build's version string as a read-only value.
/// </summary>
public static class CurrentBundleVersion
{
	public static readonly string version = "1.0.3";
}

/// <summary>
/// What the version check at the title told about this build: IsOutdated when the store has a
/// newer one that must be installed, IsApplying while this build is the one under store review,
/// which talks to the review servers and hides what review must not see.
/// </summary>
public static class Version
{
	public static bool IsOutdated = false;
	public static bool IsApplying = false;
}

/// <summary>
/// Tutorial points the title checks the saved tutorial state against; each value is the tutorial
/// state numbered in its name (TutorialMainManager.eState). A player saved at TUTORIAL167_RETRACT,
/// in the first battle, is put back to TUTORIAL136_CASTLE_SEARCH, the end of the chapter before it;
/// a player not yet at TUTORIAL167_RETRACT gets only the bundles of the first download.
/// </summary>
public class TitleDataTable
{
	public static class TitleDataTableID
	{
		public const int TUTORIAL136_CASTLE_SEARCH = 136;
		public const int TUTORIAL167_RETRACT = 167;
	}
}

// Stand-in for the UniPasteBoard clipboard plug-in, as CastleProfileManager calls it. There is no device
// clipboard: the copied text is written to standard output.
using System;

public static class UniPasteBoard
{
	public static void SetClipBoardString(string text)
	{
		Console.WriteLine("UniPasteBoard.SetClipBoardString: " + text);
	}
}

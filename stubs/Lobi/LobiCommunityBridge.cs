// Stand-in for the Lobi community SDK bridge (LobiCommunityBridge), as LobiAccess calls it. There is no Lobi
// community here: opening it is written to standard output and nothing opens.
using System;

public static class LobiCommunityBridge
{
	public static void officialCommunityHandler()
	{
		Console.WriteLine("LobiCommunityBridge.officialCommunityHandler");
	}
}

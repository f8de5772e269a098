/// <summary>
/// Typed reply for the search of players by a building they own.
/// Its reply has the same shape as the friend candidates' (a list of players).
/// </summary>
public class RDHFriendSearch_By_Building : RDHFriendGet_Candidates
{
	public RDHFriendSearch_By_Building(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
	}
}

/// <summary>
/// Typed reply for the search of players by prefecture.
/// Its reply has the same shape as the friend candidates' (a list of players).
/// </summary>
public class RDHFriendSearch_By_Location : RDHFriendGet_Candidates
{
	public RDHFriendSearch_By_Location(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
	}
}

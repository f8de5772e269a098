/// <summary>
/// Typed reply for the search of recently logged-in players.
/// Its reply has the same shape as the friend candidates' (a list of players).
/// </summary>
public class RDHFriendSearch_By_Recently_Logined : RDHFriendGet_Candidates
{
	public RDHFriendSearch_By_Recently_Logined(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
	}
}

/// <summary>
/// Typed reply for the search of players by speciality.
/// Its reply has the same shape as the friend candidates' (a list of players).
/// </summary>
public class RDHFriendSearch_By_Speciality : RDHFriendGet_Candidates
{
	public RDHFriendSearch_By_Speciality(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
	}
}

/// <summary>
/// Typed reply for declining a friend request.
/// Its reply has the same shape as a friend request's.
/// </summary>
public class RDHFriendDecline : RDHFriendPropose
{
	public RDHFriendDecline(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
	}
}

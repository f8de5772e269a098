/// <summary>
/// Typed reply for withdrawing a friend request this player sent.
/// Its reply has the same shape as a friend request's.
/// </summary>
public class RDHFriendWithdraw : RDHFriendPropose
{
	public RDHFriendWithdraw(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
	}
}

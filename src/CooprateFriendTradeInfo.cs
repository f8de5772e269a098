/// <summary>
/// 協力建築の相手との関係
/// The cooperation state is the friendship state (RDHTypes.Friendship.state) seen from a joint
/// build: a request already sent, an accepted friend, or no friend at all.
/// </summary>
public class CooprateFriendTradeInfo
{
	public enum eCooperateState
	{
		eNoFriend	= GameServer.eFriendState.None,
		eRequested	= GameServer.eFriendState.Proposing,
		eAccepted	= GameServer.eFriendState.Accepted,
	}
}

// Names that the game's files import with `using` (the REST client's namespaces and the RDH common-object
// namespaces) but take no member from. Each is declared here, empty, so that those using lines resolve.
// They must stay in the game's own assembly: an empty namespace is not carried into another assembly.

namespace RestUtil { }
namespace RestHelper { }
namespace Upload { }
namespace RDH { }
namespace RDHCommonObjectConstant { }
namespace RDHCommonObjectNumber { }
namespace RDHTypeDefine { }
namespace ServerAPI.Base { }
namespace ServerAPI.RepickServer.Battle { }
namespace ServerAPI.RepickServer.LoungeMission { }

public static partial class GameServer
{
	/// <summary>
	/// Imported by the RDH reply files with `using static`; they take nothing from it.
	/// </summary>
	public static class Metadata { }

	/// <summary>
	/// Imported by CastleMainManager with `using static GameServer.Packet.Shop`; it takes nothing from it.
	/// </summary>
	public static class Packet
	{
		public static class Shop { }
	}
}

/*
 * Base for the response holders. The constructor sends a raw reply either down the network-error
 * path or into the subclass's Serialize, then checks for maintenance. m_netErrorMsg doubles as the
 * error flag that IsErrorHappened reads.
 */
using LitJson;
using UnityEngine;

public abstract class RDHBase
{
	private struct MaintenanceResponseParam
	{
		public string message;
		public int resultCode;
	}

	private string m_netErrorMsg;
	protected GameServer.eResult m_result;

	public RDHBase()
	{
		Debug.Log("This is mock API.");
	}

	public RDHBase(string rdStr, string netErrorMsg)
	{
		if (netErrorMsg != null)
		{
			// The incoming error text is dropped in favour of a fixed message, and Serialize is
			// skipped.
			this.m_netErrorMsg = "通信エラーが発生しました。";
			this.m_result = GameServer.eResult.ERROR;
			return;
		}
		this.m_result = GameServer.eResult.SUCCESS;
		this.Serialize(rdStr);
		if (this.m_result == GameServer.eResult.MAINTENANCE)
		{
			// The reply is parsed a second time only for its message. If the message is null,
			// IsErrorHappened stays false.
			RDHBase.MaintenanceResponseParam maintenanceResponseParam = JsonMapper.ToObject<RDHBase.MaintenanceResponseParam>(rdStr);
			this.m_netErrorMsg = maintenanceResponseParam.message;
		}
	}

	protected abstract void Serialize(string data);

	public bool IsErrorHappened()
	{
		return this.m_netErrorMsg != null;
	}

	public string GetNetErrorMsg()
	{
		return this.m_netErrorMsg;
	}

	public GameServer.eResult GetResult()
	{
		return this.m_result;
	}
}

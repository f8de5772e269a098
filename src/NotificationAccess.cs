using UnityEngine;

/// <summary>
/// プッシュ通知アクセスクラス: the game's wrapper over GCMManager. It asks for the device's push
/// registration id and reports when the answer (an id or an error) has come. Off Android there is no push
/// service, so a request ends at once with no id.
/// </summary>
public class NotificationAccess
{
	private static NotificationAccess mInstance = null;

	public static NotificationAccess Instance
	{
		get
		{
			if( mInstance == null )
			{
				mInstance = new NotificationAccess();
			}
			return mInstance;
		}
	}

	private NotificationAccess()
	{
	}

	public string registrationID
	{
		get { return GCMManager.registrationID; }
	}

	public string errorMessage
	{
		get { return GCMManager.errorMessage; }
	}

	//登録要求
	public void RequestRegister()
	{
		GCMManager.Register();
	}

	//登録要求の完了(IDかエラーが届いた)
	public bool IsRequestComplete()
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return true;
		}
		return ( !string.IsNullOrEmpty( registrationID ) || errorMessage != null );
	}

	public bool IsError()
	{
		return ( errorMessage != null );
	}

	//サーバー登録済みを通知
	public void setRegisteredOnServer( bool registered )
	{
		GCMManager.setRegisteredOnServer( registered );
	}
}

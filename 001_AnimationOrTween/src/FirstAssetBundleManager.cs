using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Downloads ahead of time, into the cache, the asset bundles that the ABVersionParam table marks
/// for the first download (those the tutorial needs) or for the second (the rest, fetched once
/// the tutorial is over). Setup counts the bundles of that kind not cached at their version yet;
/// Download queues them on CommonAssetBundle; GetAnswer is eDone when all have arrived, eError as
/// soon as one fails.
/// </summary>
public class FirstAssetBundleManager : MonoBehaviour
{
	public enum eDownloadKind
	{
		eFirst = 1,
		eSecond = 2,
	}

	public enum eAnswer
	{
		eNone = 0,
		eDone,
		eError,
	}

	private const string DEPLOY_FOLDER = "AssetBundles_Android/";
	private const string SUFFIX = ".mrabi";

	private List<ABVersionParam.Element> m_LoadList = new List<ABVersionParam.Element>();
	private List<uint> m_TicketList = new List<uint>();
	private bool m_bDownloading = false;

	/// <summary>
	/// Picks the bundles to fetch and returns how many there are. The second download also takes
	/// any first-download bundle still missing.
	/// </summary>
	public int Setup( eDownloadKind kind )
	{
		m_LoadList.Clear();
		m_TicketList.Clear();
		m_bDownloading = false;

		foreach( int id in ABVersionParam.GetKeys() )
		{
			ABVersionParam.Element element = ABVersionParam.Get( (ABVersionParam.eID)id );
			if( element.m_FirstLoadKind < (int)eDownloadKind.eFirst || element.m_FirstLoadKind > (int)kind )
			{
				continue;
			}
			if( Caching.IsVersionCached( getURL( element ), element.m_Version ) )
			{
				continue;
			}
			m_LoadList.Add( element );
		}
		return m_LoadList.Count;
	}

	public void Download()
	{
		foreach( ABVersionParam.Element element in m_LoadList )
		{
			m_TicketList.Add( CommonAssetBundle.Instance.mDownLoad( getURL( element ), element.m_Version ) );
		}
		m_bDownloading = true;
	}

	public eAnswer GetAnswer()
	{
		if( !m_bDownloading )
		{
			return eAnswer.eNone;
		}

		foreach( uint ticket in m_TicketList )
		{
			switch( CommonAssetBundle.Instance.mGetDownLoadState( ticket ) )
			{
			case CommonAssetBundle.eDownLoadState.error:
				releaseAll();
				return eAnswer.eError;
			case CommonAssetBundle.eDownLoadState.end:
				break;
			default:
				return eAnswer.eNone;
			}
		}

		// All are in the cache now; the bundles themselves are not kept.
		releaseAll();
		return eAnswer.eDone;
	}

	private void releaseAll()
	{
		foreach( uint ticket in m_TicketList )
		{
			CommonAssetBundle.Instance.mLoadEnd( ticket );
		}
		m_TicketList.Clear();
		m_bDownloading = false;
	}

	private static string getURL( ABVersionParam.Element element )
	{
		return ABInfo.ASSETSERVER_URL + DEPLOY_FOLDER + element.m_FolderName + element.m_FileName + SUFFIX;
	}
}

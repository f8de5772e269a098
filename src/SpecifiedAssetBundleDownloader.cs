using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Downloads into the cache the asset bundles of the given ABVersionParam ids (the battle's card
/// pictures). Setup counts those not cached at their version yet; Download queues them on
/// CommonAssetBundle; GetAnswer is eDone when all have arrived (all are in the cache then; the
/// bundles themselves are not kept), eError as soon as one fails.
/// </summary>
public class SpecifiedAssetBundleDownloader : MonoBehaviour
{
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

	public int Setup( List<ABVersionParam.eID> idList )
	{
		m_LoadList.Clear();
		m_TicketList.Clear();
		m_bDownloading = false;

		foreach( ABVersionParam.eID id in idList )
		{
			ABVersionParam.Element element = ABVersionParam.Get( id );
			if( element == null || m_LoadList.Contains( element ) )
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

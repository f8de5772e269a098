using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Downloads ahead of time, into the cache, the asset bundles that the ABVersionParam table marks
/// for the first download (those the tutorial needs) or for the second (the rest, fetched once
/// the tutorial is over). Setup counts the bundles of that kind not cached at their version yet;
/// Download and GetAnswer are SpecifiedAssetBundleDownloader's.
/// </summary>
public class FirstAssetBundleManager : SpecifiedAssetBundleDownloader
{
	public enum eDownloadKind
	{
		eFirst = 1,
		eSecond = 2,
	}

	/// <summary>
	/// Picks the bundles to fetch and returns how many there are. The second download also takes
	/// any first-download bundle still missing.
	/// </summary>
	public int Setup( eDownloadKind kind )
	{
		List<ABVersionParam.eID> idList = new List<ABVersionParam.eID>();
		foreach( int id in ABVersionParam.GetKeys() )
		{
			ABVersionParam.Element element = ABVersionParam.Get( (ABVersionParam.eID)id );
			if( element.m_FirstLoadKind >= (int)eDownloadKind.eFirst && element.m_FirstLoadKind <= (int)kind )
			{
				idList.Add( (ABVersionParam.eID)id );
			}
		}
		return Setup( idList );
	}
}

/*
 * Declares two mission record structs whose fields match except for the container that holds the
 * parameters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public struct MissionDataStructure
{
	public MissionParam.eID m_Id;
	public Dictionary<int,int> m_Param;
	public bool m_bTimeLimit;	// 全済クリア着地の挑戦状でのみ使用
	public DateTime m_MissionEndDate;
}
public struct MissionDataStructureForJson
{
	public MissionParam.eID m_Id;
	/// <summary>
	/// A non-generic Hashtable, where MissionDataStructure uses Dictionary&lt;int,int&gt;, so its
	/// keys and values are untyped objects.
	/// </summary>
	public Hashtable m_Param;
	public bool m_bTimeLimit; // 全済クリア着地の挑戦状でのみ使用
	public DateTime m_MissionEndDate;
}

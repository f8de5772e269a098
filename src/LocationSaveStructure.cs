/*
 * A value struct pairing an int area id with the DateTime m_LastTransTime.
 */
using UnityEngine;
using System;

public struct LocationSaveStructure
{
	public int m_LastAreaId;
	public DateTime m_LastTransTime;
}

/*
 * Places four corner objects around a building and toggles their visibility. SetPos moves the
 * whole group, and SetSize picks one preset offset per corner from four matching tables.
 */
using UnityEngine;

public class CastleBuildingArrowController : MonoBehaviour
{
	public GameObject m_RootObjectLT;

	public GameObject m_RootObjectLB;

	public GameObject m_RootObjectRT;

	public GameObject m_RootObjectRB;

	/// <summary>
	/// Each table holds one entry per size from 1 to 4, read at index size minus one.
	/// </summary>
	private readonly Vector3[] POS_NORMAL_LT = new Vector3[]
	{
		new Vector3(-21f, 20f, 0f),
		new Vector3(-36f, 32f, 0f),
		new Vector3(-45f, 44f, 0f),
		new Vector3(-48f, 57f, 0f)
	};

	private readonly Vector3[] POS_NORMAL_LB = new Vector3[]
	{
		new Vector3(-20f, -2f, 0f),
		new Vector3(-32f, 2f, 0f),
		new Vector3(-39f, 6f, 0f),
		new Vector3(-42f, 12f, 0f)
	};

	private readonly Vector3[] POS_NORMAL_RT = new Vector3[]
	{
		new Vector3(19f, 20f, 0f),
		new Vector3(23f, 33f, 0f),
		new Vector3(27f, 43f, 0f),
		new Vector3(41f, 56f, 0f)
	};

	private readonly Vector3[] POS_NORMAL_RB = new Vector3[]
	{
		new Vector3(23f, -2f, 0f),
		new Vector3(31f, 2f, 0f),
		new Vector3(36f, 6f, 0f),
		new Vector3(50f, 10f, 0f)
	};

	public void SetPos(Vector3 localPos)
	{
		// Only x and y from the caller are kept, so the group's local depth is always zero.
		localPos.z = 0f;
		base.transform.localPosition = localPos;
	}

	public void SetSize(int size)
	{
		// For example, size 2 reads index 1 and puts this corner at (-36, 32). Any size outside 1
		// to 4 throws an out-of-range exception.
		m_RootObjectLT.transform.localPosition = POS_NORMAL_LT[size - 1];
		m_RootObjectLB.transform.localPosition = POS_NORMAL_LB[size - 1];
		m_RootObjectRT.transform.localPosition = POS_NORMAL_RT[size - 1];
		m_RootObjectRB.transform.localPosition = POS_NORMAL_RB[size - 1];
	}

	public void Disp()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}

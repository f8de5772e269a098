/*
 * Window that turns its touch blocker on just before opening and off once it has closed, so input
 * behind it is caught only while the window is up.
 */
using UnityEngine;

public class BattleInfoSelectWindow : CommonWindowController {
	
	#region member
	

	/// <summary>
	/// タッチ出来ないようにするブロッカー
	/// </summary>
	public GameObject m_TouchBlocker;


	#endregion

	#region accessor



	#endregion

	#region public method

	/// <summary>
	/// データ更新
	/// </summary>
	public void UpdateData(RDHTypes.BattleRegulation regulation )
	{

	}



	#endregion



	#region private method

	protected override void BeforeOpen(){
		m_TouchBlocker.SetActive(true);
	}
	protected override void BeforeClose()
	{
	}
	protected override void JustClose()
	{
		m_TouchBlocker.SetActive(false);
	}

	#endregion
	

}

/*
 * Window that turns its touch blocker on just before opening and off once it has closed. The close
 * button handler and a tap on the blocker both call Close, so either one dismisses it.
 */
using UnityEngine;

public class BattleExperienceWindow : CommonWindowController {
	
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

	#region delegate method

	private void OnClickClose(){
		Close();
	}
	private void OnClickBlocker(){
		Close();
	}


	#endregion
}

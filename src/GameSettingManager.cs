using UnityEngine;

/// <summary>
/// ゲーム設定画面 (AddGameSetting scene)
/// Each checkbox stands for one SystemDataManager setting; Setup shows the saved values and
/// closing writes them back and saves the system data. GetMoveState gives 100 (back to the main
/// town) once the player closes the screen, -1 until then.
/// </summary>
public class GameSettingManager : MonoBehaviour
{
	public UICheckbox	m_CheckTerop;			// 自城テロップ（表示）
	public UICheckbox	m_CheckAutoConnect;		// 自城オートコネクト
	public UICheckbox	m_CheckContinuous;		// 建築時は連続生産
	public UICheckbox	m_CheckTouchBuilding;	// 建物タッチのロック
	public UICheckbox	m_CheckBattleCPU;		// CPU戦のオート操作
	public UICheckbox	m_CheckBattleTalk;		// 合戦中の台詞

	public CastleBottomTextController m_Terop;

	private int m_MoveState = -1;

	public static GameSettingManager mInstance = null;
	public static GameSettingManager Instance { get { return mInstance; } }

	void Awake()
	{
		mInstance = this;
	}

	public void Setup()
	{
		m_MoveState = -1;

		SystemDataManager sys = SystemDataManager.Instance;
		m_CheckTerop.isChecked			= !sys.hideTerop;
		m_CheckAutoConnect.isChecked	= !sys.manualConnect;
		m_CheckContinuous.isChecked		= !sys.onceBuild;
		m_CheckTouchBuilding.isChecked	= sys.touchBuilding;
		m_CheckBattleCPU.isChecked		= sys.aiONinCPU;
		m_CheckBattleTalk.isChecked		= sys.battleTalkOn;

		if( m_Terop != null ) {
			m_Terop.UpdateText( clsCastleManage.eState.GameSetting );
		}
	}

	public void UpdateMain()
	{
	}

	public void Delete()
	{
		m_MoveState = -1;
	}

	public int GetMoveState() { return m_MoveState; }

	public bool IsReturnTitleEnable()
	{
		// 閉じる途中（フェード中）は戻れない
		return m_MoveState == -1;
	}

	public void DestructForReturnTitle()
	{
		if( this.gameObject != null ) {
			Destroy( this.gameObject );
			mInstance = null;
		}
	}

	private void Apply()
	{
		SystemDataManager sys = SystemDataManager.Instance;
		sys.hideTerop		= !m_CheckTerop.isChecked;
		sys.manualConnect	= !m_CheckAutoConnect.isChecked;
		sys.onceBuild		= !m_CheckContinuous.isChecked;
		sys.touchBuilding	= m_CheckTouchBuilding.isChecked;
		sys.aiONinCPU		= m_CheckBattleCPU.isChecked;
		sys.battleTalkOn	= m_CheckBattleTalk.isChecked;
		LocalSaveDataManager.Instance.SaveSystem();
	}

	private void OnClickCloseButton()
	{
		if( m_MoveState != -1 ) {
			return;
		}
		Apply();

		LoadAnimManager.Instance.FadeIn();
		m_MoveState = 100;
	}
}

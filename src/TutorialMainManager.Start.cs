using UnityEngine;

/// <summary>
/// The pieces of TutorialMainManager that the game master and the common system call: the
/// running tutorial's instance, its start and end, and the app pause. The tutorial's own steps are
/// in the other TutorialMainManager files.
/// </summary>
public partial class TutorialMainManager : MonoBehaviour
{
	// 実行中のチュートリアル（なければnull）
	private static TutorialMainManager mInstance = null;
	// シーンのチュートリアル（終わっても消さずに、次のチュートリアルで使う）
	private static TutorialMainManager mStock = null;
	public static TutorialMainManager Instance
	{
		get { return mInstance; }
	}

	void Awake()
	{
		mInstance = this;
		mStock = this;
	}

	void OnDestroy()
	{
		if( mInstance == this ) {
			mInstance = null;
		}
		if( mStock == this ) {
			mStock = null;
		}
	}

	/// <summary>
	/// Shows the tutorial again before StartProc resumes it (after Delete hid it).
	/// </summary>
	public void Setup()
	{
		this.gameObject.SetActive( true );
		m_bStopTutorial = false;
	}

	// チュートリアル終了：隠して、実行中のものをなくす（シーンの参照を持つオブジェクトは RestartTutorial で使い直す）
	public static void EndTutorial()
	{
		if( mInstance == null ) {
			return;
		}
		mInstance.gameObject.SetActive( false );
		mInstance = null;
	}

	// バックグラウンドに入るときに進行状態をセーブしておく
	public void OnAppricationPauseProc( bool pause )
	{
		if( pause ) {
			SetPlayerDataState();
		}
	}
}

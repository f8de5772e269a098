using UnityEngine;

/// <summary>
/// 汎用デバッグクラス
/// </summary>
public static class CommonDebug {
	/// <summary>
	/// アサーションメソッド
	/// </summary>
	/// <param name="bCondition">条件</param>
	[System.Diagnostics.Conditional("DEBUG")] 
	public static void Assert( bool bCondition ){}

	/// <summary>
	/// アサーションメソッド
	/// </summary>
	/// <param name="bCondition">条件</param>
	/// <param name="strMessage">メッセージ</param>
	[System.Diagnostics.Conditional("DEBUG")] 
	public static void Assert( bool bCondition, string strMessage ){}
}

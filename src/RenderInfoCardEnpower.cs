using UnityEngine;

/// <summary>
/// キャラクターオブジェクトの描画情報・レンダラー
/// 
/// </summary>
public class RenderInfoCardEnpower : RenderInfo {
    /// <summary>
    /// Hides the base Start so Init waits for an explicit Initialize call.
    /// </summary>
    void Start() {
    }

	/// <summary>
	/// 初期化関数
	/// </summary>
	public void Initialize() {
		Init();
    }
}

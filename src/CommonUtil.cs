/*
 * Holds two static NGUI helpers. clsNguiRenderSupport moves objects between the Edit and Game
 * layers defined in clsCommonDefine and points UI anchors at the low camera.
 * clsNguiLocalizeSupport fills a label from a localized format string.
 */
using UnityEngine;

//	Nguiのゲームとリザルト系の表示/非表示関連をまとめている
internal class clsNguiRenderSupport{

	/// <summary>
	/// Maps each of the five Edit layers to its Game counterpart on obj and its active descendants;
	/// objects on any other layer keep their layer.
	/// </summary>
	public static void DispOn( GameObject obj ){

		if( obj == null ){

			Debug.LogError( "Null Pointer" );
			return;
		}
		
		Transform[] transformAry = obj.GetComponentsInChildren<Transform> ();
		foreach (Transform transform in transformAry) {
			switch( transform.gameObject.layer ){
				
			case (int)clsCommonDefine.eLayer.NguiLowestEdit:
				transform.gameObject.layer = (int)clsCommonDefine.eLayer.NguiLowestGame;
				break;
			
			case (int)clsCommonDefine.eLayer.NguiLowEdit:
				transform.gameObject.layer = (int)clsCommonDefine.eLayer.NguiLowGame;
				break;

			case (int)clsCommonDefine.eLayer.NguiMiddleEdit:
				transform.gameObject.layer = (int)clsCommonDefine.eLayer.NguiMiddleGame;
				break;
				
			case (int)clsCommonDefine.eLayer.NguiHeightEdit:
				transform.gameObject.layer = (int)clsCommonDefine.eLayer.NguiHeightGame;
				break;

			case (int)clsCommonDefine.eLayer.NguiFrontEdit:
				transform.gameObject.layer = (int)clsCommonDefine.eLayer.NguiFrontGame;
				break;
			}
		}

		//	カメラセット
		UIAnchor[] components = obj.GetComponentsInChildren<UIAnchor>();
		foreach (UIAnchor component in components) {
			// Every anchor under obj uses the low camera, whatever layer it ends up on.
			component.uiCamera = CameraMaster.Instance.m_CameraLow;
		}

	}

	/// <summary>
	/// Sends obj and each active UIPanel under it back to an Edit layer: NguiLowGame becomes
	/// NguiLowEdit, and any other layer becomes NguiHeightEdit. For example, 19 (NguiFrontGame)
	/// becomes 12. Each panel is refreshed after the change.
	/// </summary>
	public static void DispOff( GameObject obj ){

		if( obj == null ){
			
			Debug.LogError( "Null Pointer" );
			return;
		}

		//	パネルは本来カメラを通して描画しているもので、自分でレイヤーを指定してはいけない模様
		//	だからゲームレイヤー時にパネルがレイヤー指定している場合は（指定ししてないとこれができない！！）
		//	パネル下のテキストはゲームレイヤーで表示されていってしまう事になる。だからレイヤ指定してたらパネル下の物を別レイヤーにして
		//	リザルトモードの時にパネル下の物を下層レイヤーに持っていくように処理している
		//	※ゲームレイヤー時にパネルがレイヤー指定していない場合（空白になってる時）はパネルは無視される

		obj.layer = ( obj.layer == (int)clsCommonDefine.eLayer.NguiLowGame) ? 
					  (int)clsCommonDefine.eLayer.NguiLowEdit: (int)clsCommonDefine.eLayer.NguiHeightEdit;

		UIPanel[] components = obj.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel component in components) {

			component.gameObject.layer = ( component.gameObject.layer == (int)clsCommonDefine.eLayer.NguiLowGame) ? 
										   (int)clsCommonDefine.eLayer.NguiLowEdit: (int)clsCommonDefine.eLayer.NguiHeightEdit;
			component.Refresh();
		}

	}
}

internal class clsNguiLocalizeSupport{

	//	---------------------------------------
		//指定されたキーの文字列をLocalization辞書から取得し、String.Format()で置換を実行
	public static void SetFormat( UILabel label, string key, params object[] args ){

		// With no Localization instance the raw key is shown and args are not applied.
		if( Localization.instance == null ){

			label.text = key;
		}else{

			string str = Localization.instance.Get( key );

			label.text = string.Format( str, args );
		}
	}
}

/*
 * Switches which character expression sprite is visible, using either a normal sprite set or an
 * event sprite set. Each change first hides the other set, then shows only the sprite whose array
 * index equals the expression's enum value, records that expression in m_Emission and refreshes
 * m_Panel. The extra eye sprite is shown only for the normal set with eNormal.
 */
using UnityEngine;

/// <summary>
/// キャラクター画像の表示管理クラス
/// </summary>
public class CharaDispController : MonoBehaviour {
	
	/// <summary>
	/// Indexed by expression enum value: element i is shown when the expression cast to int equals
	/// i, so expression 2 shows only element 2.
	/// </summary>
	public UISprite[]	m_SpriteCharaArray;
	public UISprite 	m_SpriteEyeDiff;
	public	UISprite[]	m_SpriteEventCharaArray;
	public	UIPanel		m_Panel;

	// プライベートメンバ

	private	CharaMessageParam.eEmission	m_Emission;
	
	// public メソッド

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup() {
		foreach( UISprite ii in m_SpriteCharaArray ) {
			ii.cachedGameObject.SetActive(false);
		}
		m_SpriteEyeDiff.cachedGameObject.SetActive(false);
	}

	/// <summary>
	/// 表情の変更を行う
	/// </summary>
	/// <param name="emission">表情</param>
	public void ChangeEmission( CharaMessageParam.eEmission emission ) {
		disableEventEmission();		// イベント用のキャラ表示をすべて消去する
		enableEmission( emission );	// 基本のキャラ表示を有効にする
		// Reads m_Emission, which enableEmission has just set, so this must follow that call;
		// eNormal shows the eye sprite and any other expression hides it.
		this.m_SpriteEyeDiff.gameObject.SetActive( this.m_Emission == CharaMessageParam.eEmission.eNormal );
		this.m_Panel.Refresh();
	}
	
	/// <summary>
	/// イベント用のキャラ表示を有効にする
	/// 通常のキャラ表示はすべて無効になる
	/// </summary>
	/// <param name="emission">表情</param>
	/// <param name="bEvent">イベントフラグ</param>
	public void ChangeEmissionAddEvent( CharaMessageParam.eEmission emission, bool bEvent  ) {
		// イベント用キャラの表情切り替えはレイヤー順が掠れるため、全て消して有効にしたいものだけ有効にする
		if( bEvent ) {
			// Hides every normal sprite, including index 4, which enableEmission never touches.
			disableEmission();
			enableEventEmission( emission );				// イベント用のキャラ表示を有効にする
			this.m_SpriteEyeDiff.gameObject.SetActive(false);

			this.m_Panel.Refresh();
		}
		else {
			ChangeEmission( emission );
		}
	}

	/// <summary>
	/// 表示する
	/// </summary>
	public void Disp() {
		this.gameObject.SetActive( true );
	}

	/// <summary>
	/// 表示を消す
	/// </summary>
	public void Hide() {
		this.gameObject.SetActive( false );
	}
	// private メソッド
		
	/// <summary>
	/// 指定した表情を有効にする
	/// </summary>
	/// <param name="emission">表情の種類</param>
	private void enableEmission( CharaMessageParam.eEmission emission ) {
		this.m_Emission = emission;

		// 指定した表情番号以外のキャラクターの表示を無効にする
		for( int ii = 0; ii < m_SpriteCharaArray.Length; ++ii ) {
			// Index 4 is neither shown nor hidden here, so it keeps whatever state Setup or
			// disableEmission left.
			if( ii == 4 ) {
				// 使っていないのでスキップ
				continue;
			}
			m_SpriteCharaArray[ii].cachedGameObject.SetActive( this.m_Emission == (CharaMessageParam.eEmission)ii );
		}
	}
	
	/// <summary>
	/// 現在表示しているキャラクターの表情を無効にする
	/// </summary>
	private void disableEmission() {
		foreach( UISprite us in m_SpriteCharaArray ) {
			us.cachedGameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 指定した表情を有効にする
	/// </summary>
	/// <param name="emission">表情の種類</param>
	private void enableEventEmission( CharaMessageParam.eEmission emission ) {
		this.m_Emission = emission;

		// 指定した表情番号以外のキャラクターの表示を無効にする
		for( int ii = 0; ii < m_SpriteEventCharaArray.Length; ++ii ) {
			// Same skip as the normal set; index 4 of the event set is only ever changed by
			// disableEventEmission.
			if( ii == 4 ) {
				// 使っていないのでスキップ
				continue;
			}
			m_SpriteEventCharaArray[ii].cachedGameObject.SetActive( this.m_Emission == (CharaMessageParam.eEmission)ii );
		}
	}
	
	/// <summary>
	/// 現在表示しているキャラクターの表情を無効にする
	/// </summary>
	private void disableEventEmission() {
		foreach( UISprite us in m_SpriteEventCharaArray ) {
			us.cachedGameObject.SetActive(false);
		}
	}
}

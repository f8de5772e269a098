using UnityEngine;

/// <summary>
/// 城の背景とエフェクトの管理
/// Sits on the GridManager's background sprite. Setup starts loading the background atlas of the
/// given background; IsLoading stays true until the atlas is ready and set on the sprite. The
/// castle effect (CastleEffectParam) is set with SetEffectID and shown with PlayEffect.
/// </summary>
public class CastleBGManager : MonoBehaviour
{
	public UISprite m_Sprite;									// 背景スプライト

	private BGParam.eID m_BGID;
	private CastleEffectParam.eID m_EffectID = CastleEffectParam.eID.eInvalid;
	private uint m_BGHandle = 0;								// 背景アトラスのチケット
	private uint m_EffectHandle = uint.MaxValue;				// uint.MaxValue はエフェクトなし
	private bool m_bLoading = false;

	/// <summary>
	/// 背景を読み込む
	/// </summary>
	public void Setup( BGParam.eID bgID ) {
		m_BGID = bgID;
		ReleaseBG();

		BGParam.Element bgParam = BGParam.Get( bgID );
		ABVersionParam.Element abParam = ( bgParam != null ) ? ABVersionParam.Get( bgParam.m_AtlasABID_Day ) : null;
		if( abParam == null ) {
			m_bLoading = false;
			return;
		}

		m_BGHandle = DynamicAssetMaker.Instance.CreateAtlas( abParam.m_FolderName + abParam.m_FileName, abParam.m_Version, AtlasDynamicMaker.eLoadType.ABundle, clsCommonDefine.eRenderOrder.BackGround, GridManager.BG_WIDTH, GridManager.BG_HEIGHT, 0, AtlasDynamicMaker.eShader.ZOff );
		m_Sprite.spriteName = abParam.m_FileName;
		m_bLoading = true;
	}

	/// <summary>
	/// 城データの背景とエフェクトにする
	/// </summary>
	public void Setup( CastleDataManager dataManager ) {
		Setup( dataManager.bgID );
		SetEffectID( dataManager.effectID );
	}

	void Update() {
		if( !m_bLoading ) return;

		// 読み込み完了でスプライトに反映
		if( DynamicAssetMaker.Instance.Sync( m_BGHandle ) ) {
			UIAtlas[] atlasArray = DynamicAssetMaker.Instance.GetAtlasArray( m_BGHandle );
			if( atlasArray != null && atlasArray.Length > 0 ) {
				m_Sprite.atlas = atlasArray[0];
			}
			m_bLoading = false;
		}
	}

	public bool IsLoading() {
		return m_bLoading;
	}

	public BGParam.eID GetBGID() {
		return m_BGID;
	}

	/// <summary>
	/// エフェクトを変える（再生中なら止める、PlayEffect で再生）
	/// </summary>
	public void SetEffectID( CastleEffectParam.eID effectID ) {
		StopEffect();
		m_EffectID = effectID;
	}

	public void PlayEffect() {
		if( m_EffectHandle != uint.MaxValue ) return;
		if( m_EffectID == CastleEffectParam.eID.eInvalid ) return;

		CastleEffectParam.Element effectParam = CastleEffectParam.Get( m_EffectID );
		if( effectParam == null ) return;
		ABVersionParam.Element abParam = ABVersionParam.Get( effectParam.m_ABID );
		if( abParam == null ) return;

		m_EffectHandle = EffectManagerEx.Instance.Create( abParam.m_FileName,
														  abParam.m_Version,
														  clsCommonDefine.eLayer.EffectMiddleGame,
														  EffectManagerEx.eType.Particles,
														  Vector3.zero );
	}

	public void StopEffect() {
		if( m_EffectHandle == uint.MaxValue ) return;

		EffectManagerEx.Instance.Delete( m_EffectHandle );
		m_EffectHandle = uint.MaxValue;
	}

	/// <summary>
	/// タイトルに戻る時に背景とエフェクトを消す
	/// </summary>
	public void DestructForReturnTitle() {
		StopEffect();
		ReleaseBG();
	}

	private void ReleaseBG() {
		if( m_BGHandle != 0 ) {
			DynamicAssetMaker.Instance.DestroyAsset( m_BGHandle );
			m_BGHandle = 0;
		}
		m_bLoading = false;
	}
}

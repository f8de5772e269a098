using UnityEngine;

/// <summary>
/// 城画面の建物エフェクト管理クラス
/// Runs the smoke burst shown when buildings are destroyed; handles are the manager's table indices.
/// </summary>
public class CastleBuildingEffectManager : AnimEffectManager
{
	public GameObject m_BuildingDestructEffectPrefab;		//　取り壊し時の煙演出

	/// <summary>
	/// 自身を保持しておく静的メンバ
	/// </summary>
	private static CastleBuildingEffectManager s_Instance = null;

	public static CastleBuildingEffectManager Instance {
		get { return CastleBuildingEffectManager.s_Instance; }
	}

	void Awake()
	{
		CastleBuildingEffectManager.s_Instance = this;
	}

	/// <summary>
	/// 取り壊し演出を作成（StartEffect で開始）
	/// </summary>
	/// <param name="eff">作成した演出</param>
	/// <param name="pos">建物の位置</param>
	/// <param name="scale">背景の拡大率</param>
	/// <param name="size">建物のグリッドサイズ</param>
	public int BuildingDestructEffect( ref BattleUnitDeadEffect eff, Vector3 pos, Vector3 scale, Vector2 size )
	{
		GameObject new_obj = Instantiate( m_BuildingDestructEffectPrefab ) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		// 建物が大きいほど煙も大きくする
		eff = new_obj.GetComponent<BattleUnitDeadEffect>();
		eff.SetParams( pos, scale * Mathf.Max( size.x, size.y ) );

		return Add( eff );
	}
}

/**
	@file	EffectHelper.cs
	@brief	エフェクト制御用補助機能
*/

using UnityEngine;


/**
 * @brief	エフェクト制御用補助機能
 */
public sealed class EffectHelper
{
	/// イージングカーブ取得のためのdelegate
	public delegate float GetRateRoutine(float rate);

	/// 移動タイプ
	public enum MOVE_TYPE
	{
		NORMAL,
		ACCELERATION,
		ACCELERATIONx2,
		DECELERATION,
		DECELERATIONx2,
	}

	/// エフェクト用カメラ
	static Camera m_effectCamera;

	/**
	 * @brief エフェクト用カメラを指定する
	 *
	 * @param [in] camera	指定対象のカメラへの参照
	 */
	public static void SetEffectCamera(Camera camera)
	{
		m_effectCamera = camera;
	}

	/**
	 * @brief エフェクト用カメラの紐づけを解除する
	 */
	public static void ResetEffectCamera()
	{
		m_effectCamera = null;
	}

	/**
	 * @brief 線形補間値取得用関数
	 *
	 * @param [in] rate	対象となる線形補間値
	 *
	 * @return 渡されたrateをそのまま返す関数
	 */
	public static float GetRate_Normal(float rate)
	{
		return rate;
	}

	/**
	 * @brief 1以下からイージングをかける
	 *
	 * @param [in] rate	対象となる線形補間値
	 *
	 * @return 1 - (1 - rate)^2 の結果を返す
	 */
	public static float GetRate_1to0_Acceleration(float rate)
	{
		rate = 1f - rate;
		rate = 1f - rate * rate;
		return rate;
	}

	/// <summary>
	/// Cubic form of the curve above: with rate 0.5 it gives 1 - 0.125 = 0.875.
	/// </summary>
	public static float GetRate_1to0_Acceleration_x2(float rate)
	{
		rate = 1f - rate;
		rate = 1f - rate * rate * rate;
		return rate;
	}

	/// <summary>
	/// A plain square, so 0.5 gives 0.25.
	/// </summary>
	public static float GetRate_1to0_Deceleration(float rate)
	{
		rate = rate * rate;
		return rate;
	}

	public static float GetRate_1to0_Deceleration_x2(float rate)
	{
		rate = rate * rate * rate;
		return rate;
	}

	/**
	 * @brief rateを減算的にスピードを早くして返す(スピード早め)
	 *
	 * @param [in] rate	対象となる線形補間値
	 *
	 * @return スピード早めになっているrateを返す
	 */
	public static float GetRate_0to1_Acceleration(float rate)
	{
		rate = rate * rate;
		return rate;
	}

	/// <summary>
	/// A cube, so 0.5 gives 0.125.
	/// </summary>
	public static float GetRate_0to1_Acceleration_x2(float rate)
	{
		rate = rate * rate * rate;
		return rate;
	}

	/**
	 * @brief rateを加算的にスピードを早くして返す(スピード遅め)
	 *
	 * @param [in] rate	対象となる線形補間値
	 *
	 * @return スピード遅めになっているrateを返す
	 */
	public static float GetRate_0to1_Deceleration(float rate)
	{
		rate = 1f - rate;
		rate = 1f - rate * rate;
		return rate;
	}

	/// <summary>
	/// With rate 0.5 it gives 0.875, rising fast and easing into 1.
	/// </summary>
	public static float GetRate_0to1_Deceleration_x2(float rate)
	{
		rate = 1f - rate;
		rate = 1f - rate * rate * rate;
		return rate;
	}

	/**
	 * @brief 線形補間速度調整関数取得用関数
	 *
	 * @param [in] moveType	線形補間速度調整関数
	 * @param [in] is0to1	1固定の反転系関数であれば true、0から始まる関数であれば false
	 *
	 * @return 対応するGetRate_Xを返す
	 */
	public static GetRateRoutine Get_GetRateRoutine(MOVE_TYPE moveType, bool is0to1)
	{
		// Both branches map to the same curves in opposite pairs; ACCELERATION with is0to1 false
		// uses 1-(1-r)^2, the curve that DECELERATION uses with is0to1 true.
		if (is0to1)
		{
			switch (moveType)
			{
				case MOVE_TYPE.ACCELERATION:	return new GetRateRoutine(GetRate_0to1_Acceleration);
				case MOVE_TYPE.ACCELERATIONx2:	return new GetRateRoutine(GetRate_0to1_Acceleration_x2);
				case MOVE_TYPE.DECELERATION:	return new GetRateRoutine(GetRate_0to1_Deceleration);
				case MOVE_TYPE.DECELERATIONx2:	return new GetRateRoutine(GetRate_0to1_Deceleration_x2);
				// NORMAL and any unlisted value fall through to the linear curve.
				default	:	break;
			}
		}
		else
		{
			switch (moveType)
			{
				case MOVE_TYPE.ACCELERATION:	return new GetRateRoutine(GetRate_1to0_Acceleration);
				case MOVE_TYPE.ACCELERATIONx2:	return new GetRateRoutine(GetRate_1to0_Acceleration_x2);
				case MOVE_TYPE.DECELERATION:	return new GetRateRoutine(GetRate_1to0_Deceleration);
				case MOVE_TYPE.DECELERATIONx2:	return new GetRateRoutine(GetRate_1to0_Deceleration_x2);
			}
		}

		// 何もない場合はシンプルな線形補間
		return new GetRateRoutine(GetRate_Normal);
	}

	/**
	 * @brief 指定したライフタイム分のDeltaTimeを取得する
	 *
	 * @param [in] lifeSpanSec	対象となるライフタイム(単位は秒)
	 *
	 * @return ライフタイム分のDeltaTimeを返す
	 */
	public static float GetRateDelta(float lifeSpanSec)
	{
		// Gives the fraction of the lifespan that passes this frame; with 60 fps and a 0.5 second
		// lifespan it is about 0.0167 × 2 = 0.033. A lifespan of 0 yields infinity.
		return Time.deltaTime * (1f / lifeSpanSec);
	}

	/**
	 * @brief 特定の範囲内の場合は1を、範囲外の場合はスケール値を返す取得用関数
	 *
	 * @param [in] baseRate		算出元になる座質
	 * @param [in] maxBeginRate	最大を取る値の開始値
	 * @param [in] maxEndRate	最大を取る値の終了値
	 *
	 * @return スケール値or最大値1を返す
	 */
	public static float GetArchRate(float baseRate, float maxBeginRate, float maxEndRate)
	{
		// baseRateが範囲内ならば1を返す
		if ((baseRate >= maxBeginRate) && (baseRate <= maxEndRate)) { return 1f; }
		// 以下なら比を返す
		if ((baseRate < maxBeginRate) && (maxBeginRate > 0f)) { return baseRate / maxBeginRate; }
		// 超えていたら比を返す
		if ((baseRate > maxEndRate) && (maxEndRate < 1f)) { return (1f - baseRate) / (1f - maxEndRate); }

		// その他は0を返す
		return 0f;
	}

	/**
	 * @brief 参照しているエフェクト用カメラの取得
	 *
	 * @return カメラ管理の中間カメラを返す。カメラ管理が存在しない場合はnullを返す
	 */
	public static Camera GetNowCamera()
	{
		// 1枚構成の不備を補填
		if (CameraMaster.Instance == null) return null;

		return CameraMaster.Instance.m_CameraMid;
	}
}

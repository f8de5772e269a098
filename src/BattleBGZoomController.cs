/*
 * Animates a zoom factor toward a target over a fixed time and pushes each step to the battle grid
 * manager, centred on the screen point of a unit or of a grid position. A SetUpValue overload
 * works out a constant velocity from this object's current x scale to the target and switches to
 * WaitChangeValue. Update then moves the value each frame, clamps any overshoot, and when the
 * timer runs out snaps to the target, writes it to this object's scale and returns to Idle. The
 * scale given to Scaling is the zoom value times the x scale of the grid's background root.
 */
using UnityEngine;

public class BattleBGZoomController : MonoBehaviour {
		public enum eState {
				Idle,
				WaitChangeValue,
		};
		protected eState m_State;

		public static float DEFAULT_ZOOM_VALUE = 1.15f;

		protected float m_currentValue;
		/// <summary>
		/// Scale at the moment the latest zoom was set up; Update compares it with the target to
		/// know which side of the target counts as overshoot.
		/// </summary>
		private float m_pastValue;
		protected float m_WaitCnt;
		protected float m_Velocity;
		protected float m_targetValue;
		private Vector2 m_centerPos;

		private BattleUnit m_unit;
		private BattleGridManager m_gridManager;

		// セットアップ
		public void SetUp() {
		}

		void Update() {
				switch (m_State) {
				case eState.WaitChangeValue:
						{
								m_WaitCnt -= Time.deltaTime;
								m_currentValue += m_Velocity * Time.deltaTime;

								// オーバーシュート防止
								if (m_pastValue > m_targetValue && m_currentValue <= m_targetValue) {
										// Zooming out from 1.3 to 1.15, a frame step landing at
										// 1.12 is pulled back to 1.15, so the value stops at the
										// target while the timer keeps running.
										m_currentValue = m_targetValue;
								}

								// オーバーシュート防止
								if (m_pastValue < m_targetValue && m_currentValue >= m_targetValue) {
										m_currentValue = m_targetValue;
								}

								// 更新
								if (m_unit != null) {
										// While a unit is followed, the centre is recomputed every
										// frame from the unit's current grid position, so the zoom
										// tracks a moving unit.
										m_centerPos = BattleMainManager.Instance.GetGridManager().GridPosToScreenPos(m_unit.GetGridPos());
								}

								// m_gridManager is only assigned in SetUpValue, which also sets
								// the WaitChangeValue state, so this branch always runs after a
								// setup.
								m_gridManager.Scaling(m_currentValue * m_gridManager.m_bgScaleRoot.localScale.x, m_centerPos);

								// 終了チェック
								if (m_WaitCnt <= 0.0f) {
										// 値を丸め込む
										m_currentValue = m_targetValue;
										// This object's own scale changes only here, when a zoom
										// finishes. A new zoom set up mid-animation therefore
										// starts from the last finished target, not from the value
										// reached so far.
										transform.localScale = new Vector3(m_currentValue, m_currentValue, m_currentValue);

										// 設定
										m_gridManager.Scaling(m_currentValue * m_gridManager.m_bgScaleRoot.localScale.x, m_centerPos);

										// ステート更新
										m_State = eState.Idle;
								}
						}
						break;
				}
		}

		public eState GetState() {
				return m_State;
		}

		/// <summary>
		/// Overwritten by the next SetUpValue call, and on every frame while a unit is being
		/// followed.
		/// </summary>
		public void SetCenterPos(Vector2 pos) {
				m_centerPos = pos;
		}

		// 値を設定する
		public void SetUpValue(float value, float timeSpan, BattleUnit unit) {
				m_unit = unit;
				m_currentValue = transform.localScale.x;
				m_pastValue = m_currentValue;
				// unit must be non-null, since its grid position is read here.
				m_centerPos = BattleMainManager.Instance.GetGridManager().GridPosToScreenPos(unit.GetGridPos());

				if (m_gridManager == null) {
						m_gridManager = BattleMainManager.Instance.GetGridManager();
				}

				// Equal to the current scale means no zoom; a running zoom is ended at the current
				// scale. The centre and past value are still updated.
				if (value == transform.localScale.x) {
						if (m_State == eState.WaitChangeValue) {
								m_State = eState.Idle;
								m_gridManager.Scaling(m_currentValue * m_gridManager.m_bgScaleRoot.localScale.x, m_centerPos);
						}
						return;
				}

				m_WaitCnt = timeSpan;
				m_State = eState.WaitChangeValue;
				m_targetValue = value;

				// Example: current 1.0, target 1.15 and timeSpan 0.5 give a velocity of +0.3 per
				// second; going from 1.15 back to 1.0 gives -0.3.
				if (m_currentValue >= m_targetValue) {
						m_Velocity = (m_currentValue - m_targetValue) / m_WaitCnt;
						m_Velocity *= -1.0f;
				}
				else {
						m_Velocity = (m_targetValue - m_currentValue) / m_WaitCnt;
				}

				return;
		}

		// 値を設定する
		public void SetUpValue(float value, float timeSpan, Vector2 GridPos) {
				// Clearing the unit makes Update keep this fixed centre instead of following a
				// unit.
				m_unit = null;
				m_currentValue = transform.localScale.x;
				m_pastValue = m_currentValue;
				m_centerPos = BattleMainManager.Instance.GetGridManager().GridPosToScreenPos(GridPos);

				if (m_gridManager == null) {
						m_gridManager = BattleMainManager.Instance.GetGridManager();
				}

				if (value == transform.localScale.x) {
						if (m_State == eState.WaitChangeValue) {
								m_State = eState.Idle;
								m_gridManager.Scaling(m_currentValue * m_gridManager.m_bgScaleRoot.localScale.x, m_centerPos);
						}
						return;
				}

				m_WaitCnt = timeSpan;
				m_State = eState.WaitChangeValue;
				m_targetValue = value;

				if (m_currentValue >= m_targetValue) {
						m_Velocity = (m_currentValue - m_targetValue) / m_WaitCnt;
						m_Velocity *= -1.0f;
				}
				else {
						m_Velocity = (m_targetValue - m_currentValue) / m_WaitCnt;
				}

				return;
		}

		// １つ前の値を取得する
		public float GetPastValue() {
				return m_pastValue;
		}

		// 値を取得する
		public float GetCurrentValue() {
				// Returns the transform's scale, which changes only when a zoom finishes, not the
				// in-progress m_currentValue.
				return transform.localScale.x;
		}
}

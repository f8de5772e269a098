/*
 * Tracks up to three touches from Unity's Input each time Update runs, keeping per-slot positions,
 * movement and phase, a left/right hand view and per-finger double-tap counters. Create builds the
 * singleton, and Init clears its slots. Update must then run once per frame before queries such as
 * GetInfo, GetFlick or DetectTriggerOfSingleTouch, because they read only what the latest Update
 * stored. Touches are matched to slots by fingerId, and the hand arrays point into those slots by
 * index. Pixel thresholds come from the screen size when the instance is built.
 */
using UnityEngine;


/// <summary>
/// タッチ情報管理スクリプト
/// </summary>
public sealed class InputTouch
{
	/// <summary>
	/// Marks an unbound hand and a free double-touch entry.
	/// </summary>
	const int INVALIDATE_IDX = -1;

	//定数
	public const int TOUCH_MAX = 3;		//タッチ同時入力最大数
	/// <summary>
	/// The ratios are multiplied by the shorter screen side; on a 640-pixel side, 0.03 gives
	/// about 19 px.
	/// </summary>
	private const float THRESHOLD_SAMETOUCH_RATIO = 0.03f;			//閾値１	
	/// <summary>
	/// On a 640-pixel short side this is 6.4 px, the radius within which a tap must end for the
	/// double-touch counter to count it.
	/// </summary>
	private const float THRESHOLD_SAMEDBLTOUCH_RATIO = 0.01f;		//閾値２

	/// <summary>
	/// On a 640-pixel short side this is 32 px, measured as movement between two successive
	/// Updates.
	/// </summary>
	private const float THRESHOLD_FLICK_RATIO = 0.05f;						//フリック閾値

	/// <summary>
	/// This is compared against accumulated Time.deltaTime, so the double-touch window lasts this
	/// many seconds.
	/// </summary>
	public const float THRESHOLD_DBLTOUCH_FRAME = 10;						//1フレーム1/60秒
	
	/// <summary>
	/// Uses the full screen width rather than the short side, so a 1136-pixel width gives 284 px.
	/// </summary>
	private const float THRESHOLD_SWITCH_HAND_COEFF = 0.25f;			//左右どちらかの手を切り替える距離係数

	//閾値
	public float THRESHOLD_SAMETOUCH_PIX;		//指内と判定するスタート位置とのピクセル距離値
	public float THRESHOLD_SAMEDBLTOUCH_PIX;		//指内と判定するスタート位置とのピクセル距離値
	private float THRESHOLD_SWITCH_HAND;		//左右どちらかの手を切り替える距離ピクセル値

	public float THRESHOLD_FLICK;		//フリック判定距離ピクセル値

	/// <summary>
	/// Recomputed at the end of each Update.
	/// </summary>
	int m_AvailableTouchCnt;		//有効タッチ数

	//タッチ入力情報
	TOUCH_INFO[] m_TouchInfo = new TOUCH_INFO[ TOUCH_MAX ];
	//ダブルタッチ入力情報
	DOUBLE_TOUCH_INFO[] m_DblTouchInfo = new DOUBLE_TOUCH_INFO[ TOUCH_MAX ];
	//両手タッチ入力情報
	TOUCH_INFO[] m_HandTouchInfo = new TOUCH_INFO[ (int)eHandID.eMax ];
	/// <summary>
	/// Holds an index into m_TouchInfo for each hand, or INVALIDATE_IDX when no touch drives that
	/// hand.
	/// </summary>
	int[] m_HandIdToIdx = new int[ (int)eHandID.eMax ];

	public enum eHandID
	{
		eRight = 0,
		eLeft,
		eMax,
	}

	public struct TOUCH_INFO
	{
		public Vector2 m_StartPos;
		public Vector2 m_CurrentPos;
		public Vector2 m_OldPos;
		/// <summary>
		/// x and y hold the unit direction from m_StartPos and z holds the distance, and all three
		/// stay zero while the touch is within THRESHOLD_SAMETOUCH_PIX.
		/// </summary>
		public Vector3 m_DiffFromStart;
		public Vector2 m_RawPos;
		public TouchPhase m_TouchPhase;

		public int m_FingerID;

		public bool m_bAvailable;		//有効かどうか
		/// <summary>
		/// Set when a touch ends inside the same-touch radius of its start.
		/// </summary>
		public bool m_bTrigger;		//トリガーかどうか
	};

	struct DOUBLE_TOUCH_INFO
	{
		public Vector2 m_StartPos;
		public int m_FingerID;
		public float m_Time;
		/// <summary>
		/// Counts ended touches close to m_StartPos, and two or more make IsTrigger true.
		/// </summary>
		public int m_TouchCnt;

		public void Clear()
		{
			// Only the finger id marks the entry as free, and the other fields keep stale values
			// until Start overwrites them.
			m_FingerID = -1;
		}

		public void Start( int fingerID, Vector2 startPos )
		{
			m_StartPos = startPos;
			m_FingerID = fingerID;
			m_Time = 0;
			m_TouchCnt = 0;
		}

		public bool IsAvailable()
		{
			return ( m_FingerID != INVALIDATE_IDX ) ;
		}

		public bool IsTrigger()
		{
			return ( m_TouchCnt >= 2 ) ;
		}
	};

	/// <summary>
	/// インスタンス保持用変数
	/// </summary>
	static InputTouch m_Instance = null;
	/// <summary>
	/// タッチ入力スクリプトのインスタンスを返却する
	/// </summary>
	/// <value>The instance.</value>
	public static InputTouch Instance {
		get {
			return InputTouch.m_Instance;
		}
	}

	public static void Create()
	{
		if( InputTouch.m_Instance == null ) {
			// A later call keeps the existing instance and its thresholds and only resets the
			// slots through Init.
			InputTouch.m_Instance = new InputTouch(); 
		}

		InputTouch.m_Instance.Init(); 
	}

	/// <summary>
	/// On a 1136x640 screen the same-touch, double-touch and flick thresholds are 19.2, 6.4 and 32
	/// px. They are computed only here, so later resolution changes are not picked up.
	/// </summary>
	private InputTouch()
	{
		//いくつかの閾値関連の算出
		THRESHOLD_SAMETOUCH_PIX = ( Screen.width > Screen.height ?	Screen.height : Screen.width ) * THRESHOLD_SAMETOUCH_RATIO;
		THRESHOLD_SAMEDBLTOUCH_PIX = ( Screen.width > Screen.height ?	Screen.height : Screen.width ) * THRESHOLD_SAMEDBLTOUCH_RATIO;
		THRESHOLD_FLICK = ( Screen.width > Screen.height ?	Screen.height : Screen.width ) * THRESHOLD_FLICK_RATIO;
		THRESHOLD_SWITCH_HAND = ( Screen.width * THRESHOLD_SWITCH_HAND_COEFF );
	}

	public void Init()
	{
		for ( int idx = 0; idx < InputTouch.TOUCH_MAX; idx++ )
		{
			// Both hands are set to INVALIDATE_IDX below, so neither points at a slot before the
			// first Update.
			m_TouchInfo[ idx ].m_bAvailable = false;
			m_DblTouchInfo[ idx ].Clear();
		}
		m_HandIdToIdx[ (int)eHandID.eRight ] = INVALIDATE_IDX;
		m_HandIdToIdx[ (int)eHandID.eLeft ] = INVALIDATE_IDX;
	}
	
	/// <summary>
	/// タッチ情報取得
	/// </summary>
	public void Update()
	{
		//タッチ数
		int touchCnt = ( InputTouch.TOUCH_MAX < Input.touchCount ) ? InputTouch.TOUCH_MAX : Input.touchCount;
		// Touches past the first TOUCH_MAX reported by Input are ignored this frame.
		int touchIdx = 0;
		// Gets bit n for each slot n updated this frame, and slots without their bit are released
		// after the loop.
		int touchState = 0;

		//ダブルタッチの時間などを更新
		for ( int idx = 0; idx < InputTouch.TOUCH_MAX; idx++ )
		{
			// Entries age before new input is read, so an entry that triggered in the previous
			// Update is cleared here, and IsTriggerOfDoubleTouch reports each trigger for one
			// frame only.
			if ( m_DblTouchInfo[ idx ].IsAvailable() )
			{
				//1フレームの時間を加算していく
				m_DblTouchInfo[ idx ].m_Time += Time.deltaTime;
				
				//ダブルタッチの有効フレーム数を超えたらOFF処理
				if ( m_DblTouchInfo[ idx ].m_Time >= THRESHOLD_DBLTOUCH_FRAME || m_DblTouchInfo[ idx ].IsTrigger() )
				{
					m_DblTouchInfo[ idx ].Clear();		//ダブルタッチ判定終了
				}
			}
		}

		//タッチ入力監視
		for (  ; touchIdx < touchCnt; touchIdx++ )
		{
			Touch input = Input.GetTouch( touchIdx );
			// A canceled touch sets no bit, so its slot is released later in this same Update.
			if ( input.phase == TouchPhase.Canceled )
			{
				continue;
			}

			Vector2 touchPos = input.position;
			// Both lookups go by finger id only, whatever the availability flag says.
			int tiIdx = SearchTouchInfo( input.fingerId );		//ユーザー入力情報DBを検索
			int tiDblIdx = SearchDoubleTouchInfo( input.fingerId );

			//次フレームのために取っておく
			TouchPhase tphase = input.phase;

			//情報の更新
			switch( input.phase )
			{
			case TouchPhase.Began:		//タッチ開始
				//入力情報登録する
				tiIdx = GetEmptyTouchInfo();
				if ( tiIdx >= 0 )		//空き番号があれば
				{		//ユーザー入力情報を登録する
					m_TouchInfo[ tiIdx ].m_FingerID = input.fingerId;
					m_TouchInfo[ tiIdx ].m_StartPos = touchPos;
					m_TouchInfo[ tiIdx ].m_CurrentPos = touchPos;
					m_TouchInfo[ tiIdx ].m_OldPos = touchPos;
					m_TouchInfo[ tiIdx ].m_DiffFromStart = Vector3.zero;
					// A left-half touch takes the left hand if it is free. Any other new touch,
					// from either half, takes the right hand if that is free, so a second
					// left-half touch while the left hand is held becomes the right hand.
					if ( m_HandIdToIdx[ (int)eHandID.eLeft ] == INVALIDATE_IDX
							&& IsThisTouchOnHand( touchPos, eHandID.eLeft ) )		//左手
					{
						m_HandIdToIdx[ (int)eHandID.eLeft ] = tiIdx;
						MakeHandTouchInfo( eHandID.eLeft, m_TouchInfo[ tiIdx ], touchPos );
					}
					else if ( m_HandIdToIdx[ (int)eHandID.eRight ] == INVALIDATE_IDX 
						)		//右手
					{
						m_HandIdToIdx[ (int)eHandID.eRight ] = tiIdx;
						MakeHandTouchInfo( eHandID.eRight, m_TouchInfo[ tiIdx ], touchPos );
					}
				}
				//ダブルタッチの情報登録する
				tiDblIdx = GetEmptyDoubleTouchInfo();
				if ( tiDblIdx >= 0 )		//空き番号があれば
				{		//ダブルタッチ情報を登録する
					m_DblTouchInfo[ tiDblIdx ].Start( input.fingerId, touchPos );
				}
				break;

			case TouchPhase.Moved:			//移動中
			case TouchPhase.Stationary:		//変化なし
				if ( tiIdx >= 0 )
				{
					UpdateTouchInfo( ref m_TouchInfo[ tiIdx ], touchPos, false );
					if ( !IsThisTouchOnHand( touchPos, eHandID.eLeft ) 
								&& m_HandIdToIdx[ (int)eHandID.eLeft ] == tiIdx )
					{
						// The left hand lets go only after the finger moves THRESHOLD_SWITCH_HAND
						// past where the hand's touch began; it moves to the right hand only if that
						// hand is free.
						if ( Mathf.Abs( touchPos.x - m_HandTouchInfo[ (int)eHandID.eLeft ].m_StartPos.x ) >= THRESHOLD_SWITCH_HAND )
						{		//少しでもはみ出したらタッチ情報を解放して、どちらかの手に割り当てる
							if ( IsThisTouchOnHand( touchPos, eHandID.eRight ) 
									&& m_HandIdToIdx[ (int)eHandID.eRight ] == INVALIDATE_IDX )
							{
								m_HandIdToIdx[ (int)eHandID.eRight ] = tiIdx;
								MakeHandTouchInfo( eHandID.eRight, m_TouchInfo[ tiIdx ], touchPos );
							}
							m_HandIdToIdx[ (int)eHandID.eLeft ] = INVALIDATE_IDX;
						}
					}
					else if ( !IsThisTouchOnHand( touchPos, eHandID.eRight ) 
								&& m_HandIdToIdx[ (int)eHandID.eRight ] == tiIdx
								&& Mathf.Abs( touchPos.x - m_HandTouchInfo[ (int)eHandID.eRight ].m_StartPos.x ) >= THRESHOLD_SWITCH_HAND )
					{
						// This mirrors the left-hand case: the right hand lets go after moving
						// THRESHOLD_SWITCH_HAND from its start and across to the left half, and it
						// hands over only if the left hand is free.
						if ( IsThisTouchOnHand( touchPos, eHandID.eLeft )
								&& m_HandIdToIdx[ (int)eHandID.eLeft ] == INVALIDATE_IDX )
						{		//少しでもはみ出したらタッチ情報を解放して、どちらかの手に割り当てる
							m_HandIdToIdx[ (int)eHandID.eLeft ] = tiIdx;
							MakeHandTouchInfo( eHandID.eLeft, m_TouchInfo[ tiIdx ], touchPos );
						}
						m_HandIdToIdx[ (int)eHandID.eRight ] = INVALIDATE_IDX;
					}

					// Only the hand bound to this slot after any handover gets the update. A newly
					// bound hand was just reset to this position, so it shows no movement yet.
					if ( m_HandIdToIdx[ (int)eHandID.eLeft ] == tiIdx )		//左手
					{
						UpdateTouchInfo( ref m_HandTouchInfo[ (int)eHandID.eLeft ], touchPos, false );
					}
					else if ( m_HandIdToIdx[ (int)eHandID.eRight ] == tiIdx )		//右手
					{
						UpdateTouchInfo( ref m_HandTouchInfo[ (int)eHandID.eRight ], touchPos, false );
					}
				}
				break;

			case TouchPhase.Ended:			//タッチ終了
				//入力情報登録があるか			
				if ( tiIdx >= 0 )
				{
					// With bPhaseEnd set, an end point within THRESHOLD_SAMETOUCH_PIX of the start
					// marks the slot as a tap.
					UpdateTouchInfo( ref m_TouchInfo[ tiIdx ], touchPos, true );
					if ( m_HandIdToIdx[ (int)eHandID.eLeft ] == tiIdx )		//左手
					{
						UpdateTouchInfo( ref m_HandTouchInfo[ (int)eHandID.eLeft ], touchPos, true );
					}
					else if ( m_HandIdToIdx[ (int)eHandID.eRight ] == tiIdx )		//右手
					{
						UpdateTouchInfo( ref m_HandTouchInfo[ (int)eHandID.eRight ], touchPos, true );
					}
				}
				if ( tiDblIdx >= 0 )
				{
					// Adds to the first entry with this finger id. When a later tap reports the
					// same id and ends within about 6 px of that entry's start, the count reaches
					// two and becomes a double touch.
					UpdateTouchCnt( tiDblIdx, touchPos );
				}
				break;
			}

			if ( tiIdx >= 0 )
			{
				// The slot stays available through the Update of its Ended phase, so callers can
				// read Ended. It is released in the next Update, when the finger id no longer
				// appears.
				m_TouchInfo[ tiIdx ].m_bAvailable = true;
				m_TouchInfo[ tiIdx ].m_RawPos = touchPos;
				m_TouchInfo[ tiIdx ].m_TouchPhase = tphase;
				touchState = touchState | 1 << ( tiIdx & 31 );
			}
		}
		
		// Counts each slot that was available when this pass began, including any released within
		// it.
		m_AvailableTouchCnt = 0 ;
		for ( int idx = 0; idx < InputTouch.TOUCH_MAX; idx++ )
		{
			if ( m_TouchInfo[ idx ].m_bAvailable )
			{
				if ( ( touchState & ( 1 << ( idx & 31 ) ) ) == 0 )
				{
					m_TouchInfo[ idx ].m_bAvailable = false;
				}
				m_AvailableTouchCnt++;
			}
		}
		// Any hand bound to a released slot is unbound, and its copy is marked unavailable.
		if ( m_HandIdToIdx[ (int)eHandID.eLeft ] != INVALIDATE_IDX
				&& !m_TouchInfo[ m_HandIdToIdx[ (int)eHandID.eLeft ] ].m_bAvailable )
		{
			m_HandIdToIdx[ (int)eHandID.eLeft ] = INVALIDATE_IDX;
			m_HandTouchInfo[ (int)eHandID.eLeft ].m_bAvailable = false;
		}
		if ( m_HandIdToIdx[ (int)eHandID.eRight ] != INVALIDATE_IDX
				&& !m_TouchInfo[ m_HandIdToIdx[ (int)eHandID.eRight ] ].m_bAvailable )
		{
			m_HandIdToIdx[ (int)eHandID.eRight ] = INVALIDATE_IDX;
			m_HandTouchInfo[ (int)eHandID.eRight ].m_bAvailable = false;
		}
	}

	//fingerIDからユーザー入力情報を検索する
	int SearchTouchInfo( int fingerID )
	{
		int foundIdx = 0;
		foreach ( TOUCH_INFO ti in m_TouchInfo )
		{
			if ( ti.m_FingerID == fingerID )
			{
				return foundIdx;
			}
			foundIdx++;
		}

		return INVALIDATE_IDX;
	}

	//空きユーザー入力情報登録番号を取得する
	int GetEmptyTouchInfo()
	{
		// Returns the first free index, so low indices are reused first.
		int emptyIdx = 0;
		foreach ( TOUCH_INFO ti in m_TouchInfo )
		{
			if ( !ti.m_bAvailable )
			{
				return emptyIdx;
			}
			emptyIdx++;
		}

		return INVALIDATE_IDX;
	}

	//fingerIDからダブルユーザー入力情報を検索する
	int SearchDoubleTouchInfo( int fingerID )
	{
		int foundIdx = 0;
		foreach ( DOUBLE_TOUCH_INFO ti in m_DblTouchInfo )
		{
			if ( ti.m_FingerID == fingerID )
			{
				return foundIdx;
			}
			foundIdx++;
		}

		return INVALIDATE_IDX;
	}

	//空きユーザー入力情報登録番号を取得する
	int GetEmptyDoubleTouchInfo()
	{
		int emptyIdx = 0;
		foreach ( DOUBLE_TOUCH_INFO ti in m_DblTouchInfo )
		{
			if ( !ti.IsAvailable() )
			{
				return emptyIdx;
			}
			emptyIdx++;
		}

		return INVALIDATE_IDX;
	}
	
	void UpdateTouchCnt( int idx, Vector2 pos )
	{
		// The end point is compared with the entry's first start position. With a 6.4 px radius,
		// an end 5 px away counts and one 8 px away does not.
		float dist = MathFunc.Distance( ref pos, ref m_DblTouchInfo[ idx ].m_StartPos );
		if ( dist <= THRESHOLD_SAMEDBLTOUCH_PIX )
		{		//開始位置から近場でタッチ終了位置があれば１回終了として扱う
			m_DblTouchInfo[ idx ].m_TouchCnt++;
		}
	}

	//左右判断
	bool IsThisTouchOnHand( Vector2 position, eHandID hand )
	{
		// Integer division sets the split, so on a 1136-wide screen x = 568 counts as left and
		// 568.5 as right.
		return	( ( hand == eHandID.eLeft ) ? ( position.x <= Screen.width / 2 ) : ( position.x > Screen.width / 2 ) );
	}

	/// <summary>
	/// m_bAvailable is copied from the slot as it stands. During a Began it is still false, because
	/// Update sets the slot flag after the switch.
	/// </summary>
	void MakeHandTouchInfo( eHandID hand, TOUCH_INFO ti,  Vector2 curPos )
	{
		m_HandTouchInfo[ (int)hand ].m_bAvailable = ti.m_bAvailable;
		m_HandTouchInfo[ (int)hand ].m_StartPos = curPos;
		m_HandTouchInfo[ (int)hand ].m_CurrentPos = curPos;
		m_HandTouchInfo[ (int)hand ].m_OldPos = curPos;
		m_HandTouchInfo[ (int)hand ].m_DiffFromStart = Vector2.zero;
		m_HandTouchInfo[ (int)hand ].m_RawPos = ti.m_RawPos;
		m_HandTouchInfo[ (int)hand ].m_TouchPhase = TouchPhase.Began;
		m_HandTouchInfo[ (int)hand ].m_bTrigger = false;
	}

	void UpdateTouchInfo( ref TOUCH_INFO ti, Vector2 curPos, bool bPhaseEnd )
	{
		Vector2 diff = curPos - ti.m_StartPos;
		float dist = MathFunc.Magnitude( ref diff );
		if ( dist >= THRESHOLD_SAMETOUCH_PIX )		//開始位置から定められたピクセル値より動いているかどうか
		{
			ti.m_DiffFromStart.z = dist;
			ti.m_DiffFromStart.x = diff.x / dist;
			ti.m_DiffFromStart.y = diff.y / dist;
		}
		else		//指内判定
		{
			ti.m_DiffFromStart = Vector3.zero;
			if ( bPhaseEnd )		//終了ならトリガー
			{
				ti.m_bTrigger = true;
			}
		}
		ti.m_OldPos = ti.m_CurrentPos;		//前回のTOUCH情報を保存しておく
		// Start plus direction times distance equals curPos once the touch leaves the radius, but
		// stays pinned to m_StartPos inside it. For example, start (100,100) and curPos (110,100)
		// with a 19.2 px radius keep current at (100,100).
		ti.m_CurrentPos = ti.m_DiffFromStart;		//座標算出
		ti.m_CurrentPos *= ti.m_DiffFromStart.z;
		ti.m_CurrentPos += ti.m_StartPos;

		ti.m_RawPos = curPos;
	}

	public bool IsAvailable( int idx )
	{
		Helper.Break( ( idx < InputTouch.TOUCH_MAX ), "Error : access violation" );
		return m_TouchInfo[ idx ].m_bAvailable;
	}

	//左右で選ぶなら
	public bool IsAvailable( eHandID tid )
	{
		// A hand's availability comes from its slot binding, not from its copied m_bAvailable.
		return	( m_HandIdToIdx[ (int)tid ] != INVALIDATE_IDX ) ;
	}

	public TOUCH_INFO GetInfo( eHandID tid )
	{
		return m_HandTouchInfo[ (int)tid ];
	}
	
	public TOUCH_INFO GetInfo( int idx )
	{
		Helper.Break( ( idx < InputTouch.TOUCH_MAX ), "Error : access violation" );
		return m_TouchInfo[ idx ];
	}

	//入力数を返す
	public int GetAvailableTouchCnt()
	{
		return m_AvailableTouchCnt;
	}


	//シングルタッチのトリガー取得
	public bool DetectTriggerOfSingleTouch( out Vector2 pos, int idx )
	{
		if ( IsAvailable( idx ) ) {
				TOUCH_INFO ti = GetInfo( idx );

				// A tap counts only in the Update whose phase is Ended, within the radius and on
				// screen. With start (50,50), end (60,55) and a 19.2 px radius, the distance is
				// about 11.2 px, so it succeeds.
				if ( ti.m_TouchPhase == TouchPhase.Ended ) {

					Vector2 diff = ti.m_RawPos - ti.m_StartPos;
					float dist = MathFunc.Magnitude( ref diff );
					if ( dist < THRESHOLD_SAMETOUCH_PIX ) {

						pos = ti.m_RawPos;

						//画面内かどうか
						if ( pos.x >= 0 && pos.x <= Screen.width && pos.y >= 0 && pos.y <= Screen.height ) {
							return true;
						}
					}
				}
		}

		pos = Vector2.zero;
		return false;
	}

	//ダブルタッチのトリガー取得
	public bool IsTriggerOfDoubleTouch( int idx )
	{
		Helper.Break( ( idx < InputTouch.TOUCH_MAX ), "Error : access violation" );
		// idx indexes double-touch entries, not touch slots.
		return m_DblTouchInfo[ idx ].IsAvailable() && m_DblTouchInfo[ idx ].IsTrigger();
	}

	public bool DectectTriggerOfDoubleTouch( out Vector2 pos, int idx )
	{		
		Helper.Break( ( idx < InputTouch.TOUCH_MAX ), "Error : access violation" );
		if ( IsTriggerOfDoubleTouch( idx ) )
		{
			// Returns where the counted taps started.
			pos = m_DblTouchInfo[ idx ].m_StartPos;
			return true;
		}

		pos = Vector2.zero;
		return false;
	}

	//フリック取得
	public bool GetFlick( out Vector3 dir, out Vector3 start , out Vector3 end, int idx )
	{
		if ( IsAvailable( idx ) )
		{
			TOUCH_INFO ti = GetInfo( idx );

			//注：移動量でのフリックなのでタッチ場所が移動始点付近なら判定されない
			Vector2 diff = ti.m_CurrentPos - ti.m_OldPos;
			float dist = MathFunc.Magnitude( ref diff );
			if ( dist >= THRESHOLD_FLICK )
			{
				// dir keeps the raw deltas with the length in z. A step from (100,100) to
				// (140,130) is 50 px, which passes a 32 px threshold and gives (40,30,50).
				dir.x = diff.x;
				dir.y = diff.y;
				dir.z = dist;

				start = ti.m_OldPos;
				end = ti.m_CurrentPos;
				return true;
			}
		}

		start = Vector3.zero;
        end = Vector3.zero;
		dir = Vector3.zero;
		return false;
	}

	public bool GetFlick( out Vector3 dir, int idx )
	{
        Vector3 start, end;
        return GetFlick( out dir, out start, out end, idx );
	}
}

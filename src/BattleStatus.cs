/*
 * Maintains the battle status panel: east and west gauges, the remaining-time label, the turn
 * number and the turn sprites. Each frame Update polls BattleMainManager's mode, and in
 * turn-start, turn and action-playing modes it pushes the turn count and either the turn-change
 * time or a blank "--:--". UpdateTime and UpdateTurn cache the last shown value and skip redrawing
 * when it is unchanged. During the last 30 seconds of the final minute the time label turns red
 * and replays its tweens each second. Damage methods lower the cached values, animate the gauge to
 * the new ratio and shake it when the change is at least 1% of the maximum.
 */
using System;
using UnityEngine;


//
// BattleStatus
//
// 戦闘画面の左上に出てくるステータスの管理
//     勝敗を決めるゲージ
//     制限時間
//     ターン数
//
// できるだけ更新を一箇所にしたい
// この画面はフルに描画するとドローコールがすごいGoが出さない方向で
//
public class BattleStatus : MonoBehaviour
{
	public AnimGageController m_gageEast;
	public AnimGageController m_gageWest;
	
	public GameObject[] m_turnInfo;
	public UISprite[]   m_spriteTurnText;
	public UISprite[]   m_CorpsLight;
	public UILabel      m_labelTime;
	public UILabel      m_labelTurn;
	
	/// <summary>
	/// Setup sets these to -1 so that the first update after it always redraws.
	/// </summary>
	private int        m_turn;		//ターン数
	private TimeSpan   m_time;		//現在表示している残り時間
	
	private int m_nowEast;
	private int m_nowWest;
	private int m_maxEast;
	private int m_maxWest;

    /// <summary>
    /// Last time whose seconds were drawn, used to detect entry into the red range and a change of
    /// second.
    /// </summary>
    TimeSpan m_preTime;

    private readonly Color RED_TIME_COLOR = new Color( 255.0f / 255.0f, 96.0f / 255.0f, 64.0f / 255.0f ) ;
    private const int RED_TIME_RIMIT = 30;
	// Use this for initialization
	void Start()
    {
        m_gageEast.SetUp();
        m_gageWest.SetUp();
	}
	
	// ステータスを初期化
	public void Setup()
	{
		// One negative tick differs from every real value, so the caches never match. The call
		// below then shows full gauges, "--:--" for zero time and turn "00".
		m_time = new TimeSpan( -1 );
        m_preTime = new TimeSpan( -1 );
        m_turn = -1;
        Setup( 1, 1, 1, 1, TimeSpan.Zero, 0 );
	}
	
	// ステータスをセットアップ(バトル開始時)
	public void Setup( int east, int maxEast, int west, int maxWest, TimeSpan time, int turn )
	{
		SetupGage( east, maxEast, west, maxWest );
		UpdateTime( time );
        UpdateTurn( turn );
	}

	//----------------------------------------------------------------
	//ゲージ 
	
	//ゲージのセットアップ, 右が勝者（イメージバーが残る方）、左が敗者
	public void SetupGage( int east, int maxEast, int west, int maxWest )
	{
		m_nowEast = east;
		m_nowWest = west;
		m_maxEast = maxEast;
		m_maxWest = maxWest;
		
		//値から比率を算出し、ゲージ色を調整
		m_gageEast.AdjustSize( (float)m_nowEast / (float)m_maxEast );
		m_gageWest.AdjustSize( (float)m_nowWest / (float)m_maxWest );
	}
	
	//----------------------------------------------------------------
	//時間
	
	//残り時間のアップデート
    public void UpdateTime( DateTime dtime )
    {
        TimeSpan time = LocalClock.CalcTimeDiff( dtime );
        UpdateTime(time);
    }

	//残り時間のアップデート
    public void UpdateTime( TimeSpan time )
	{
		
		//同じだったら表示し直さない
		if ( m_time == time )
			return;

        // Only the Minutes and Seconds components are used, so hours drop out (1:05:07 shows
        // "05:07"); negative parts clamp to 0.
        int minute = time.Minutes < 0 ? 0 : time.Minutes;
        int sec = time.Seconds < 0 ? 0 : time.Seconds;

		// For example, 2 minutes 5 seconds gives "02:05".
		string result =  minute.ToString( "D2" ) + ":" + sec.ToString( "D2" );

        //演出
        if ( minute == 0 && sec <= RED_TIME_RIMIT && sec > 0 )
        {
            // Example: going from 0:31 to 0:30, preRed is 31, so the label turns red and shows
            // "30"; afterwards each new second replays the tweens, and a repeat of the same second
            // does nothing.
            int preRed = m_preTime.Seconds < 0 ? 0 : m_preTime.Seconds;
            
            //赤くなった際に演出をつける
            if ( preRed > RED_TIME_RIMIT )
            {
                m_preTime = time;
                SetRedRimit();
                m_labelTime.text = sec.ToString();
            }
            else if( preRed != sec )
            {
                m_preTime = time;
                SetRedRimit();
                m_labelTime.text = sec.ToString();
            }
        }
        else
        {
            SetWhiteTime();

            // Zero time shows "--:--", which IsDispBlankTime reports as blank.
            if ( minute == 0 && sec == 0 )
            {
                result = "--:--";
            }
            m_labelTime.text = result;            
            m_preTime = time;
        }
        
        m_time = time;
	}

    //----------------------------------------------------------------
    //時間経過しない場合表示がブランクになるのでその対応
    public void UpdateBlankTime()
    {
        SetWhiteTime();
        String result = "--:--";
        m_labelTime.text = result;
    }
    
    ///時間が赤くなった時の演出処理
	private void SetRedRimit()
    {
        // Each tween is reset before it is enabled, so every call replays the scale, alpha and
        // position effect from its start.
        m_labelTime.color = RED_TIME_COLOR;
		m_labelTime.GetComponent< TweenScale >().Reset();
        m_labelTime.GetComponent< TweenAlpha  >().Reset();
		m_labelTime.GetComponent< TweenPosition >().Reset();
		m_labelTime.GetComponent< TweenScale >().enabled = true;
        m_labelTime.GetComponent< TweenAlpha  >().enabled = true;
		m_labelTime.GetComponent< TweenPosition >().enabled = true;
    }
    
    ///時間が白くなる時の演出処理
    private void SetWhiteTime()
    {
        //重なると白くならないため対応
        if ( m_labelTime.color != Color.white )
        {
            // Scale, position and alpha are restored only after the label has been red, putting
            // back what the red tweens changed.
            m_labelTime.color = Color.white;
            m_labelTime.transform.localScale = new Vector2( 24f , 24f );
            m_labelTime.transform.localPosition = new Vector3( -5f , -33f, -1f );
            m_labelTime.alpha = 1.0f;
        }
    }

    
	//----------------------------------------------------------------
	//ターン
	
	//ターンのアップデート
    public void UpdateTurn( int turn )
	{
		//同じだったら表示し直さない
		if ( m_turn == turn )
			return;
		

		// The panel's entry tween (group 153) plays only while the panel sits exactly at y = 300
		// and the hidden-UI mode is below ThreeWayDL.
		if( turn > 0 )
		{
            //前に出るアニメを再生してない時に再生してあげる
			if( gameObject.transform.localPosition.y == 300f && BattleMainManager.Instance.hiddenUIMode < BattleMainManager.ehiddenUIType.ThreeWayDL )
            {
				BattleMainManager.PlayTween( gameObject, true, 153 );
            }
        }

		m_labelTurn.text = turn.ToString( "D2" );
		
		//白文字に
        SetWhiteTime();
        
        UpdateSprite();
        
        m_turn = turn;
	}
    
    //スプライトの更新
    private bool UpdateSprite()
    {
		// 非表示の１枚に対して、スプライト入れ替えとか時間差で実行すると
		// 非表示になったタイミングでスプライト入れ替えが実行されてしまう
		// それを防ぐためにフラグで判定する
		bool retSpriteSwap = false;
		// 最終処理用フラグ
		bool[] isLight = new bool[2];

		// 東が攻める時
		if( BattleMainManager.Instance.ownCorps == BattleUtil.eCorps.East)
		{
			//東が自分である→自分出すためにEnmyの方をだす
			if( BattleMainManager.Instance.isMyTurn )
			{
				//いきなりサイズ変更
				{
					// Own corps East on own turn: slot 0 shows enemy_01; otherwise slot 1 shows
					// enemy_03. For West the slots swap. Only the shown slot gets its corps light
					// and scale tween.
					m_spriteTurnText[ 0 ].enabled = true;
                    m_spriteTurnText[0].spriteName = "UI_battle_enemy_01";
                    m_spriteTurnText[ 1 ].enabled = false;
					isLight[ 0 ] = true;
					isLight[ 1 ] = false;
				}
			}
			//西であり、企画中のため片方を作製
			else 
			{
				//最初に、非表示の１枚を消しておく
				//最初に見えた表示は隠しておく
				m_spriteTurnText[ 0 ].enabled = false;
				m_spriteTurnText[ 1 ].enabled = true;
                m_spriteTurnText[1].spriteName = "UI_battle_enemy_03";
				isLight[ 0 ] = false;
				isLight[ 1 ] = true;
			}
			
		}
		//西が攻める時
		else 
		{
			//東が自分である→自分出すためにEnmyの方をだす
			if( BattleMainManager.Instance.isMyTurn )
			{
				//いきなりサイズ変更
				{
					m_spriteTurnText[ 1 ].enabled = true;
                    m_spriteTurnText[1].spriteName = "UI_battle_enemy_01";
					m_spriteTurnText[ 0 ].enabled = false;
					isLight[ 0 ] = false;
					isLight[ 1 ] = true;
				}				
			}
			//西であり、企画中のため片方を作製
			else
			{
				//最初に、非表示の１枚にSetupしておく
				//最初に見えた表示は隠しておく
				m_spriteTurnText[ 1 ].enabled = false;
				m_spriteTurnText[ 0 ].enabled = true;
                m_spriteTurnText[0].spriteName = "UI_battle_enemy_03";
				isLight[ 0 ] = true;
				isLight[ 1 ] = false;
			}		
		}
		
		//スプライトを変えた場合サイズ変更するので、サイズ変更してTrueの戻り値返す
		for( int i = 0 ; i < isLight.Length; i++ )
		{
			//というか直にSetActiveでもいい取りあえず
			m_spriteTurnText[ i ].gameObject.SetActive( true );
			// Both text objects stay active; only the light and the scale tween follow the chosen
			// slot.
			m_CorpsLight[ i ].gameObject.SetActive( isLight[ i ] );
			m_spriteTurnText[ i ].GetComponent< TweenScale >().enabled = isLight[ i ];
		}
		
		return retSpriteSwap;
		
    }
    

	//----------------------------------------------------------------
	//ダメージゲージ
	//----------------------------------------------------------------
	//東に攻撃
	public void DamageToEast( int value )
	{
		// Zero damage leaves the gauge untouched.
		if ( value == 0 )
			return;

		// Example: max 1000, current 800, damage 50 gives a ratio of 0.75 and a shake (0.05 ≥
		// 0.01); damage 5 moves the gauge without shaking.
		m_nowEast -= value;
		
		//ゲージを進める
		m_gageEast.SetValueWithAnim( (float)m_nowEast / (float)m_maxEast );
		
		//揺れ
		if ( (float)value / (float)m_maxEast < 0.01f )
			return;

		Shaker.Activate( m_gageEast.gameObject, false, 0.4f, 3f, 1f, 0.0f );
	}
	
	//東に攻撃(直値)
	public void DamageToEastDirect( int value, int max)
	{
		// Taken before the overwrite: the old value minus the new one is the amount lost (800 to
		// 700 gives 100), checked against the new max.
		int before = m_nowEast - value;
		
		m_nowEast = value;
		m_maxEast = max;
		
		//ゲージを進める
		m_gageEast.SetValueWithAnim( (float)m_nowEast / (float)m_maxEast );
		
		//揺れ
		if ( (float)before / (float)m_maxEast < 0.01f )
			return;

		Shaker.Activate( m_gageEast.gameObject, false, 0.4f, 3f, 1f, 0.0f );
	}
	
	
	//西に攻撃
	public void DamageToWest( int value )
	{
		if ( value == 0 )
			return;
		
		// Same as the east side: current drops by value, and the shake needs at least 1% of max.
		m_nowWest -= value;
		
		//ゲージを進める
		m_gageWest.SetValueWithAnim( (float)m_nowWest / (float)m_maxWest );
		
		//揺れ
		if ( (float)value / (float)m_maxWest < 0.01f )
			return;

		Shaker.Activate( m_gageWest.gameObject, false, 0.4f, 3f, 1f, 0.0f );
	}
	
	//西に攻撃(直値)
	public void DamageToWestDirect( int value , int max)
	{
		// The old value minus the new one, computed before the fields change.
		int before = m_nowWest - value;
		
		m_nowWest = value;
		m_maxWest = max;
		
		//ゲージを進める
		m_gageWest.SetValueWithAnim ( (float)m_nowWest / (float)m_maxWest );
		
		//揺れ
		if ( (float)before / (float)m_maxWest < 0.01f )
			return;

		Shaker.Activate( m_gageWest.gameObject, false, 0.4f, 3f, 1f, 0.0f );
	}

	//ターン切り替わりタイミングに表示
	void Update()
	{
        //リザルト下がる処理が終わってからターン数を変換
        BattleMainManager tMgr = BattleMainManager.Instance;
        // Nothing is updated until the manager instance exists.
        if( tMgr == null )
            return;
            
        // Modes not listed leave the panel as it is.
        switch( BattleMainManager.Instance.mode )
        {
        case BattleMainManager.eMode.StartEastTurn:
        case BattleMainManager.eMode.StartWestTurn:
        case BattleMainManager.eMode.TurnActionsPlaying:
            UpdateTurn( tMgr.turnCount );
            if ( tMgr.watchingMode && tMgr.isLatestTurn && ( !tMgr.isFinished ) )
            {
                UpdateTime( tMgr.turnChangeTime );
            }
            else
            {
                UpdateBlankTime();
            }
            break;
            
        case BattleMainManager.eMode.EastTurn:
        case BattleMainManager.eMode.WestTurn:
            UpdateTurn( tMgr.turnCount );
            if ( tMgr.watchingMode && tMgr.isLatestTurn && ( !tMgr.isFinished ) )
            {
                UpdateTime( tMgr.turnChangeTime );
            }
            else  if ( tMgr.replayMode != BattleMainManager.eReplayMode.None || BattleEntryInfo.vsCPU )
            {
                //IsTurnBeingとIsMyBeingを見た方がいい気がする
                UpdateBlankTime();
            }
            else
            {
                UpdateTime( tMgr.turnChangeTime );
            }
            break;
        }
	}
    
    //切り替りタイミング前の待ち時間かを見る
    public bool IsDispBlankTime()
    {
        // True whenever the label shows the blank text, set either by UpdateBlankTime or by a zero
        // time.
        return m_labelTime.text.Contains( "--:--" );
    }
}

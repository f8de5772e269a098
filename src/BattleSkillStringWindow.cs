/*
 * Shows the battle skill name and explanation window, sizing each frame to its label text, and
 * opens or closes the window through tween group 104 via BattleMainManager. disp follows the
 * direction of the last finished tween: true after opening, false after closing.
 */
using System;
using UnityEngine;

//
// BattleSkillStringWindow
//
//戦闘シーンのスキル紹介窓
//
public class BattleSkillStringWindow : MonoBehaviour
{
    //状態
	private enum eState
	{
		eIdle = 0,
		eOpen,//開く
		eReduce,//最小サイズになる演出
	};
	eState m_state;

    
    private const float MAXSIZE_SCALE = 5.0f;
    private const int REDUCE_INTERVAL = 15;

    public UISprite m_frame;
    public UILabel m_label;

    public UISprite m_frameExplain;
	public UILabel m_labelExplain;

    public bool disp { get; private set; }

	private int m_Cnt;
	
	// Use this for initialization
	void Start ()
	{
        m_state = eState.eIdle;
		m_Cnt = 0;

        //表示用のスプライトは最初から非表示
        gameObject.SetActive(false);
	}

    //----------------------------------------------------------------
    // セットアップ
    //
    
    //名前のセット
    public void UpdateInfo( String name, String explain )
    {
        float width;

        //テキスト長さに合わせた背景長さに
        m_label.text = name;
        // Text width is the label's x scale times its relative size; for example, a scale of 24
        // and a relative size of 5 give 120, so the frame is 248 wide and 80 high.
        width = m_label.transform.localScale.x * m_label.relativeSize.x;
		m_frame.transform.localScale = new Vector2( width + 128f, 80f );
		
		m_labelExplain.text = explain;
		width = m_labelExplain.transform.localScale.x * m_labelExplain.relativeSize.x;
		m_frameExplain.transform.localScale = new Vector2( width + 54f, 64f );
		
        // Start hides the object, so it is only shown once text has been set.
        gameObject.SetActive( true );
    }

    //何かしたら通知が飛んでくる
    void OnTweenEnd( UITweener tween )
    {
        // A tween that ended going Forward means the open finished; any other direction counts as
        // closed.
        if( tween.direction == AnimationOrTween.Direction.Forward )
        {
            disp = true;
        }
        else
        {
            disp = false;
        }
    }

    //開く動き
    public void Open()
    {
        Open(true);
    }

    //開く動き
    public void Open( bool reset )
    {
        if ( reset )
        {
            // Rewinding group 104 first makes the open start from the beginning; Open() with no
            // argument always does this.
            BattleMainManager.ResetTween( gameObject, true, 104 );
        }

        BattleMainManager.PlayTween( gameObject, true, 104 );
    }

    //消す動き
    public void Close()
    {
        BattleMainManager.PlayTween( gameObject, false, 104 );
    }
}

/*
 * A tooltip balloon window with a title, an explanation and an arrow, placed beside a point. SetUp
 * fills the text, then checks the sign of offsetPos, x before y. It uses the result to place the
 * balloon, labels, title sprite, background pivot and arrow, and sets scale tweens so the balloon
 * grows out from the side facing the point. BeforeOpen shows the touch blocker and plays the arrow
 * tweens forward, BeforeClose plays them back, and JustClose hides the blocker again. Tapping the
 * blocker closes an open balloon and resets the unit-select list buttons when
 * BattleUnitSelectManager exists.
 */
using UnityEngine;

public class PressBalloon : CommonWindowController {

    public UILabel      m_LabelTitle;
    public UILabel      m_LabelExpla;

    public UISprite     m_SpriteTitle;
    public UISprite     m_SpriteBack;
    public UISprite     m_SpriteArrow;

    public TweenPosition  m_tweenPos;

    public GameObject   m_TouchBlocker;

    int x_offset = 160;
    int y_offset = 40;

    //==========================================================
    // 公開変数

    //シングルトン
    public static PressBalloon mInstance = null;
    public static PressBalloon Instance
    {
        get
        {
            return mInstance;
        }
    }

    //起動時に作成
    private void Awake()
    {
        // No duplicate check is made, so the latest Awake becomes the instance.
        mInstance = this;
    }

    protected override void BeforeClose(){
        // Reversing the arrow's alpha and scale tweens shrinks and fades it out as the window
        // closes.
        m_SpriteArrow.GetComponent<TweenAlpha>().Play(false);
        m_SpriteArrow.GetComponent<TweenScale>().Play(false);
    }

    protected override void BeforeOpen(){
   
        // The blocker is shown before opening so taps elsewhere reach onClickBlocker instead.
        m_TouchBlocker.SetActive( true );

        m_SpriteArrow.GetComponent<TweenAlpha>().Play(true);
        m_SpriteArrow.GetComponent<TweenScale>().Play(true);
    }

    protected override void JustClose(){
        m_TouchBlocker.SetActive(false);

    }


    /// <summary>
    /// x is tested first, so an offset with both x and y nonzero takes a horizontal layout. A zero
    /// offset, or a negative y, leaves the previous layout untouched.
    /// </summary>
    public void SetUp(string title, string expla,Vector3 fromPos,Vector3 offsetPos){
        m_LabelTitle.text = title;
        m_LabelExpla.text = expla;
        
        //吹き出し表示場所処理---
        //右端
        if(offsetPos.x > 0.0f){
            
            // Right-side layout: the balloon sits 74 to the right of and 32 below fromPos, with z
            // of -1.
            transform.localPosition = fromPos + new Vector3(74,-32,-1.0f);
                TweenScale tweenScale = transform.GetComponent<TweenScale>();
                // The scale tween starts at x 0, so the balloon unfolds sideways from its pivot.
                tweenScale.from = new Vector3(0,1.0f,0);
                tweenScale.to = new Vector3(1.0f,1.0f,0);


            // Both labels and the title sprite are placed on fixed x values for a background that
            // extends to the right.
            m_LabelExpla.transform.localPosition = new Vector3(22.0f,m_LabelExpla.transform.localPosition.y,-1.0f);
            m_LabelTitle.transform.localPosition = new Vector3(22.0f,m_LabelTitle.transform.localPosition.y,-1.0f);
            m_SpriteTitle.transform.localPosition = new Vector3(160,m_SpriteTitle.transform.localPosition.y,-1.0f);

            // A BottomLeft pivot makes the background grow rightward from the balloon origin.
            m_SpriteBack.pivot = UIWidget.Pivot.BottomLeft;
            m_SpriteBack.transform.localPosition = new Vector3(0,0.0f,0.0f);

            
                //右端専用矢印
                m_SpriteArrow.transform.localRotation = Quaternion.Euler(0,0,-90);
                m_SpriteArrow.pivot = UIWidget.Pivot.BottomRight;
                // The arrow's position comes from fromPos, not from the balloon, and is shifted by
                // -38 and -5.
                m_SpriteArrow.transform.localPosition = fromPos + new Vector3(-38,-5,-5.0f);
                
                TweenScale arrowTweenScale = m_SpriteArrow.GetComponent<TweenScale>();
                // The arrow's scale goes from (0,64) to (64,128), growing along the direction it
                // points after the -90 degree turn.
                arrowTweenScale.from = new Vector3( 0,64.0f,0);
                arrowTweenScale.to = new Vector3(64.0f,128.0f,0);
        }
        //左端
        else if(offsetPos.x < 0.0f){

            // Left-side layout: the balloon sits 64 to the left of and 32 below fromPos.
            transform.localPosition = fromPos + new Vector3(-64,-32,-1.0f);
                TweenScale tweenScale = transform.GetComponent<TweenScale>();
                tweenScale.from = new Vector3(0,1.0f,0);
                tweenScale.to = new Vector3(1.0f,1.0f,0);

            // Labels move to -308 so they fall inside a background that extends to the left.
            m_LabelExpla.transform.localPosition = new Vector3(-308,m_LabelExpla.transform.localPosition.y,-1.0f);
            m_LabelTitle.transform.localPosition = new Vector3(-308,m_LabelTitle.transform.localPosition.y,-1.0f);
            m_SpriteTitle.transform.localPosition = new Vector3(-160,m_SpriteTitle.transform.localPosition.y,-1.0f);

            // A BottomRight pivot makes the background grow leftward from the origin.
            m_SpriteBack.pivot = UIWidget.Pivot.BottomRight;
            m_SpriteBack.transform.localPosition = new Vector3(0,0.0f,0.0f);

                //左矢印で参考にしたのは右端専用矢印
                m_SpriteArrow.transform.localRotation = Quaternion.Euler(0,0,90);
                m_SpriteArrow.pivot = UIWidget.Pivot.BottomRight;
                m_SpriteArrow.transform.localPosition = fromPos + new Vector3(19,-5,-5.0f);
                
                TweenScale arrowTweenScale = m_SpriteArrow.GetComponent<TweenScale>();
                arrowTweenScale.from = new Vector3( 0,64.0f,0);
                // A negative x target mirrors the arrow, so it points back toward fromPos from the
                // left.
                arrowTweenScale.to = new Vector3(-64.0f,98.0f,0);
        }
        //上端
        else if(offsetPos.y > 0.0f){
            
            // Upper layout: the balloon sits 120 left of and 120 above fromPos.
            transform.localPosition = fromPos + new Vector3(-120,120,-1.0f);
                TweenScale tweenScale = transform.GetComponent<TweenScale>();
                // The scale tween starts at y 0 here, so this balloon unfolds vertically rather
                // than sideways.
                tweenScale.from = new Vector3(1.0f,0,0);
                tweenScale.to = new Vector3(1.0f,1.0f,0);
            m_LabelExpla.transform.localPosition = new Vector3(-108,m_LabelExpla.transform.localPosition.y,-1.0f);
            m_LabelTitle.transform.localPosition = new Vector3(-108,m_LabelTitle.transform.localPosition.y,-1.0f);
            m_SpriteTitle.transform.localPosition = new Vector3(40,m_SpriteTitle.transform.localPosition.y,-1.0f);

            // A Bottom pivot centres the background horizontally, with a 36 offset to the right.
            m_SpriteBack.pivot = UIWidget.Pivot.Bottom;
            m_SpriteBack.transform.localPosition = new Vector3(36,0.0f,0.0f);
            
                //上端専用矢印
                m_SpriteArrow.transform.localRotation = Quaternion.Euler(0,0,0);
                m_SpriteArrow.pivot = UIWidget.Pivot.Bottom;
                // The arrow is unrotated and placed 24 right of and 42 above fromPos.
                m_SpriteArrow.transform.localPosition = fromPos + new Vector3(24,42,-5.0f);
                
                TweenScale arrowTweenScale = m_SpriteArrow.GetComponent<TweenScale>();
                // x stays at -64 while y grows from 0 to 98, so the arrow extends upward and stays
                // mirrored.
                arrowTweenScale.from = new Vector3( -64.0f,0,0);
                arrowTweenScale.to = new Vector3(-64.0f,98.0f,0);
        }
        //下端
        else if(offsetPos.y < 0.0f){
            
        }
    }

    public void onClickBlocker(){

        // Only a fully open balloon reacts, so taps during open or close tweens are ignored.
        if(m_WindowState == eWindowState.eOpen){
            Close();

            if(BattleUnitSelectManager.Instance != null){
                // Passes false to the manager's CloseBallooninUpdate before resetting its list
                // buttons.
                BattleUnitSelectManager.Instance.CloseBallooninUpdate(false);

                     
                // Every button in the manager's list array is reset, not only the one that opened
                // the balloon.
                for(int i=0;i<BattleUnitSelectManager.Instance.m_List.m_ButtonArray.Length;i++){
                    
                    BattleUnitSelectManager.Instance.m_List.m_ButtonArray[i].ResetLordButton();
                     
                }
            }
        }
    }

}

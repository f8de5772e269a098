/*
 * Shows a progress gauge, a count label and rotating tip text on a loading screen. The mode picks
 * where the gauge value comes from: the progress of an async scene operation, a remaining-count
 * read from DynamicAssetMaker against a total, or values pushed in through SetData. The first
 * Update only deactivates the object. Later Updates refresh the gauge for the current mode and
 * move to the next of ten tips every 10 seconds. OnEnable picks a random starting tip each time
 * the object is shown.
 */
using UnityEngine;
//ロード画面用ゲージ表示処理
public class LoadingGage : MonoBehaviour {

    public enum eLoadState : int
    {
        eManual = 0,  //外部から処理
        eScene,       //シーン読み込み
        eAssetBundle, //アセットバンドル読み込み
    };
    /// <summary>
    /// Because the default is eScene, Update reads m_LoadingOperation, so SetLoadSceneOperation
    /// must run before the object becomes active.
    /// </summary>
    eLoadState m_LoadState = eLoadState.eScene;

    public CommonGageController  m_Gage;
    public UILabel      m_LabelNum;     //ローディング完了数 表示用ラベル
    public UILabel      m_LabelText;    //Tipsメッセージ

	private float		m_DispSec;		//メッセージ更新時間
	private int			m_TextCnt;

    private bool        m_bInitialize = false;   //初期化フラグ
    UnityEngine.AsyncOperation m_LoadingOperation = null;
    int m_LoadNum = 0;  //ロード値
    int m_cnt;

    //==========================================================
    // 公開変数

    //シングルトン
    public static LoadingGage mInstance = null;
    public static LoadingGage Instance
    {
        get
        {
            return mInstance;
        }
    }

    //==========================================================
    //起動時に作成
    private void Awake()
    {
        mInstance = this;
    }

	//--------------------------------
	// Update is called once per frame
	void Update () {
        // The object turns itself off on its first frame, and the flag lets later enables skip
        // this step.
        if(!m_bInitialize)
        {
            gameObject.SetActive(false);
            m_bInitialize = true;
            return;
        }

        switch(m_LoadState)
        {
        case eLoadState.eScene:
            m_Gage.AdjustSize( m_LoadingOperation.progress );
            break;

        case eLoadState.eAssetBundle:
            // Read as the number of loads still remaining, and compared against the total in
            // m_LoadNum.
            float loadCount = DynamicAssetMaker.Instance.GetLoadInfo();
            // While nothing has finished, the label shows 1 of the total and the gauge stays
            // empty.
            if ( loadCount == m_LoadNum)
            {
                m_Gage.AdjustSize(0);
                m_LabelNum.text = "1/"+m_LoadNum.ToString();
            }
            else
            {
                //LoadStackだと碌に増えないのでILからロードカウント
                int count = m_LoadNum - Mathf.FloorToInt(loadCount);
                // The shown count is clamped to the range 1 to m_LoadNum. For example, with a
                // total of 5 and 3.4 remaining, the floor gives 3, the count is 2 and the gauge is
                // (5-3.4)/5 = 0.32.
                if(count < 1)
                {
                    count = 1;

                }

                if(count > m_LoadNum)
                {
                    count = m_LoadNum;
                }
                // loadCount is a float, so this is float division and gives a fraction rather than
                // truncating to 0.
                m_Gage.AdjustSize( (m_LoadNum - loadCount) / m_LoadNum);
                m_LabelNum.text = count.ToString() + "/" + m_LoadNum.ToString();
                m_cnt++;
            }
            break;

        }

		m_DispSec += Time.deltaTime;
		// Subtracting rather than zeroing carries the overshoot into the next 10-second period.
		if(m_DispSec > 10.0f){
			m_DispSec -= 10.0f;

			m_TextCnt++;
			// Wraps the index back into 0 to 9, so tips cycle through ten consecutive message IDs.
			if(m_TextCnt >= 10){
				m_TextCnt = 0;
			}

			// The message ID is 40011 plus the index, from 40011 up to 40020.
			m_LabelText.text = GameMessage.Get((GameMessage.eID)(40011+m_TextCnt));
		}
	}


    //==========================================================
    //データセット
    public void SetLoadSceneOperation( AsyncOperation data )
    {
        m_LoadState = eLoadState.eScene;
        m_LoadingOperation = data;
        // Scene mode shows no count text, only the gauge.
        m_LabelNum.text    = System.String.Empty;
        m_Gage.AdjustSize(0);
    }
    //==========================================================
    //データセット
    public void SetAssetLoadData( int loadNum )
    {
        // The total is stored before the state switches, so the next Update divides by the new
        // value.
        m_LoadNum  = loadNum;
        m_LoadState = eLoadState.eAssetBundle;
        m_Gage.AdjustSize(0);
    }

    //==========================================================
    // 値を外部から入力
    public void SetData( string numText, float progress )
    {
        // Switching to manual stops Update from overwriting the values pushed in here.
        if( m_LoadState != eLoadState.eManual )
            m_LoadState = eLoadState.eManual;

        m_Gage.AdjustSize(progress);
        m_LabelNum.text = numText;
    }

    //== メソッド =========================================

	private void OnEnable()
	{
		//メッセージランダム
		m_TextCnt = MathFunc.RandomRange(0,9);
		// The tip timer restarts on every enable, so the first change comes 10 seconds after
		// showing.
		m_DispSec = 0;
		m_LabelText.text = GameMessage.Get((GameMessage.eID)(40011+m_TextCnt));
	}
}

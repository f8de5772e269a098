/*
 * Gives this loading window a static Instance that each Awake overwrites, so the latest one wins.
 */
using UnityEngine;

public class LoadingWindow : CommonWindowController {

    //==========================================================
    // 公開変数

    //シングルトン
    public static LoadingWindow mInstance = null;
    public static LoadingWindow Instance
    {
        get
        {
            return mInstance;
        }
    }

    //起動時に作成
    private void Awake()
    {
        mInstance = this;
    }
}

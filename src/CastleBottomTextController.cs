/*
 * Shows a caption along the bottom of the castle screens and scrolls it from right to left at a
 * fixed speed. Each of the three enum overloads maps a screen or building value to a message id.
 * Values not listed fall back to the Castle message. Every path ends in the string overload, which
 * sets the label and restarts the position tween. The start and end points are widened by a
 * screen-aspect offset so the caption also enters and leaves off screen on wider displays.
 */
using UnityEngine;

public class CastleBottomTextController : MonoBehaviour
{
    /// <summary>
    /// Scroll speed in tween units per second; the duration is the travel distance divided by this.
    /// </summary>
    private const int TEXT_SPEED_SEC = 80;
    /// <summary>
    /// The base start and end x values of 500 and -500 are widened by the aspect offset, and the
    /// end is moved further left by the text width.
    /// </summary>
    private readonly Vector3 START_POS = new Vector3(500, -5, 0);
    private readonly Vector3 END_POS = new Vector3(-500, -5, 0);

    public UILabel m_LabelText = null;
    public TweenPosition m_Tween = null;

    /// <summary>
    /// スクロールテロップをセットアップして再生する。
    /// </summary>
    public void UpdateText(CastleListManager.eState state)
    {
        GameMessage.eID mindex = GameMessage.eID.Castle;

        // Several states share a message: for example, eShopPlayerSearch and eFriendSearch both
        // use the friend search result text, and eQuestBuildingShop uses the shop top text.
        switch (state)
        {
            case CastleListManager.eState.eShopTop:
                mindex = GameMessage.eID.BottomText_ShopTop;
                break;
            case CastleListManager.eState.eShopMeal:
                mindex = GameMessage.eID.BottomText_ShopMeal;
                break;
            case CastleListManager.eState.eShopCommerce:
                mindex = GameMessage.eID.BottomText_ShopCommerce;
                break;
            case CastleListManager.eState.eShopDecorate:
                mindex = GameMessage.eID.BottomText_ShopDecoration;
                break;
            case CastleListManager.eState.eShopCastle:
                mindex = GameMessage.eID.BottomText_ShopCastle;
                break;
            case CastleListManager.eState.eShopBG:
                mindex = GameMessage.eID.BottomText_ShopBG;
                break;
            case CastleListManager.eState.eShopRyo:
                mindex = GameMessage.eID.BottomText_ShopJewel;
                break;
            case CastleListManager.eState.eShopBuildingCooper:
                mindex = GameMessage.eID.BottomText_ShopFriendSelect;
                break;
            case CastleListManager.eState.eShopPlayerSearch:
                mindex = GameMessage.eID.BottomText_FriendSearchResult;
                break;

            case CastleListManager.eState.eBattleTop:
                mindex = GameMessage.eID.BottomText_BattleTop;
                break;

            case CastleListManager.eState.eRankingTop:
                mindex = GameMessage.eID.BottomText_RankingTop;
                break;
            case CastleListManager.eState.eRankingList:
                mindex = GameMessage.eID.BottomText_RankingTable;
                break;

            case CastleListManager.eState.eFriendTop:
                mindex = GameMessage.eID.BottomText_FriendTop;
                break;
            case CastleListManager.eState.eFriendTable:
                mindex = GameMessage.eID.BottomText_FriendTable;
                break;
            case CastleListManager.eState.eFriendApplication:
                mindex = GameMessage.eID.BottomText_FriendApprication;
                break;
            case CastleListManager.eState.eFriendSearchList:
                mindex = GameMessage.eID.BottomText_FriendSearchMenu;
                break;
            case CastleListManager.eState.eFriendSearch:
                mindex = GameMessage.eID.BottomText_FriendSearchResult;
                break;
            case CastleListManager.eState.eFriendMailReceive:
                mindex = GameMessage.eID.BottomText_MailRecieve;
                break;
            case CastleListManager.eState.eFriendIineHistory:
                mindex = GameMessage.eID.BottomText_IineHistory;
                break;

            case CastleListManager.eState.eOtherTop:
                mindex = GameMessage.eID.BottomText_OtherTop;
                break;
            case CastleListManager.eState.ePresentTop:
                mindex = GameMessage.eID.BottomText_PresentTable;
                break;
            case CastleListManager.eState.eQuestTop:
                mindex = GameMessage.eID.BottomText_QuestTable;
                break;
            case CastleListManager.eState.eQuestBuildingShop:
                mindex = GameMessage.eID.BottomText_ShopTop;
                break;
            case CastleListManager.eState.eBattleHelperList:
                mindex = GameMessage.eID.BottomText_HelperSelect;
                break;

            case CastleListManager.eState.eBuildingStore:
                mindex = GameMessage.eID.BottomText_BuildingStore;
                break;
        }

        string text = GameMessage.Get(mindex);

        UpdateText(text);
    }

    public void UpdateText(clsCastleManage.eState state)
    {
        GameMessage.eID mindex = GameMessage.eID.Castle;

        // Any state not listed keeps the Castle message.
        switch (state)
        {
            case clsCastleManage.eState.BattleTable:
                mindex = GameMessage.eID.BottomText_BattleTable;
                break;
            case clsCastleManage.eState.BattleUnitSelect:
                mindex = GameMessage.eID.BottomText_BattleUnitSelect;
                break;
            case clsCastleManage.eState.UnitEdit:
                mindex = GameMessage.eID.BottomText_UnitEdit;
                break;
            case clsCastleManage.eState.CardEnpower:
                mindex = GameMessage.eID.BottomText_CardEnpower;
                break;
            case clsCastleManage.eState.CardSale:
                mindex = GameMessage.eID.BottomText_CardSale;
                break;
            case clsCastleManage.eState.CardTable:
                mindex = GameMessage.eID.BottomText_CardTable;
                break;
            case clsCastleManage.eState.Gacha:
                mindex = GameMessage.eID.BottomText_GachaTop;
                break;
            case clsCastleManage.eState.SpecialityTable:
                mindex = GameMessage.eID.BottomText_SpecialtyTable;
                break;
            case clsCastleManage.eState.Profile:
                mindex = GameMessage.eID.BottomText_Profile;
                break;
            case clsCastleManage.eState.GameSetting:
                mindex = GameMessage.eID.BottomText_GameSetting;
                break;
            case clsCastleManage.eState.CastleSelect:
                mindex = GameMessage.eID.BottomText_CastleTable;
                break;
            case clsCastleManage.eState.LordSelect:
                mindex = GameMessage.eID.BottomText_LordSelect;
                break;
            case clsCastleManage.eState.MailReceive:
                mindex = GameMessage.eID.BottomText_MailReceiveBody;
                break;
            case clsCastleManage.eState.MailSend:
                mindex = GameMessage.eID.BottomText_MailCreate;
                break;
            case clsCastleManage.eState.SearchTable:
                mindex = GameMessage.eID.BottomText_Search;
                break;
        }

        string text = GameMessage.Get(mindex);

        UpdateText(text);
    }

    public void UpdateText(BuildingParam.eBuildingItem eItem)
    {
        GameMessage.eID mindex = GameMessage.eID.Castle;

        // Building items other than the four listed fall to the default and keep the Castle
        // message.
        switch (eItem)
        {
            case BuildingParam.eBuildingItem.eCastle:
                mindex = GameMessage.eID.BottomText_ShopCastle;
                break;
            case BuildingParam.eBuildingItem.eMeal:
                mindex = GameMessage.eID.BottomText_ShopMeal;
                break;
            case BuildingParam.eBuildingItem.eDecoration:
                mindex = GameMessage.eID.BottomText_ShopDecoration;
                break;
            case BuildingParam.eBuildingItem.eCommerce:
                mindex = GameMessage.eID.BottomText_ShopCommerce;
                break;
            default:
                break;
        }

        string text = GameMessage.Get(mindex);

        UpdateText(text);
    }

    public void UpdateText(string text)
    {
        // ラベルにセット
        m_LabelText.text = text;

        // ラベルの幅からテロップが流れる時間＆距離を計算
        Vector2 textArea = m_LabelText.relativeSize * 20f;
        // Aspect ratio of the screen. At 3:2 the offset is 0, because 640 × 1.5 − 960 = 0. At 16:9
        // it is (640 × 1.778 − 960) / 2 ≈ 88.9.
        float width = (float)Screen.width / (float)Screen.height;
        float offset = (640f * width - 960f) / 2;
        //大きな画面サイズを含んで初期のXPOSを決定
        Vector3 START_POS_E = START_POS;
        // With an offset of 88.9, the start x becomes 588.9 and the end x becomes −588.9 minus the
        // text width, so the whole label travels past both screen edges.
        START_POS_E.x = START_POS_E.x + offset;
        //大きな画面サイズを含んで終了地点を決定
        Vector3 END_POS_E = END_POS;
        END_POS_E.x = END_POS_E.x - offset;
        END_POS_E.x = END_POS_E.x - textArea.x;

        //距離を算出
        Vector3 distance = START_POS_E - END_POS_E;

        // ttimeの単位はsecond
        // 一単位Xスピードの決め打で進めた場合の所要秒数（画面変動を知らない処理過程）
        float ttime = distance.x / TEXT_SPEED_SEC;

        // 位置を設定
        m_Tween.forwardDelay = 1.0f;
        // 最初に設定用ファンクションと同じ処理
        m_Tween.ForceEnd();
        // The tween is forced to its end and reset before new endpoints are set, so a caption
        // already scrolling is replaced rather than blended.
        m_Tween.ForceReset(true);

        m_Tween.from = START_POS_E;
        m_Tween.to = END_POS_E;
        m_Tween.duration = ttime;
        m_Tween.Play(true);
        //例：(大きい画面サイズ+オフセット*2)は、全てのサイズの場合X-500の単位を示す。
        //(大きい画面サイズ+オフセット*2)/距離が画面サイズを考慮した１単位(画面サイズの比率も内包)

        //上記の距離から(800+offset*2)になることを考慮して
        //Tweenとまったく同じ処理.Toの計算に画面サイズの比率も内包させる
        float Factor = (800.0f + offset * 2) / distance.x;
        m_Tween.tweenFactor = Factor;
        // Sampling at the factor moves the label to that point right away, before the first frame
        // of playback.
        m_Tween.Sample(Factor, false);
    }
}

/*
 * Fills one list row from one of several record types (a friendship, a mail, a like-history entry
 * or a battle unit), each through its own UpdateData overload. Each of these overloads sets the
 * like, favorite and new badges, builds a CardData for the commander icon, and writes the name,
 * level and elapsed-time labels. It then shows or hides the unit-stat labels and moves the
 * wait-approval label to match. None of the UpdateData overloads touch m_DispState or the
 * wait-approval text; only the SetDispState overloads set those, along with the mail sprite. Like
 * and favorite status are looked up through the GlobalData and UserDataManager singletons.
 */
using System;
using UnityEngine;

//----------------------------------------------------------------------------
/*!	@brief	盟友/一覧用セルコントローラ
*/
public class FriendTableCellController : MonoBehaviour
{
    // 表示状態を定義
    public enum eDispState
    {
        eNormal,        // 特になし
        eAccepted,      // 盟友
        eApplication,   // 承認待ち
        eProposed,      // 盟友申請中
        eMail,          // メール
    }

    /// <summary>
    /// Only the SetDispState overloads write this; GetDispState reads it back.
    /// </summary>
    eDispState  m_DispState = eDispState.eNormal;   //!< 表示状態

    public UnitEditIconListButtonController m_Icon;     //!< アイコンイメージ
    public UILabel      m_LabelLevel;                   //!< レベル
    public UILabel      m_LabelName;                    //!< 名称
    public UILabel      m_LabelLogin;                   //!< ログイン
    public UILabel      m_LabelWaitApproval;            //!< 承認待ち
    /// <summary>
    /// Every element is enabled or disabled together with the four stat labels; no element is
    /// picked out by index.
    /// </summary>
    public UISprite[]   m_SpriteIcon;                   // 勢力アイコン & 兵種　アイコン

    public UILabel      m_LableSoldier;     // 槍兵
    public UILabel      m_LableAttack;      // 攻撃
    public UILabel      m_LableDefense;     // 強靭
    public UILabel      m_LableIntelligence;// 浸透

    public UISprite     m_SpriteMail;       //!< メールアイコン
    public UISprite     m_SpriteIine;       //!< いいねアイコン
    public UISprite     m_SpriteFavorite;   //!< お気に入りアイコン
    public UISprite     m_SpriteNew;        //!< newアイコン

    /// <summary>
    /// The like icon's avoid position equals its default, so switching layouts moves only the
    /// favorite icon.
    /// </summary>
    private Vector3 IINE_ICON_DEFAULT_POS = new Vector3(190f,0f,0f);         // いいねアイコンの通常時
    private Vector3 FAVORITE_ICON_DEFAULT_POS = new Vector3(125f,0f,0f);    // お気に入りアイコンの通常時

    private Vector3 IINE_ICON_AVOID_POS = new Vector3(190f,0f,0f);           // いいねアイコンの退避位置
    private Vector3 FAVORITE_ICON_AVOID_POS = new Vector3(15f,0f,0f);       // お気に入りアイコンの退避位置

    //----------------------------------------------------------------------------
    /*!	@brief	データ更新
    */
    public void UpdateData()
    {
        // Shows a fixed commander card and touches no label or badge, so text left by an earlier
        // call stays as it was.
        CardData card = new CardData();
        card.Make(CardParam.eID.eCommander_00027_001, false);
        m_Icon.UpdateData(card);
    }

    //----------------------------------------------------------------------------
    /*!	@brief	データ更新
    */
    public void UpdateData(RDHTypes.Friendship data, CastleListManager.eState eListState, FriendTableListController.HelperUnitData unitdata = null, bool bFriendCastle = false) // 「フレンドいつもの」用の引数
    {        
        // The like badge follows the cached friend record's liked flag. With no cached record, or
        // in the friend-castle variant, it is hidden. A later step hides it again whenever
        // unitdata is passed.
        RDHTypes.Friendship like = GlobalData.GetInstance().SearchFriendData(data.playerId);
        if(like != null && !bFriendCastle)
        {
            m_SpriteIine.cachedGameObject.SetActive(like.liked);
        }
        else
        {
            m_SpriteIine.cachedGameObject.SetActive(false);
        }

        // newアイコンのチェック
        if( (UserDataManager.Instance.GetPlayerDataManager().IsOldFriend(data.playerId) == false) && 
            (eListState == CastleListManager.eState.eFriendTable) && 
            (unitdata == null) )
        {
            // The new badge shows only when all three hold: the player is not yet an old friend,
            // the list is the friend table, and no unit data was passed.
            m_SpriteNew.gameObject.SetActive(true);
        }
        else
        {
            m_SpriteNew.gameObject.SetActive(false);
        }

        // お気に入りアイコンのチェック
        if( UserDataManager.Instance.GetPlayerDataManager().IsFavoriteFriend(data.playerId) && 
            (eListState != CastleListManager.eState.eFriendApplication) && 
            (unitdata == null) )
        {
            // The favorite badge appears in every list state except the friend-application list,
            // and never when unit data is passed.
            m_SpriteFavorite.gameObject.SetActive(true);
        }
        else
        {
            m_SpriteFavorite.gameObject.SetActive(false);
        }

        // The friends-top layout moves the favorite badge from x 125 to x 15, while the like badge
        // stays at x 190 in both layouts. Every call sets one of the two pairs, so a position set
        // for one list state does not carry over to the next.
        if( eListState == CastleListManager.eState.eFriendTop )
        {
            m_SpriteIine.transform.localPosition = IINE_ICON_AVOID_POS;
            m_SpriteFavorite.transform.localPosition = FAVORITE_ICON_AVOID_POS;
        }
        else
        {
            m_SpriteIine.transform.localPosition = IINE_ICON_DEFAULT_POS;
            m_SpriteFavorite.transform.localPosition = FAVORITE_ICON_DEFAULT_POS;
        }
        
        CardData card = new CardData();
        // commanderId is cast straight to CardParam.eID, and the level and break count set the
        // card's parameters before the icon is refreshed.
        card.SetParameterByLevel((CardParam.eID)data.commanderId, data.level, data.commanderBreakCount);
        m_Icon.UpdateData(card);
        if (data.name == null)
        {
            // A null name clears the label instead of leaving the previous row's text.
            m_LabelName.text = string.Empty;
        }
        else
        {
            m_LabelName.text = data.name;
        }
        m_LabelLevel.text = "城主レベル : " + data.level;
        
        // 「フレンドいつもの」では、最終ログインの表示はいらない
        if (!bFriendCastle)
        {
            // The elapsed-time text below is appended to whichever prefix is chosen here, so in
            // the friend-castle variant the label shows only the duration.
            m_LabelLogin.text = "最終ログイン : ";
        }
        else
        {
            m_LabelLogin.text = string.Empty;
        }
        if (data.lastLoginAt != null)
        {
            // Only the largest non-zero unit is shown: 2 days 5 hours gives "2日前", 3 hours 40
            // minutes gives "3時間前", and 45 minutes gives "45分前". Hours and Minutes are components
            // of the span, not totals, so the hour branch is reached only below one day and the
            // minute branch only below one hour.
            TimeSpan span = System.DateTime.Now - data.lastLoginAt.Value; ;
            if (span.Days > 0)
            {
                m_LabelLogin.text += span.Days.ToString() + "日前";
            }
            else if (span.Hours > 0)
            {
                m_LabelLogin.text += span.Hours.ToString() + "時間前";
            }
            else
            {
                m_LabelLogin.text += span.Minutes.ToString() + "分前";
            }
        }
        else
        {
            // A missing login time shows "--" after the prefix.
            m_LabelLogin.text += "--";
        }

        if (unitdata != null)
        {
            // With unit data, the four stat labels and every sprite in m_SpriteIcon are shown. The
            // wait-approval label shrinks from scale 28 to 26 and moves to (-34, -26) to sit
            // beside them. This branch dereferences the stat labels without a null check, so all
            // four must be assigned whenever unitdata is passed.
            m_LableIntelligence.enabled = m_LableDefense.enabled = m_LableAttack.enabled = m_LableSoldier.enabled = true;

            m_LabelWaitApproval.transform.localPosition = new Vector3(-34.0f, -26.0f, 0.0f);
            m_LabelWaitApproval.transform.localScale = new Vector3(26.0f, 26.0f, 1.0f);

            m_LableSoldier.text = unitdata.soldier.ToString();
            m_LableAttack.text = unitdata.attack.ToString();
            m_LableDefense.text = unitdata.defense.ToString();
            m_LableIntelligence.text = unitdata.intelligence.ToString();

            foreach (var icon in m_SpriteIcon)
            {
                icon.enabled = true;
            }

            //城主画面一覧では、ハートアイコンは非表示
            m_SpriteIine.cachedGameObject.SetActive(false);


        }
        // 部隊情報がない場合はLableSoldierがセットされてない
        else if (m_LableSoldier != null)
        {
            // 部隊情報がない場合は表示しない
            m_LableIntelligence.enabled = m_LableDefense.enabled = m_LableAttack.enabled = m_LableSoldier.enabled = false;

            foreach (var icon in m_SpriteIcon)
            {
                icon.enabled = false;
            }

            if (!bFriendCastle)
            {
                // Without unit data the label returns to scale 28, placed at (300, -8) in normal
                // lists or at (164, -20) in the friend-castle variant.
                m_LabelWaitApproval.transform.localPosition = new Vector3(300.0f, -8.0f, 0.0f);
            }
            else
            {
                m_LabelWaitApproval.transform.localPosition = new Vector3(164.0f, -20.0f, 0.0f);
            }
            m_LabelWaitApproval.transform.localScale = new Vector3(28.0f, 28.0f, 1.0f);
        }

    }
    //----------------------------------------------------------------------------
    /*!	@brief	メール用データ更新
    */
    public void UpdateData(RDHTypes.Mail data)
    {
        m_SpriteIine.cachedGameObject.SetActive(false); // 少なくともメールではハートは表示しない
        m_SpriteFavorite.gameObject.SetActive(false);   // メールではお気に入りアイコンは表示しない
        m_SpriteNew.gameObject.SetActive(false);        // メールではnewアイコンは表示しない

        // The card is created on both branches but only filled and used for ordinary senders.
        CardData card = new CardData();
        // 管理人さんからのメールの時は、pi(アイコン)が変わる
        if (data.playerId < 10)
        {
            // Player ids below 10 take the admin path: DispAdmin draws the icon, and the level
            // label is cleared instead of showing a level.
            m_Icon.DispAdmin();
            m_LabelLevel.text = string.Empty;
        }
        else
        {
            card.SetParameterByLevel((CardParam.eID)data.commanderId, data.level, data.commanderBreakCount);
            m_Icon.UpdateData(card);
            m_LabelLevel.text = "城主レベル : " + data.level;
        }

        // Unlike the friendship overload, the name is assigned as it is, with no null check.
        m_LabelName.text = data.name;

        // メールの場合は、表示を出し分けるため、
        // ラベルの文言を代入する。
        m_LabelLogin.text = "受信 : ";
        // Received time follows the same largest-unit rule as the login label, counted from the
        // mail's createdAt.
        TimeSpan span = System.DateTime.Now - data.createdAt;
        if (span.Days > 0)
        {
            m_LabelLogin.text += span.Days.ToString() + "日前";
        }
        else if (span.Hours > 0)
        {
            m_LabelLogin.text += span.Hours.ToString() + "時間前";
        }
        else
        {
            m_LabelLogin.text += span.Minutes.ToString() + "分前";
        }

        // 既読状態による表示の切り替え
        if ( data.isRead ){
            // Read mail uses sprite UI_main_mail_01 and unread mail uses UI_main_mail_00. The
            // sprite itself is visible only after SetDispState(eMail) activates it.
            m_SpriteMail.spriteName = "UI_main_mail_01";
        }else{
            m_SpriteMail.spriteName = "UI_main_mail_00";
        }

        // メールでは、戦闘部隊情報はない
        // 部隊情報がない場合はLableSoldierがセットされてない
        if (m_LableSoldier != null)
        {
            // 部隊情報がない場合は表示しない
            m_LableIntelligence.enabled = m_LableDefense.enabled = m_LableAttack.enabled = m_LableSoldier.enabled = false;

            foreach (var icon in m_SpriteIcon)
            {
                icon.enabled = false;
            }

            // Same hidden-stats layout as the friendship overload's normal case: scale 28 at (300,
            // -8).
            m_LabelWaitApproval.transform.localPosition = new Vector3(300.0f, -8.0f, 0.0f);
            m_LabelWaitApproval.transform.localScale = new Vector3(28.0f, 28.0f, 1.0f);
        }

    }

    //----------------------------------------------------------------------------
    /*!	@brief	「いいね！」用データ更新
     */
    public void UpdateData(RDHTypes.LikeHistory data)
    {
        // The like badge follows the cached friend record here too, but with no friend-castle
        // exception.
        RDHTypes.Friendship like = GlobalData.GetInstance().SearchFriendData(data.playerId);
        if(like != null)
        {
            m_SpriteIine.cachedGameObject.SetActive(like.liked);
        }
        else
        {
            m_SpriteIine.cachedGameObject.SetActive(false);
        }
        
        m_SpriteFavorite.gameObject.SetActive(false);   // お気に入りアイコンは表示しない
        m_SpriteNew.gameObject.SetActive(false);        // newアイコンは表示しない

        // Positions are reset to the default layout, so a row last laid out for the friends-top
        // list shows its badges again at x 190 and x 125.
        m_SpriteIine.transform.localPosition = IINE_ICON_DEFAULT_POS;
        m_SpriteFavorite.transform.localPosition = FAVORITE_ICON_DEFAULT_POS;

        // お気に入りアイコンのチェック
        if ( UserDataManager.Instance.GetPlayerDataManager().IsFavoriteFriend(data.playerId))
        {
            // The badge was hidden just above; this check sets its final state, so only the
            // favorite status decides it.
            m_SpriteFavorite.gameObject.SetActive(true);
        }
        else
        {
            m_SpriteFavorite.gameObject.SetActive(false);
        }


        CardData card = new CardData();
        card.SetParameterByLevel((CardParam.eID)data.commanderId, data.level, data.commanderBreakCount);
        m_Icon.UpdateData(card);

        m_LabelName.text = data.name;
        m_LabelLevel.text = "城主レベル : " + data.level;

        // 「messageが何日前」に来たデータかを明確にするためにtextを代入する
        m_LabelLogin.text = "受信 : ";
        // Same relative-time rule as the mail overload, counted from the like entry's createdAt.
        TimeSpan span = System.DateTime.Now - data.createdAt;
        if (span.Days > 0)
        {
            m_LabelLogin.text += span.Days.ToString() + "日前";
        }
        else if (span.Hours > 0)
        {
            m_LabelLogin.text += span.Hours.ToString() + "時間前";
        }
        else
        {
            m_LabelLogin.text += span.Minutes.ToString() + "分前";
        }

        // 「いいね！」では、戦闘部隊情報はない
        // 部隊情報がない場合はLableSoldierがセットされてない
        if (m_LableSoldier != null)
        {
            // 部隊情報がない場合は表示しない
            m_LableIntelligence.enabled = m_LableDefense.enabled = m_LableAttack.enabled = m_LableSoldier.enabled = false;

            foreach (var icon in m_SpriteIcon)
            {
                icon.enabled = false;
            }

            // Same hidden-stats layout as the other overloads: scale 28 at (300, -8).
            m_LabelWaitApproval.transform.localPosition = new Vector3(300.0f, -8.0f, 0.0f);
            m_LabelWaitApproval.transform.localScale = new Vector3(28.0f, 28.0f, 1.0f);
        }
    }

    //----------------------------------------------------------------------------
    /*!	@brief	リベンジ画面データ更新
     */
    public void UpdateData( RDHTypes.BattleUnitData data )
    {
        // いいね！とメールは無いが、見た目の制御に使われているため、
        // falseにする
        m_SpriteIine.cachedGameObject.SetActive(false);
        m_SpriteFavorite.gameObject.SetActive(false);
        m_SpriteNew.gameObject.SetActive(false);

        // The first deck card supplies the commander icon, so deck_cards must hold at least one
        // entry.
        CardData card = new CardData(data.deck_cards[0]);
        m_Icon.UpdateData(card);

        m_LabelName.text = data.name;
        // The level comes from playerLv here.
        m_LabelLevel.text = "城主レベル : " + data.playerLv;

        // 「最終ログインの」表示は不要に
        m_LabelLogin.text = string.Empty;

        // リベンジ部隊情報は部隊情報アイコンを非表示
        // 部隊情報がない場合はLableSoldierがセットされてない
        if (m_LableSoldier != null)
        {
            // 部隊情報がない場合は表示しない
            m_LableIntelligence.enabled = m_LableDefense.enabled = m_LableAttack.enabled = m_LableSoldier.enabled = false;

            foreach (var icon in m_SpriteIcon)
            {
                icon.enabled = false;
            }

            // Same hidden-stats layout: scale 28 at (300, -8).
            m_LabelWaitApproval.transform.localPosition = new Vector3(300.0f, -8.0f, 0.0f);
            m_LabelWaitApproval.transform.localScale = new Vector3(28.0f, 28.0f, 1.0f);
        }
    }

    //----------------------------------------------------------------------------
    /*!	@brief	表示状態を設定
    */
    public void SetDispState(eDispState state)
    {
        m_DispState = state;

        // The mail sprite is active only in the eMail state; every other state hides it.
        m_SpriteMail.gameObject.SetActive(m_DispState == eDispState.eMail);

        if (state == eDispState.eProposed)
        {
            m_LabelWaitApproval.text = "盟友申請中";
        }
        else if (state == eDispState.eApplication)
        {
            m_LabelWaitApproval.text = "承認待ち";
        }
        else if (state == eDispState.eAccepted)
        {
            m_LabelWaitApproval.text = "盟友";
        }
        else
        {
            // eNormal and eMail both leave the wait-approval text empty.
            m_LabelWaitApproval.text = string.Empty;
        }
    }

    //----------------------------------------------------------------------------
    /*!	@brief	表示状態を設定
    */
    public void SetDispState(GameServer.eFriendState state)
    {
        // The server-state overload always hides the mail sprite, since none of its cases maps to
        // eMail.
        m_SpriteMail.gameObject.SetActive(false);

        switch (state)
        {
            // None and Declined both map to eNormal with empty text. Proposing maps to eProposed
            // and Proposed maps to eApplication, each with the same text the other overload uses.
            // A value outside the five listed cases leaves both m_DispState and the text
            // unchanged.
            case GameServer.eFriendState.None:
            case GameServer.eFriendState.Declined:
                m_DispState = eDispState.eNormal;
                m_LabelWaitApproval.text = string.Empty;
                break;
            case GameServer.eFriendState.Proposing:
                m_DispState = eDispState.eProposed;
                m_LabelWaitApproval.text = "盟友申請中";
                break;
            case GameServer.eFriendState.Proposed:
                m_DispState = eDispState.eApplication;
                m_LabelWaitApproval.text = "承認待ち";
                break;
            case GameServer.eFriendState.Accepted:
                m_DispState = eDispState.eAccepted;
                m_LabelWaitApproval.text = "盟友";
                break;
        }
    }

    //----------------------------------------------------------------------------
    /*!	@brief	表示状態を取得
    */
    public eDispState GetDispState()
    {
        // Returns the last state set by either SetDispState overload, or eNormal if neither has
        // been called.
        return m_DispState;
    }

    //----------------------------------------------------------------------------
    /*!	@brief	status
     */
    public void SetActiveNew(bool bActive)
    {
        // Overrides the new badge chosen by the last UpdateData call; the next UpdateData call
        // sets it again.
        m_SpriteNew.gameObject.SetActive(bActive);
    }
}

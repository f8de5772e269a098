/*
 * Shows the detail popup for one card and reports which button the player chose. UpdateData fills
 * the labels, the two skill lines and the favorite button sprites from the CardData and its
 * CardParam master entry, and keeps the data for later clicks. Button clicks and a long press on
 * the icon store an eAnswer, which the caller polls through GetAnswer; each poll hands the answer
 * over once and resets it to eNone. The favorite button sends a server request, and its answer is
 * stored only when the response reports success. The open and close hooks reset the answer and
 * switch the blocker collider on and off.
 */
using System;

public class UnitEditDetailWindowController : CommonWindowController
{
    ////////
    // list
    ////
    public enum eAnswer
    {
        /// <summary>
        /// eNone means no choice is pending; GetAnswer returns it whenever nothing was chosen since
        /// the last poll.
        /// </summary>
        eNone,
        eFavorite,
        eDetail,
        eBack,
    }


    ////////
    // var
    ////
    private eAnswer m_Answer = eAnswer.eNone;

    /// <summary>
    /// Given the same CardData as the window, so the popup's icon is drawn by the list icon's own
    /// UpdateData.
    /// </summary>
    public UnitEditIconListButtonController m_Icon;

    public UILabel m_LabelName;
    public UILabel m_LabelRarity;
    public UILabel m_LabelLv;
    public UILabel m_LabelCost;
    public UILabel m_LabelSoldier;
    public UILabel m_LabelAttack;
    public UILabel m_LabelInteligence;
    public UILabel m_LabelDefence;
    public UILabel m_LabelBattleSkill;
    public UILabel m_LabelCastleSkill;

    public UISprite m_SpriteFavoriteButtonText;
    public UISprite m_SpriteFavoriteButtonBack;

    /// <summary>
    /// Enabled in BeforeOpen and disabled only in JustClose, so it stays on for the whole time the
    /// window is open or closing.
    /// </summary>
    public UnityEngine.Collider m_Blocker;

    /// <summary>
    /// Set by UpdateData; the favorite click reads isFavorite and managementID from it, so
    /// UpdateData must run before that button can be pressed.
    /// </summary>
    private CardData m_Data;

    /// お気に入りボタンのテキスト
    private readonly string SPRITE_NAME_BUTTON_TEXT_FAVORITE_ON = "UI_main_text_135";
    /// お気に入りボタンのテキスト
    private readonly string SPRITE_NAME_BUTTON_TEXT_FAVORITE_OFF = "UI_main_text_134";

    /// お気に入りボタンの背景
    private readonly string SPRITE_NAME_BUTTON_BACK_FAVORITE_ON = "UI_main_button_11";
    /// お気に入りボタンの背景
    private readonly string SPRITE_NAME_BUTTON_BACK_FAVORITE_OFF = "UI_main_button_13";


    ////////
    // proc
    ////
    // 表示/ユニット情報更新
    public void UpdateData(CardData data)
    {
        m_Data = data;

        CardParam.eID cardID = data.cardID;
        CardParam.Element element = CardParam.Get(cardID);

        m_Icon.UpdateData(data);

        m_LabelName.text = element.m_Name;
        // The card's rarity value is used directly as an index into CardUtil.RARITY_NAME.
        m_LabelRarity.text = CardUtil.RARITY_NAME[element.m_Rarity];
        m_LabelLv.text = data.lv.ToString();
        m_LabelCost.text = data.cost.ToString();
        m_LabelSoldier.text = data.soldier.ToString();
        m_LabelAttack.text = data.attack.ToString();
        m_LabelInteligence.text = data.inteligence.ToString();
        m_LabelDefence.text = data.defence.ToString();

        // 古戦場スキル
        if (element.m_BattleSkill1 != BattleSkillParam.eID.eInvalid)
        {
            // The shown skill entry, and so its level, is picked by the card's intelligence, so
            // two cards with the same skill ID can show different Lv values.
            BattleSkillParam.Element bsElement = BattleSkillParam.GetByIntelligence(element.m_BattleSkill1, data.inteligence);
            m_LabelBattleSkill.text = String.Format("{0} Lv.{1}", bsElement.m_Name, bsElement.m_Lv);
        }
        else
        {
            m_LabelBattleSkill.text = "なし";
        }

        // 城スキル
        m_LabelCastleSkill.text = "なし";
        
        if (element.m_PoliticsSkill1 != CitySkillParam.eID.eInvalid)
        {
            // 内政
            if ((int)element.m_PoliticsSkill1 < 10001001)
            {
                CitySkillParam.Element pSkill = CitySkillParam.GetByIntelligence(element.m_PoliticsSkill1, data.inteligence);
                if (pSkill != null)
                {
                    m_LabelCastleSkill.text = String.Format("{0} Lv.{1}", pSkill.m_Name, pSkill.m_Lv);
                }
            }
            else
            {
                // 古戦場内政
                CitySkillParam_Battle.Element pSkill = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)element.m_PoliticsSkill1, data.inteligence);
                if (pSkill != null)
                {
                    m_LabelCastleSkill.text = String.Format("{0} Lv.{1}", pSkill.m_Name, pSkill.m_Lv);
                }
 
            }
        }

        // ボタン見た目
        if( data.isFavorite )
        {
            // The back and text sprites are switched as a pair from the card's current favorite
            // state.
            m_SpriteFavoriteButtonBack.spriteName = SPRITE_NAME_BUTTON_BACK_FAVORITE_ON;
            m_SpriteFavoriteButtonText.spriteName = SPRITE_NAME_BUTTON_TEXT_FAVORITE_ON;
        }
        else
        {
            m_SpriteFavoriteButtonBack.spriteName = SPRITE_NAME_BUTTON_BACK_FAVORITE_OFF;
            m_SpriteFavoriteButtonText.spriteName = SPRITE_NAME_BUTTON_TEXT_FAVORITE_OFF;
        }

    }



    // 確認結果取得.
    public eAnswer GetAnswer()
    {
        // Read-and-reset: a second call with no new click returns eNone, so each answer is acted
        // on once.
        eAnswer answer = this.m_Answer;
        this.m_Answer = eAnswer.eNone;
        return answer;
    }


    protected override void BeforeOpen()
    {
        this.m_Answer   = eAnswer.eNone;
        this.m_Blocker.enabled = true;
    }


    protected override void BeforeClose()
    {
        this.m_Answer = eAnswer.eNone;
    }


    protected override void JustClose()
    {
        this.m_Blocker.enabled = false;
    }


    private void OnClickButton(UnityEngine.GameObject go)
    {
        // Clicks are ignored while a server request is in flight, which keeps a second favorite
        // request from being sent before the first returns.
        if (GameServer.IsCalcRequest())
        {
            return;
        }

        // Dispatch goes by GameObject name, so these strings must match the button objects' names.
        switch (go.name)
        {
            case "ButtonFavorite":
            {

                LoadingIndicater.Instance.Activate(true);
                // The request asks for the opposite of the current state (0 when the card is a
                // favorite, 1 when not) for this managementID, with dialog-based retry; the
                // indicator is switched off at the start of the callback, whatever the result.
                GameServer.Commander.Favorite((RDHBase rd) =>
                {
                    LoadingIndicater.Instance.Deactivate();

                    if (rd.IsErrorHappened() == false)
                    {
                        RDHCommanderFavorite response = (RDHCommanderFavorite)rd;
                        GameServer.eResult code = (GameServer.eResult)response.resultCode;
                        if (code == GameServer.eResult.SUCCESS)
                        {
                            // On an error or any result code other than SUCCESS no answer is
                            // stored; m_Data itself is not changed here, so the caller must
                            // refresh the display.
                            this.m_Answer = eAnswer.eFavorite;
                        }
                    }
                },

                // 通信
                // お気に入り状態の反転
                m_Data.isFavorite ? 0 : 1,
                m_Data.managementID,
                GameServer.eRetry.DialogRetry);

            }
                break;

            case "ButtonDetail":
            {
                this.m_Answer = eAnswer.eDetail;
            }
                break;

            case "ButtonBack":
            {
                this.m_Answer = eAnswer.eBack;

            }
                break;

        }

    }

    // ユニット長押し
    private void OnLongTouchIcon()
    {
        if (GameServer.IsCalcRequest())
        {
            return;
        }

        // A long press on the icon gives the same answer as the detail button.
        this.m_Answer = eAnswer.eDetail;
    }
}

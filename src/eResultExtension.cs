/*
 * Turns GameServer.eResult values into Japanese text for the player through extension methods on
 * the enum. ToMessageString asks getString for the text, whose switch holds one literal per listed
 * value, and then changes every "<br>" marker into a newline so the text shows on several lines.
 * Values the switch does not list drop out of it and get the generic communication-error sentence
 * followed by the value's integer. The class holds no state, so its methods need no set-up and can
 * be called in any order.
 */
using UnityEngine;

/// <summary>
/// Because the class and its methods are static and take this GameServer.eResult, callers can write
/// result.ToMessageString() on any eResult value.
/// </summary>
static public class eResultExtension {
	/// <summary>
	/// Replace runs after getString returns, so it also reaches the &lt;br&gt; added by the
	/// fallback at the end of getString; the ERROR text comes back as two lines, while entries
	/// without &lt;br&gt;, like SUCCESS, come back unchanged.
	/// </summary>
	static public string ToMessageString( this GameServer.eResult e ) { return getString(e).Replace("<br>", "\n"); }
	static public string ToDebugString( this GameServer.eResult e ) { return string.Empty; }
	/// <summary>
	/// Returns raw text that still holds &lt;br&gt; markers; being private, it is reached only
	/// through ToMessageString, so its text never leaves the class without the newline conversion.
	/// </summary>
	static private string getString(GameServer.eResult e) {
		// No case falls through and there is no default: a listed value returns its own literal at
		// once, and any value not listed leaves the switch and reaches the final return.
		switch(e) {
		// ERROR and UNKNOWN_ERROR share the same first sentence; ERROR asks the player to check
		// the connection instead of showing a bracketed code.
		case GameServer.eResult.ERROR: return "通信エラーが発生しました。<br>通信状況をご確認ください。";
// SUCCESS maps to a short text too, so calling ToMessageString on a success result yields a
// message rather than the fallback.
case GameServer.eResult.SUCCESS: return "成功";
case GameServer.eResult.OUTDATED: return "アプリをバージョンアップしてください。";
case GameServer.eResult.APPLYING: return "申請中アプリバージョン";
// The bracketed code in these strings is fixed text typed into the literal; nothing here derives
// it from e, so changing an enum value's number does not change what the player sees.
case GameServer.eResult.ACCESS_LIMITATION: return "お使いの通信環境ではご利用頂けません。<br>[エラーコード：3]";
case GameServer.eResult.MAINTENANCE: return "メンテナンス中です。";
case GameServer.eResult.UNAVAILABLE: return "この機能は現在使用できません。";
// From here on, results the player cannot act on mostly reuse the generic communication-error
// sentence and differ only by their bracketed code, which is then the one detail that tells such
// failures apart on screen.
case GameServer.eResult.INVALID_REQUEST_HASH: return "通信エラーが発生しました。<br>[エラーコード：101]";
case GameServer.eResult.INVALID_PARAMETERS: return "通信エラーが発生しました。<br>[エラーコード：102]";
case GameServer.eResult.INSUFFICIENT_PARAMETERS: return "通信エラーが発生しました。<br>[エラーコード：103]";
case GameServer.eResult.INVALID_JSON_SCHEMA: return "通信エラーが発生しました。<br>[エラーコード：104]";
case GameServer.eResult.DB_ERROR: return "通信エラーが発生しました。<br>[エラーコード：105]";
case GameServer.eResult.DB_SHARDING_ERROR: return "通信エラーが発生しました。<br>[エラーコード：106]";
// Results the player can act on, such as a rejected word here or the shortages below, get their
// own sentence and usually no code.
case GameServer.eResult.NG_WORD: return "このテキストは使用できません。";
case GameServer.eResult.TRANSACTION_NOT_FOUND: return "通信エラーが発生しました。<br>[エラーコード：108]";
case GameServer.eResult.TRANSACTION_ALREADY_COMMITED: return "通信エラーが発生しました。<br>[エラーコード：109]";
case GameServer.eResult.PLAYER_ALREADY_EXISTS: return "通信エラーが発生しました。<br>[エラーコード：201]";
case GameServer.eResult.PLAYER_NOT_FOUND: return "プレイヤーが存在しません。";
case GameServer.eResult.INVALID_ACCESS_TOKEN: return "ログインできませんでした。<br>[エラーコード：203]";
case GameServer.eResult.INVALID_PLAYER_IDENTITY_KIND: return "通信エラーが発生しました。<br>[エラーコード：204]";
case GameServer.eResult.INVALID_TARGET_PLAYER: return "自分を指定できません。";
case GameServer.eResult.TOWN_NOT_FOUND: return "通信エラーが発生しました。<br>[エラーコード：206]";
case GameServer.eResult.TOWN_CD_OUT_OF_RANGE: return "通信エラーが発生しました。<br>[エラーコード：207]";
case GameServer.eResult.PLAYER_BANNED: return "このユーザーは停止中です。<br>[エラーコード：208]";
// RYO_SHORTAGE, RYO_OVERFLOW and PURCHASE_RYO_OVERFLOW further down all use the same currency
// word, so their texts need to be kept in step if that word changes.
case GameServer.eResult.RYO_SHORTAGE: return "宝玉が不足しています。";
case GameServer.eResult.RYO_OVERFLOW: return "宝玉が一杯です。";
case GameServer.eResult.INVALID_RYO: return "通信エラーが発生しました。<br>[エラーコード：211]";
case GameServer.eResult.FRIEND_POINT_SHORTAGE: return "盟友ポイントが不足しています。";
case GameServer.eResult.ITEM_SHORTAGE: return "アイテムが不足しています。";
case GameServer.eResult.COMMANDER_NOT_EXIST: return "存在しない武将カードです。";
case GameServer.eResult.BUILDING_NOT_EXIST: return "存在しない建物です。";
case GameServer.eResult.SPECIALITY_NOT_EXIST: return "存在しない特産品です。";
case GameServer.eResult.ITEM_NOT_EXIST: return "存在しないアイテムです。";
case GameServer.eResult.GACHA_NOT_AVAILABLE: return "利用できないガチャです。";
case GameServer.eResult.LOGIN_REQUIRED: return "ログインしてください。";
case GameServer.eResult.FOOD_SHORTAGE: return "米が不足しています。";
case GameServer.eResult.GACHA_COUNT_EXCEEDED: return "ガチャ回数制限を超えました。";
case GameServer.eResult.GACHA_FLYING_GET_LIMIT_EXCEEDED: return "獲得数制限を超えました。";
case GameServer.eResult.GACHA_FLYING_CARD_NOT_EXIST: return "獲得できないカードです。";
case GameServer.eResult.EXCHANGE_RATE_MISMATCH: return "通信エラーが発生しました。<br>[エラーコード：224]";
case GameServer.eResult.EXTRA_TOWN_CAPACITY_MAX_EXCEEDED: return "通信エラーが発生しました。<br>[エラーコード：225]";
case GameServer.eResult.INVITATION_CODE_ALREADY_USED: return "招待コードは使用済みです。";
case GameServer.eResult.PLAYER_SAVE_NOT_EXIST: return "データが保存されていません。<br>[エラーコード：227]";
case GameServer.eResult.EXTRA_BLDGSTORAGE_CAPACITY_MAX_EXCEEDED: return "これ以上倉庫を増やせません。";
// A specific sentence can still carry a bracketed code, as here; the code then sits on its own
// line once ToMessageString converts the <br>.
case GameServer.eResult.EXTRA_BLDG_INCREASE_CAPACITY_MISMATCH: return "価格が更新されています。<br>[エラーコード：229]";
case GameServer.eResult.PLAYER_SIDE_CANT_CHANGE_UNDER_BATTLE: return "合戦参加中は変更できません。<br>[エラーコード：230]";
case GameServer.eResult.PLAYER_SAME_SIDE_SPECIFIED: return "現在の設定と同じです。<br>[エラーコード：230]";
case GameServer.eResult.PRESENT_BOX_ENTRY_NOT_FOUND: return "プレゼントが存在しません。";
case GameServer.eResult.PRESENT_BOX_ENTRY_ALREADY_TAKEN: return "プレゼントを既に受取済みです。";
case GameServer.eResult.INVALID_PRESENT_BOX_ENTRY_KIND: return "通信エラーが発生しました。<br>[エラーコード：253]";
case GameServer.eResult.TOO_MANY_PRESENT_BOX_ENTRIES: return "受取プレゼントが多すぎます。";
// The battle results below mostly carry a specific sentence and no code; they cover entry windows,
// turns, rewards, skills and deck rules.
case GameServer.eResult.BATTLE_FIELD_NOT_EXIST: return "合戦場が存在しません。";
case GameServer.eResult.BATTLE_FIELD_ENTRY_FULL: return "これ以上参加できません。";
case GameServer.eResult.BATTLE_FIELD_ENTRY_NOT_STARTED: return "エントリーは始まっていません。";
case GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED: return "エントリーは終了しています。";
case GameServer.eResult.BATTLE_MAP_NOT_EXIST: return "合戦場マップが存在しません。";
case GameServer.eResult.BATTLE_REGULATION_NOT_EXIST: return "レギュレーションが存在しません。";
case GameServer.eResult.BATTLE_FIELD_NOT_STARTED: return "合戦が始まっていません。";
case GameServer.eResult.BATTLE_FIELD_CLOSED: return "合戦は終了しています。";
case GameServer.eResult.BATTLE_NOT_MY_TURN: return "自分のターンではありません。";
case GameServer.eResult.BATTLE_UNIT_MOVE_FAILED: return "ユニットの移動に失敗しました。";
case GameServer.eResult.BATTLE_TARGET_NOT_EXIST: return "行動対象が存在しません。";
case GameServer.eResult.BATTLE_NOT_ENTRY: return "合戦にエントリーしていません。";
case GameServer.eResult.BATTLE_FIELD_NO_ENTRY: return "合戦参加者が存在しません。";
case GameServer.eResult.BATTLE_NOT_FINISHED: return "合戦が終了していません。";
case GameServer.eResult.BATTLE_REWARD_ALREADY_COLLECTED: return "合戦報酬は受取済みです。";
case GameServer.eResult.BATTLE_HISTORY_NOT_EXIST: return "合戦履歴が存在しません。";
case GameServer.eResult.BATTLE_IN_JUDGEMENT: return "合戦結果集計中です。";
case GameServer.eResult.BATTLE_ENTRY_TYPE_INCONSISTENT: return "兵科条件に合いません。";
case GameServer.eResult.BATTLE_ENTRY_UNDER_LV: return "参加可能城主ランクを満たしていません。";
case GameServer.eResult.BATTLE_ENTRY_OVER_LV: return "参加可能城主ランクを超えています。";
case GameServer.eResult.BATTLE_ENTRY_UNDER_BATTLECOUNT: return "合戦参加回数条件を満たしていません。";
case GameServer.eResult.BATTLE_ENTRY_OVER_BATTLECOUNT: return "合戦参加回数条件を超えています。";
case GameServer.eResult.BATTLE_ENTRY_CLAN_INCONSISTENT: return "所属条件に合いません。";
case GameServer.eResult.BATTLE_CONTINUE_NOT_RETIRED: return "コンティニューできません。";
case GameServer.eResult.BATTLE_SKILL_NOT_EXIST: return "スキルが存在しません。";
case GameServer.eResult.BATTLE_CANNOT_BUILDING: return "建設できません。";
case GameServer.eResult.BATTLE_UNITTYPE_CANNOT_BUILDING: return "建設できる兵種ではありません。";
case GameServer.eResult.BATTLE_CANNOT_ENTER_TOWER: return "矢倉に入れません。";
case GameServer.eResult.BATTLE_TYPE_CARD_DROP_NOT_EXIST: return "存在しない武将ドロップタイプです。";
case GameServer.eResult.BATTLE_TYPE_KOME_DROP_NOT_EXIST: return "存在しない米ドロップタイプです。";
case GameServer.eResult.BATTLE_TYPE_ZENI_DROP_NOT_EXIST: return "存在しない銭ドロップタイプです。";
case GameServer.eResult.BATTLE_SKILL_POINT_SHORTAGE: return "スキルポイントが不足しています。";
case GameServer.eResult.BATTLE_ENTRY_CANNOT_CANCEL: return "合戦をキャンセルできません。";
case GameServer.eResult.BATTLE_TURN_ENDED: return "指定のターンは終了しています。";
case GameServer.eResult.BATTLE_FIELD_ABORT: return "合戦は不成立になりました。";
case GameServer.eResult.BATTLE_ENTRY_OVER_UNITS: return "参加ユニット数制限を超えています。";
case GameServer.eResult.BATTLE_ENTRY_DECK_NOT_SPECIFIED: return "デッキが指定されていません。";
case GameServer.eResult.BATTLE_ENTRY_DECK_NOT_EXIST: return "デッキが存在しません。";
case GameServer.eResult.BATTLE_ENTRY_DECK_EMPTY: return "デッキに武将が存在しません。";
case GameServer.eResult.BATTLE_UNIT_INVALID_ID: return "ユニットIDが不正です。";
case GameServer.eResult.BATTLE_UNIT_NOT_EXIST: return "ユニットデータが存在しません。";
case GameServer.eResult.BATTLE_REWARD_NOT_COLLECTED: return "合戦報酬を受け取っていません。";
case GameServer.eResult.BATTLE_ENTRY_CANT_DUPLICATE: return "すでに合戦参加中です。";
// Within the battle block, the local-battle and internal-state results switch back to the generic
// sentence with a code.
case GameServer.eResult.BATTLE_SKILL_LV_NOT_EXIST: return "通信エラーが発生しました。<br>[エラーコード：344]";
case GameServer.eResult.BATTLE_LOCAL_PARTY_NOT_EXIST: return "通信エラーが発生しました。<br>[エラーコード：345]";
case GameServer.eResult.BATTLE_LOCAL_GET_CARDS_FAILED: return "通信エラーが発生しました。<br>[エラーコード：346]";
case GameServer.eResult.BATTLE_LOCAL_NOT_EXIST: return "通信エラーが発生しました。<br>[エラーコード：347]";
case GameServer.eResult.BATTLE_ALREADY_HIT_THE_ENEMY: return "すでに他の部隊が衝突した敵部隊です。";
case GameServer.eResult.BATTLE_FIELD_TURN_ADVANCE_PROCESSING: return "通信エラーが発生しました。<br>[エラーコード：349]";
case GameServer.eResult.BATTLE_BUILDING_UNIT_INVALID_ID: return "通信エラーが発生しました。<br>[エラーコード：350]";
case GameServer.eResult.BATTLE_DECK_USING_IN_SEARCH: return "デッキは探索に使用中です";
case GameServer.eResult.BATTLE_CITY_SKILL_NOT_EXIST: return "指定の内政合戦スキルが無い";
case GameServer.eResult.BATTLE_CITY_SKILL_LV_NOT_EXIST: return "指定の内政合戦スキルレベルが存在しない";
case GameServer.eResult.BATTLE_STATUS_CHANGE_SEALSKILL: return "封印スキルが設定されているのにスキルを使ったのでsetactできない";
case GameServer.eResult.BATTLE_UNIT_MOVE_COLLIDED: return "夜戦で他のユニットに衝突した";
// One of the few specific texts split by its own <br>; after conversion the second line asks the
// player to rebuild their units.
case GameServer.eResult.BATTLE_ENTRY_DECK_COST_OVER: return "コストオーバーしている部隊があります。<br>部隊を組みなおしてください。";
// Commander card and deck results follow, mostly as specific sentences; only the level-experience
// case near the end of the group shows the generic sentence with a code.
case GameServer.eResult.COMMANDER_MANAGEID_NOT_EXIST: return "指定されたカードを持っていません。";
case GameServer.eResult.COMMANDER_DECK_CANT_MODIFY_UNDER_BATTLE: return "合戦中はデッキを変更できません。";
case GameServer.eResult.COMMANDER_DECK_NOT_EXIST: return "デッキデータが存在しません。";
case GameServer.eResult.COMMANDER_PROTECTED: return "お気に入りの武将は指定できません。";
case GameServer.eResult.COMMANDER_INVALID_RARITY: return "不正なレアリティです。";
case GameServer.eResult.COMMANDER_INVALID_ID: return "不正なカードIDです。";
case GameServer.eResult.COMMANDER_NEED_LIMITBREAK: return "合成には限界突破が必要です。";
case GameServer.eResult.COMMANDER_LV_MAX: return "レベル上限です。";
case GameServer.eResult.COMMANDER_CANT_ADD_BASECARD: return "ベースと同じカードを合成できません。";
case GameServer.eResult.COMMANDER_ALREADY_ASSIGNED: return "既にデッキに使用中です。";
case GameServer.eResult.EXTRA_COMMANDER_CAPACITY_MAX_EXCEEDED: return "追加カード所持上限数を超えています。";
case GameServer.eResult.COMMANDER_UNUSABLE_ADDCARD: return "合成できないカードがあります。";
case GameServer.eResult.COMMANDER_LESS_CARD_LIMITBREAK: return "限界突破カードが不足しています。";
case GameServer.eResult.COMMANDER_DECK_MAIN_EMPTY: return "メインデッキが設定されていません。";
case GameServer.eResult.COMMANDER_DECK_LEADER_UNASSIGNED: return "リーダー武将が設定されていません。";
case GameServer.eResult.COMMANDER_MAX_COUNT: return "武将カード所持上限数オーバーです。";
case GameServer.eResult.COMMANDER_DECK_CANT_MODIFY_UNDER_SEARCH: return "探索中のデッキは変更できません";
case GameServer.eResult.COMMANDER_LV_EXP_UNKNOWN: return "通信エラーが発生しました。<br>[エラーコード：418]";
case GameServer.eResult.EXTRA_DECK_CAPACITY_MAX_EXCEEDED: return "デッキ上限数を超えています。";
// Friendship and mail results mix generic texts with codes for state errors and specific sentences
// for limits the player can see, such as full friend lists.
case GameServer.eResult.INVALID_FRIENDSHIP_STATE: return "通信エラーが発生しました。<br>[エラーコード：501]";
case GameServer.eResult.FRIENDSHIP_NOT_FOUND: return "通信エラーが発生しました。<br>[エラーコード：502]";
case GameServer.eResult.FRIENDSHIP_MAX_COUNT_EXCEEDED: return "盟友数が上限です。";
case GameServer.eResult.MAIL_NOT_FOUND: return "手紙が見つかりません。";
case GameServer.eResult.LIKE_ALREADY_SENT: return "すでにいいねを送信済みです。";
case GameServer.eResult.FRIENDSHIP_PROPOSAL_MAX_COUNT_EXCEEDED: return "相手の盟友申請数を超えています。";
case GameServer.eResult.EXTRA_FRIEND_CAPACITY_MAX_EXCEEDED: return "自分の盟友申請数を超えています。";
case GameServer.eResult.FRIEND_NOT_FOUND: return "盟友が存在しません。";
case GameServer.eResult.FRIENDSHIP_TARGET_MAX_COUNT_EXCEEDED: return "相手の盟友数が上限です。";
case GameServer.eResult.MAIL_TOO_LONG: return "手紙が長すぎます。";
// The <br> here becomes a line break in the middle of the sentence, not before a code.
case GameServer.eResult.MAIL_DESTINATION_NOT_FRIEND: return "相手が盟友ではないため<br>手紙を送れませんでした。";
// Connection and store purchase failures all show the generic sentence with a code, so the player
// sees the same wording whether the network or a store check failed.
case GameServer.eResult.CURL_CONNECTION_TIMEOUT: return "通信エラーが発生しました。<br>[エラーコード：601]";
case GameServer.eResult.CURL_CONNETION_ERROR: return "通信エラーが発生しました。<br>[エラーコード：602]";
case GameServer.eResult.APP_STORE_ERROR: return "通信エラーが発生しました。<br>[エラーコード：603]";
case GameServer.eResult.GOOGLE_PLAY_ERROR: return "通信エラーが発生しました。<br>[エラーコード：604]";
case GameServer.eResult.APP_STORE_INVALID_RECEIPT: return "通信エラーが発生しました。<br>[エラーコード：605]";
case GameServer.eResult.GOOGLE_PLAY_INVALID_STATUS: return "通信エラーが発生しました。<br>[エラーコード：606]";
case GameServer.eResult.SHOP_ITEM_NOT_FOUND: return "通信エラーが発生しました。<br>[エラーコード：607]";
case GameServer.eResult.RALBENOR_ERROR: return "通信エラーが発生しました。<br>[エラーコード：608]";
case GameServer.eResult.PURCHASE_RYO_OVERFLOW: return "宝玉をこれ以上購入できません。";
// The mission, merchant, notice and promotion results that follow use specific sentences without
// codes.
case GameServer.eResult.MISSION_ALREADY_CLEARED: return "クリア済みのミッションです。";
case GameServer.eResult.MISSION_NOT_CLEARED: return "ミッションをクリアしていません。";
case GameServer.eResult.MISSION_ALREADY_POSTED_SNS: return "すでに投稿済みです。";
case GameServer.eResult.MISSION_POST_INVALID: return "投稿先指定が不正です。";
case GameServer.eResult.MISSION_NOT_EXIST: return "ミッションが存在しません。";
case GameServer.eResult.MISSION_REWARD_ALREADY_COLLECTED: return "報酬をすでに受け取っています。";
case GameServer.eResult.MERCHANT_NOT_AVAILABLE: return "貿易商が存在しません。";
case GameServer.eResult.NOTICE_NOT_FOUND: return "お知らせが存在しません。";
case GameServer.eResult.NOTICE_ALREADY_READ: return "確認済みです。";
case GameServer.eResult.PROMOTION_CODE_NOT_FOUND: return "コードが存在しません。";
case GameServer.eResult.PROMOTION_CODE_ALREADY_USED: return "コードは使用済みです。";
// Here too a <br> splits the sentence itself, giving a two-line message.
case GameServer.eResult.PROMOTION_CODE_OF_SAME_CAMPAIGN: return "同じキャンペーンのコードは<br>これ以上使用できません。";
case GameServer.eResult.PROMOTION_CAMPAIGN_NOT_OPEN: return "キャンペーン期間外です。";
case GameServer.eResult.PROMOTION_CAMPAIGN_ALREADY_OPEN:  return "テスト用コードです。";
// Storage results all use the generic sentence and differ only by their code.
case GameServer.eResult.BUILDING_STORAGE_NOT_EMPTY: return "通信エラーが発生しました。<br>[エラーコード：771]";
case GameServer.eResult.BUILDING_STORAGE_EMPTY: return "通信エラーが発生しました。<br>[エラーコード：772]";
case GameServer.eResult.BUILDING_STORAGE_INVALID_PARAMETER: return "通信エラーが発生しました。<br>[エラーコード：773]";
case GameServer.eResult.BUILDING_STORAGE_INVALID_SLOT: return "通信エラーが発生しました。<br>[エラーコード：774]";
case GameServer.eResult.BUILDING_STORAGE_NOT_EXIST: return "通信エラーが発生しました。<br>[エラーコード：775]";
case GameServer.eResult.BUILDING_STORAGE_DIFFERENT_EXIST: return "通信エラーが発生しました。<br>[エラーコード：776]";
case GameServer.eResult.BUILDING_STORAGE_FULL: return "通信エラーが発生しました。<br>[エラーコード：777]";
// Search results keep a bracketed code even when their sentence is specific, so every search
// message ends with a code line; the area mismatch and missing prize cases fall back to the
// generic sentence.
case GameServer.eResult.SEARCH_DECK_USING_IN_SEARCH: return "デッキは探索に使用中です。<br>[エラーコード：781]";
case GameServer.eResult.SEARCH_DECK_USING_IN_BATTLE: return "デッキは合戦に使用中です。<br>[エラーコード：782]";
case GameServer.eResult.SEARCH_AREA_NOT_EXIST: return "探索先が存在しません。<br>[エラーコード：783]";
case GameServer.eResult.SEARCH_FINISHED: return "探索は既に完了しています。<br>[エラーコード：784]";
case GameServer.eResult.SEARCH_NOT_EXIST: return "探索は行われていません。<br>[エラーコード：785]";
case GameServer.eResult.SEARCH_AREA_NOT_CLEARED: return "探索の成功履歴がありません。<br>[エラーコード：786]";
case GameServer.eResult.SEARCH_AREA_ALREADY_POSTED_SNS: return "すでに投稿済みです。<br>[エラーコード：787]";
case GameServer.eResult.SEARCH_POST_INVALID: return "投稿先指定が不正です。<br>[エラーコード：788]";
case GameServer.eResult.SEARCH_DEPTH_MAX: return "これ以上継続できません。<br>[エラーコード：789]";
case GameServer.eResult.SEARCH_NOT_FINISHED: return "まだ探索が終了していません。<br>[エラーコード：790]";
case GameServer.eResult.SEARCH_AREA_MISMATCH: return "通信エラーが発生しました。<br>[エラーコード：791]";
case GameServer.eResult.SEARCH_CANT_SKIP: return "探索は既に完了しています。<br>[エラーコード：792]";
case GameServer.eResult.SEARCH_SUCCEEDED: return "探索は終了しています。<br>[エラーコード：793]";
case GameServer.eResult.SEARCH_FAILED: return "探索は失敗しています。<br>[エラーコード：794]";
case GameServer.eResult.SEARCH_PRIZE_NOT_FOUND: return "通信エラーが発生しました。<br>[エラーコード：795]";
// Check-in results return to specific sentences without codes.
case GameServer.eResult.CHECKIN_INTERVAL: return "連続してチェックインできません。";
case GameServer.eResult.CHECKIN_SNS_REWARD_FAILED: return "投稿報酬を獲得できませんでした。";
// UNKNOWN_ERROR keeps a fixed code in its literal, unlike the fallback below, which prints the
// enum's integer.
case GameServer.eResult.UNKNOWN_ERROR: return "通信エラーが発生しました。<br>[エラーコード：999]";

		}
		// Reached only by values with no case above; the integer of e is appended after <br>, so
		// an unlisted value of 1234 comes out of ToMessageString as the generic sentence on one
		// line and 1234 on the next, without brackets.
		return "通信エラーが発生しました。<br>" + ((int)e);
	}
}

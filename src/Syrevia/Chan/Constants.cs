/*
 * Gives the Chắn table one name for each key of the server's data objects, so reads and writes
 * share a single spelling. Only the string values matter on the wire: a constant may be renamed
 * freely, but editing a value makes the client look up or send a different key from the one it
 * uses now.
 */
namespace Syrevia.Chan
{
    /// <summary>
    /// Keys of the Chắn table's server messages. The names follow the keys the other tables spell
    /// out ("userName", "isReady", "message", ...); the table itself also reads "message" by name.
    /// </summary>
    public static class Constants
    {
        // Table options, read from the room state and the round start.
        public const string USER_VAR_CO_GA = "coGa";
        public const string USER_VAR_HUONG_DAN = "huongDan";
        public const string USER_VAR_U417 = "u417";

        /// <summary>
        /// Parameter keys follow, in ordinal order of constant name rather than of value, so search
        /// by the string when matching a server field.
        /// </summary>
        public const string PARS_AN_GA = "anGa";
        public const string PARS_AUDIO = "audio";
        public const string PARS_AUDIO_LIST = "audioList";
        public const string PARS_CARDS_REMAIN = "cardsRemain";
        public const string PARS_CARD_IN_HAND = "cardInHand";
        public const string PARS_CARD_LEFT = "cardLeft";
        public const string PARS_CARD_LEFT_CHIU = "cardLeftChiu";
        public const string PARS_CARD_RIGHT = "cardRight";
        /// <summary>
        /// The key carries a user prefix that the constant name drops; PARS_PLAYER_ID and the sex
        /// and star keys likewise differ from their names.
        /// </summary>
        public const string PARS_CASH_AFFECT = "userCashAffect";
        public const string PARS_CURRENT_PLAYER = "currentPlayer";
        public const string PARS_DISPLAY_NAME = "displayName";
        public const string PARS_ERROR_MESSAGE = "errorMessage";
        public const string PARS_ERROR_PLAYER = "errorPlayer";
        public const string PARS_EXP_EARN = "expEarn";
        public const string PARS_GAME_CASH = "gameCash";
        /// <summary>
        /// By the enum's comment this number is cast to GAME_FINISH_TYPE, so 0 means a winning hand
        /// and 1 the stock running out.
        /// </summary>
        public const string PARS_GAME_FINISH_TYPE = "gameFinishType";
        public const string PARS_GAME_STATE = "gameState";
        public const string PARS_GOP_GA = "gopGa";
        public const string PARS_IS_LEAVE = "isLeave";
        public const string PARS_IS_LEVEL_UP = "isLevelUp";
        public const string PARS_IS_READY = "isReady";
        public const string PARS_LAST_CMD = "lastCmd";
        public const string PARS_LAST_WINNER = "lastWinner";
        public const string PARS_LEVEL = "level";
        public const string PARS_LIST_CA = "listCa";
        public const string PARS_LIST_CHAN = "listChan";
        /// <summary>
        /// These keys match by name the four parallel lists XuongU_Manager.LoadListItems takes:
        /// entry i of each describes one combo, and the order values sort the rows.
        /// </summary>
        public const string PARS_LIST_CUOC_ID = "listCuocId";
        public const string PARS_LIST_CUOC_MAX_COUNT = "listCuocMaxCount";
        public const string PARS_LIST_CUOC_ORDER = "listCuocOrder";
        public const string PARS_LIST_CUOC_TITLE = "listCuocTitle";
        public const string PARS_LIST_NOC = "listNoc";
        public const string PARS_LIST_PLAYER = "listPlayer";
        public const string PARS_LIST_U = "listU";
        /// <summary>
        /// The class summary notes that the table also spells this key out, so a new value here
        /// would not reach those reads.
        /// </summary>
        public const string PARS_MESSAGE = "message";
        public const string PARS_PLAYER_GOP_GA = "playerGopGa";
        public const string PARS_PLAYER_ID = "userID";
        public const string PARS_PLAYER_INDEX = "playerIndex";
        /// <summary>
        /// Cast to PLAYER_STATE in its declared order, e.g. 3 is TURN.
        /// </summary>
        public const string PARS_PLAYER_STATE = "playerState";
        public const string PARS_PRE_PLAYER = "prePlayer";
        public const string PARS_QUICK_CHAT_LIST = "quickChatList";
        public const string PARS_THIEN_U = "thienU";
        public const string PARS_TIEN_GA = "tienGa";
        public const string PARS_TIME_REMAIN = "timeRemain";
        public const string PARS_TIME_WAITING = "timeWaiting";
        public const string PARS_TOTAL_PLAYER = "totalPlayer";
        public const string PARS_TURNING_CARD = "turningCard";
        public const string PARS_USER_AVATAR = "userAvatar";
        public const string PARS_USER_CASH = "userCash";
        public const string PARS_USER_NAME = "userName";
        public const string PARS_USER_SEX = "sex";
        public const string PARS_USER_STAR = "star";
        public const string PARS_U_TREO_TRANH = "uTreoTranh";
        public const string PARS_VIP_ID = "vipID";
        public const string PARS_XEP_PLAYER = "xepPlayer";
    }
}

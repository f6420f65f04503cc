namespace Syrevia.Chan
{
    /// <summary>
    /// The 25 kinds of card, four copies each: card id / 4 is the kind, in this order. Chi chi is
    /// alone; then each numeral from nhị to cửu in the three suits văn (VAWN), vạn (VAJN) and sách
    /// (SACH), spelled as typed in Telex.
    /// </summary>
    public enum CARD_NAME
    {
        CHI_VAWN,
        NHI_VAWN, NHI_VAJN, NHI_SACH,
        TAM_VAWN, TAM_VAJN, TAM_SACH,
        TU_VAWN, TU_VAJN, TU_SACH,
        NGU_VAWN, NGU_VAJN, NGU_SACH,
        LUC_VAWN, LUC_VAJN, LUC_SACH,
        THAT_VAWN, THAT_VAJN, THAT_SACH,
        BAT_VAWN, BAT_VAJN, BAT_SACH,
        CUU_VAWN, CUU_VAJN, CUU_SACH
    }

    /// <summary>
    /// What the player whose turn it is may do; the server's number is cast to it: take the card
    /// on the table or draw (GET), take the drawn card or let it go (OPEN), claim the card with
    /// the three of its kind in hand (CHIU), throw (TURN), wait for a declared win (CHO_U), and the
    /// winner choosing the winning combos (WAIT_RESULT).
    /// </summary>
    public enum PLAYER_STATE
    {
        GET,
        OPEN,
        CHIU,
        TURN,
        CHO_U,
        WAIT_RESULT
    }

    /// <summary>How a round ended, cast from the server's number: a winning hand, or the stock ran out (a draw).</summary>
    public enum GAME_FINISH_TYPE
    {
        U,
        HET_NOC
    }
}

namespace Syrevia.SamLoc
{
    /// <summary>
    /// The table's phase. The server's gameState number is cast to it, so the order is the server's:
    /// the phases shared with Tiến lên keep its numbers (waiting for more people, waiting to start,
    /// playing, finished), then the Sâm declaration after the deal.
    /// </summary>
    public enum GameState
    {
        CHO_THEM_NGUOI,
        CHO_CHOI,
        DANG_CHOI,
        KET_THUC,
        CHO_BAO_SAM
    }

    /// <summary>
    /// The shape of a play: RAC junk (or a single card), NGANG cards of one rank, DOC a straight.
    /// </summary>
    public enum PairType
    {
        RAC,
        NGANG,
        DOC
    }

    /// <summary>Where a card is: in this client's hand, or played and no longer needed.</summary>
    public enum CardState
    {
        IN_USER,
        NO_NEED
    }
}

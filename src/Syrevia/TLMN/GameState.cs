namespace Syrevia.TLMN
{
    /// <summary>
    /// The table's phase. The server's gameState number is cast to it, so the order is the server's:
    /// waiting for more people, waiting to start, playing, finished.
    /// </summary>
    public enum GameState
    {
        CHO_THEM_NGUOI,
        CHO_CHOI,
        DANG_CHOI,
        KET_THUC
    }

    /// <summary>
    /// The shape of a play: RAC junk (or a single card), NGANG cards of one rank, DOC a straight,
    /// DOI_THONG a run of consecutive pairs.
    /// </summary>
    public enum PairType
    {
        RAC,
        NGANG,
        DOC,
        DOI_THONG
    }

    /// <summary>Where a card is: in this client's hand, or played and no longer needed.</summary>
    public enum CardState
    {
        IN_USER,
        NO_NEED
    }
}

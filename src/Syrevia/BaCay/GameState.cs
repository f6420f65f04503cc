namespace Syrevia.BaCay
{
    /// <summary>
    /// The table's phase, as the server numbers it (gameState): between rounds, drawing the banker,
    /// betting, revealing or folding in turn.
    /// </summary>
    public enum GameState
    {
        CHO_CHOI,
        BOC_CAI,
        DAT_CUOC,
        DANG_CHOI
    }
}

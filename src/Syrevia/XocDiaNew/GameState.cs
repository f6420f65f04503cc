namespace Syrevia.XocDiaNew
{
    /// <summary>The phases of a round, as the server numbers them (gameState).</summary>
    public enum GameState
    {
        // Players bet on the sides; a player may become or stop being the banker.
        DAT_CUOC,
        // The banker opens the bowl, balances, sells or concedes a side; players buy or add to it.
        CAI_LUA_CHON,
        // The bowl is open and the result shown, until the next round's bets.
        KET_THUC
    }
}

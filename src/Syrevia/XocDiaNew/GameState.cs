namespace Syrevia.XocDiaNew
{
    /// <summary>The phases of a round that the table's buttons act in.</summary>
    public enum GameState
    {
        // Players bet on the sides; a player may become or stop being the banker.
        DAT_CUOC,
        // The banker opens the bowl, balances, sells or concedes a side; players buy or add to it.
        CAI_LUA_CHON
    }
}

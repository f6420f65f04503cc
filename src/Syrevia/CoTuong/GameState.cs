namespace Syrevia.CoTuong
{
    /// <summary>
    /// The Cờ Tướng table's phase. The server's gameState number is cast to it, so the order is the
    /// server's: waiting for more people, waiting to start, playing, finished.
    /// </summary>
    public enum GameState
    {
        CHO_THEM_NGUOI,
        CHO_CHOI,
        DANG_CHOI,
        KET_THUC
    }
}

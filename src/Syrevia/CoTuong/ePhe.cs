namespace Syrevia
{
    // Shared by Cờ Tướng and Cờ Úp: the Cờ Úp files name these types without importing Syrevia.CoTuong.

    /// <summary>
    /// A side, as the server numbers it: none (an empty cell, a Cờ Tướng spectator, the winner of
    /// a draw), red, black, and a Cờ Úp spectator.
    /// </summary>
    public enum ePhe
    {
        KHONG_CO,
        DO,
        DEN,
        XEM
    }

    /// <summary>
    /// A piece type, as the server numbers it; KHONG_CO is an empty cell, or a piece taken face down
    /// whose identity this client is not shown. The names are the pieces' object names.
    /// </summary>
    public enum eQuanCo
    {
        KHONG_CO,
        TUONG,
        SY,
        TINH,
        XE,
        PHAO,
        MA,
        TOT
    }
}

namespace Syrevia.CoUp
{
    /// <summary>A seat at the Cờ Úp table: Cờ Tướng's seat.</summary>
    public class Player : CoTuong.Player
    {
    }
}

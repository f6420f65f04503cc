namespace Syrevia.CoUp
{
    /// <summary>The chariot of Cờ Úp: Cờ Tướng's rule, read on the Cờ Úp board.</summary>
    public class Xe : CoTuong.Xe
    {
    }
}

namespace Syrevia
{
    /// <summary>How a seat's message is styled: a win, cash earned during play, a loss, or plain.</summary>
    public enum PlayerAffectType
    {
        WIN,
        EARN_CASH,
        LOSE,
        NOTHING
    }
}

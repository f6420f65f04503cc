namespace Syrevia.Chan
{
    /// <summary>A card that passed through a seat in the round, and how.</summary>
    public class CardHistory
    {
        /// <summary>TURN: the card was turned up from the stock by this seat.</summary>
        public enum HISTORY
        {
            TURN
        }

        public int CardId;
        public HISTORY Type;

        public CardHistory(int cardId, HISTORY type)
        {
            CardId = cardId;
            Type = type;
        }
    }
}

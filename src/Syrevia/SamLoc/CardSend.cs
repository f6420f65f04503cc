/*
 * Groups a card number with a target player number and an IndexOfPhom value.
 */
namespace Syrevia.SamLoc
{
    public class CardSend
    {
        public int CardToSend;
        public int SendToNoPlayer;
        public int IndexOfPhom;

        /// <summary>
        /// The empty constructor sets all three fields to -1.
        /// </summary>
        public CardSend()
        {
            CardToSend = -1;
            SendToNoPlayer = -1;
            IndexOfPhom = -1;
        }

        public CardSend(int cardtosend, int sendtoplayer, int indexofphom)
        {
            CardToSend = cardtosend;
            SendToNoPlayer = sendtoplayer;
            IndexOfPhom = indexofphom;
        }

        /// <summary>
        /// Joins the fields with commas, for example 5, 2, 0.
        /// </summary>
        public override string ToString()
        {
            return CardToSend + ", " + SendToNoPlayer + ", " + IndexOfPhom;
        }
    }
}

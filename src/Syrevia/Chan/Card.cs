using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Chan
{
    /// <summary>
    /// One of the 100 cards of the Chắn table, or the stock's back (DockCard). Its id alone gives
    /// its kind, numeral and face, so a copy given an id can be read at once.
    /// </summary>
    public class Card : MonoBehaviour
    {
        // The face, drawn from the card's kind; it rises while the card is selected.
        public SpriteRenderer Face;
        // The countdown ring over the card in play: full at 1, hidden at 0.
        public Image ProgressTimer;
        // Only the fanned cards of this client's hand answer a tap.
        public bool CanSelect;

        private const float SelectedRise = 0.5f;
        private int cardId;
        private bool wasSelected;

        public int CardId
        {
            get { return cardId; }
            set
            {
                cardId = value;
                Face.sprite = Resources.Load<Sprite>("Sprites/Chan/" + GetName.ToString().ToLower());
            }
        }

        /// <summary>The kind: the four copies of a kind have the ids 4k to 4k + 3.</summary>
        public CARD_NAME GetName
        {
            get { return (CARD_NAME)(cardId / 4); }
        }

        /// <summary>The numeral, the same in every suit: 1 for chi chi, 2 (nhị) to 9 (cửu) for the others.</summary>
        public int CardValue
        {
            get
            {
                int kind = cardId / 4;
                return kind == 0 ? 1 : (kind - 1) / 3 + 2;
            }
        }

        public bool WasSelected
        {
            get { return wasSelected; }
            set
            {
                wasSelected = value;
                Face.transform.localPosition = new Vector3(0, value ? SelectedRise : 0, 0);
            }
        }

        /// <summary>
        /// A tap on a card of the hand makes it the one selected to throw, the rest of the hand
        /// dropped; a tap on the selected card drops it.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            if (!CanSelect)
            {
                return;
            }
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            bool select = !wasSelected;
            foreach (int id in gameManager.ListPlayers[0].CardInHand)
            {
                gameManager.ListCards[id].GetComponent<Card>().WasSelected = false;
            }
            WasSelected = select;
        }
    }
}

using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.TLMN
{
    /// <summary>
    /// One of the 52 cards of the table: face sprites derived from cardNumber, paired sorting
    /// orders, a tap that selects it for the next play, and coroutine-driven moves.
    /// </summary>
    public class Card : MonoBehaviour
    {
        public SpriteRenderer So, HoaNho, HoaTo, Anh, Border;

        private int _cardNumber;
        private int _orderInLayer;

        public CardState cardState;

        public bool inUser;
        public bool wasSelected;

        Coroutine _coroutine;

        public int cardNumber
        {
            get
            {
                return _cardNumber;
            }
            set
            {
                _cardNumber = value;
                LoadCard();
            }
        }

        public int orderInLayer
        {
            get
            {
                return _orderInLayer;
            }
            set
            {
                _orderInLayer = value;
                // The base sprite takes the even slot and every face layer the odd slot above it, so
                // two cards with adjacent orders never interleave their layers.
                GetComponent<SpriteRenderer>().sortingOrder = value * 2;
                So.sortingOrder = value * 2 + 1;
                HoaNho.sortingOrder = value * 2 + 1;
                HoaTo.sortingOrder = value * 2 + 1;
                Anh.sortingOrder = value * 2 + 1;
                Border.sortingOrder = value * 2 + 1;
            }
        }

        /// <summary>
        /// Rank is ceil(cardNumber / 4), folded back by 13 above 13 (A and 2). Within a rank the codes
        /// rise in the game's suit order, spades, clubs, diamonds, hearts: cardNumber % 4 gives 1 bich,
        /// 2 tep, 3 ro, 0 co. For example 9 is the three of spades, 60 the two of hearts.
        /// </summary>
        void LoadCard()
        {
            string sChat = string.Empty;
            string sMau = string.Empty;
            switch (_cardNumber % 4)
            {
                case 1:
                    sChat = "bich";
                    sMau = "den";
                    break;
                case 2:
                    sChat = "tep";
                    sMau = "den";
                    break;
                case 3:
                    sChat = "ro";
                    sMau = "do";
                    break;
                case 0:
                    sChat = "co";
                    sMau = "do";
                    break;
            }

            int row = (int)Math.Ceiling((float)_cardNumber / 4);
            if (row > 13)
            {
                row -= 13;
            }

            string sSo;
            switch (row)
            {
                case 1:
                    sSo = "at" + sMau;
                    break;
                case 11:
                    sSo = "j" + sMau;
                    break;
                case 12:
                    sSo = "q" + sMau;
                    break;
                case 13:
                    sSo = "k" + sMau;
                    break;
                default:
                    sSo = row + sMau;
                    break;
            }

            Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai");
            So.sprite = sprites.FirstOrDefault(p => p.name.Equals(sSo));
            HoaNho.sprite = sprites.FirstOrDefault(p => p.name.Equals(sChat + "be"));
            // Below the jack a large suit pip; jack, queen and king show the face picture instead.
            if (row < 11)
            {
                HoaTo.sprite = sprites.FirstOrDefault(p => p.name.Equals(sChat + "to"));
            }
            else
            {
                Anh.sprite = sprites.FirstOrDefault(p => p.name.Equals("quan" + sSo));
            }
        }

        /// <summary>
        /// A tap on a card of this client's hand selects it or drops it from the selection. Taps
        /// are ignored while the chat panel is open over the table.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            ChatManager chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            if (!inUser || chatManager._panelContent.activeSelf)
            {
                return;
            }

            SelectCardForThrow();
        }

        /// <summary>
        /// Toggles this card's selection. The play buttons are enabled only on this seat's turn while
        /// playing, and stay enabled while another card is still selected.
        /// </summary>
        private void SelectCardForThrow()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            bool myTurn = gameManager._noPlayer == gameManager._curNoPlayer && gameManager._gameState == GameState.DANG_CHOI;
            wasSelected = !wasSelected;
            gameManager.MoveUserCardToPos(0);

            bool anySelected = gameManager._players[0].CardInHand.Any(c => gameManager._cards[c - 9].GetComponent<Card>().wasSelected);
            if (anySelected && myTurn)
            {
                gameManager._btnBoChon.SetActive(true);
                gameManager._btnDanhBai.GetComponent<Button>().interactable = true;
            }
            else if (!anySelected)
            {
                gameManager._btnBoChon.SetActive(false);
                gameManager._btnDanhBai.GetComponent<Button>().interactable = false;
            }
        }

        /// <summary>Moves the card there over about a second; a new move cancels the one running.</summary>
        public void MoveCard(Vector3 newPos, Vector3 newScale)
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            _coroutine = StartCoroutine(moveCard(newPos, newScale));
        }

        private IEnumerator moveCard(Vector3 newPos, Vector3 newScale)
        {
            float timeSinceStarted = 0f;
            while (true)
            {
                timeSinceStarted += Time.deltaTime;
                // The lerp factor is the time elapsed, so the card arrives after about one second.
                transform.position = Vector3.Lerp(transform.position, newPos, timeSinceStarted);
                transform.localScale = Vector3.Lerp(transform.localScale, newScale, timeSinceStarted);
                if (transform.position == newPos)
                {
                    yield break;
                }
                yield return null;
            }
        }
    }
}

/*
 * A playing-card object in the scene. Setting its number picks the suit from the number modulo 4
 * and the rank from the number divided by 4 rounded up, then loads the matching sprites, and its
 * layer order keeps the face parts drawn just above the card base. For cards in the user's hand,
 * the mouse handlers tell a short move from a long one: a release within 0.8 world units toggles
 * selection for throwing, and a longer drag reorders the first player's CardInHand list. Both then
 * ask the GameManager to lay out the hand again. MoveCard animates the card to a target position
 * and scale, and can destroy it on arrival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.SamLoc
{
    public class Card : MonoBehaviour
    {

        Vector3 screenPoint;
        Vector3 offset;
        Vector3 curScreenPoint;
        Vector3 curPosition;

        /// <summary>
        /// Position when the mouse went down; OnMouseUp compares it with the release point to
        /// choose between selecting and swapping.
        /// </summary>
        Vector3 oldPosition;

        /// <summary>
        /// These renderers sit one sorting step above the card base. So shows the rank sprite,
        /// HoaNho the small suit sprite, HoaTo the large suit sprite for ranks below 11, and Anh
        /// the sprite for ranks 11 to 13.
        /// </summary>
        public SpriteRenderer So, HoaNho, HoaTo, Anh, Border;

        private int _cardNumber;
        private int _orderInLayer;

        public CardState cardState;

        /// <summary>
        /// Recomputed on every mouse-down from the chat panel; while that panel is open, all tap
        /// and drag handling is skipped.
        /// </summary>
        private bool CanSelect = true;

        /// <summary>
        /// Only cards with inUser set react to the mouse at all.
        /// </summary>
        public bool inUser;
        /// <summary>
        /// Toggled by a short tap, and cleared on every card of the hand by SwapCard.
        /// </summary>
        public bool wasSelected;

        /// <summary>
        /// Holds the running move animation, so a new MoveCard can stop it first.
        /// </summary>
        Coroutine _coroutine;

        public int cardNumber
        {
            get
            {
                return _cardNumber;
            }
            set
            {
                // Setting the number reloads the sprites at once; there is no range check here.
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
                // Each card uses two sorting orders: the base on value*2 and every part on
                // value*2+1. For example, order 3 puts the base on 6 and the parts on 7, so a card
                // at order 4 (base 8) covers all of them.
                _orderInLayer = value;
                GetComponent<SpriteRenderer>().sortingOrder = value * 2;//base
                So.sortingOrder = value * 2 + 1;//so
                HoaNho.sortingOrder = value * 2 + 1;
                HoaTo.sortingOrder = value * 2 + 1;
                Anh.sortingOrder = value * 2 + 1;
                Border.sortingOrder = value * 2 + 1;
            }
        }

        void LoadCard()
        {
            string sChat = string.Empty;
            string sMau = string.Empty;
            // The suit comes from the remainder: 0 and 3 give black suits and 1 and 2 give red
            // ones. The colour also forms part of the rank sprite's name.
            switch (_cardNumber % 4)
            {
                case 0://Bich
                    sChat = "bich";
                    sMau = "den";
                    break;
                case 1://Co
                    sChat ="co";
                    sMau = "do";
                    break;
                case 2://Ro
                    sChat = "ro";
                    sMau = "do";
                    break;
                case 3://Tep
                    sChat = "tep";
                    sMau = "den";
                    break;
            }

            // The rank is the number divided by 4 rounded up: 9 gives ceil(2.25)=3, and 52 gives
            // 13.
            int row = (int)Math.Ceiling((float)_cardNumber / 4);

            // Numbers above 52 wrap back once, so 53 gives rank 14 and then 1, an ace.
            if(row > 13)
            {
                row -= 13;
            }
            string sSo = string.Empty;
            switch (row)
            {
                case 1:
                    sSo = $"at{sMau}";
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    sSo = $"{row}{sMau}";
                    break;
                case 11:
                    sSo = $"j{sMau}";
                    break;
                case 12:
                    sSo = $"q{sMau}";
                    break;
                case 13:
                    sSo = $"k{sMau}";
                    break;
            }

            // Each lookup loads the whole quanbai sprite sheet and picks a sprite by exact name,
            // giving null when no name matches. Card 9 has remainder 1 and rank 3, so it looks up
            // 3do, cobe and coto.
            So.sprite = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai").FirstOrDefault(p => p.name.Equals(sSo));
            HoaNho.sprite = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai").FirstOrDefault(p => p.name.Equals(sChat + "be"));
            // Ranks 1 to 10 use the large suit sprite. Ranks 11 to 13 use a sprite named quan plus
            // the rank text, such as quankden for card 52.
            if (row < 11)
            {
                HoaTo.sprite = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai").FirstOrDefault(p => p.name.Equals(sChat + "to"));
            }
            else
            {
                Anh.sprite = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai").FirstOrDefault(p => p.name.Equals("quan" + sSo));
            }
        }

        private void OnMouseDown()
        {
            // The tag lookup must find a ChatManager; an open chat panel blocks both selecting and
            // dragging.
            ChatManager chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            if (chatManager._panelContent.activeSelf == true) { 
                CanSelect = false;
            }
            else
            {
                CanSelect = true;
            }

            if (inUser == false || CanSelect == false)
            {
                return;
            }

            oldPosition = transform.position;
            // Keeping the card's screen depth and the offset from card to pointer lets the drag
            // move the card without snapping its centre to the pointer.
            screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
            offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
        }

        private void OnMouseDrag()
        {
            if (inUser == false || CanSelect == false)
            {
                return;
            }

            //Set layer order for current card draged
            if (orderInLayer != 999)
            {
                orderInLayer = 999;
            }

            curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
            transform.position = curPosition;
        }

        private void OnMouseUp()
        {
            if (inUser == false || CanSelect == false)
            {
                return;
            }
            // Uses the pointer position saved by the last drag frame.
            curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;

            // Both axis differences must be at most 0.8 world units. A move of 0.5 right and 0.3
            // down selects the card; a move of 1.2 left swaps it.
            if (
                ((oldPosition.x <= curPosition.x && oldPosition.x + 0.8f >= curPosition.x) || (oldPosition.x >= curPosition.x && oldPosition.x - 0.8f <= curPosition.x)) &&
                ((oldPosition.y <= curPosition.y && oldPosition.y + 0.8f >= curPosition.y) || (oldPosition.y >= curPosition.y && oldPosition.y - 0.8f <= curPosition.y))
                )
            {
                //Select Card
                SelectCardForThrow();
            }
            else
            {
                //Swap Card
                SwapCard();
            }
        }

        private void SelectCardForThrow()
        {
            // Each selection change calls MoveUserCardToPos(0) before the buttons are updated. The
            // throw buttons are enabled only on this player's turn while the state is DANG_CHOI.
            var gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            if (!wasSelected)
            {
                //Selected
                wasSelected = true;
                gameManager.MoveUserCardToPos(0);
                if (gameManager._noPlayer == gameManager._curNoPlayer && gameManager._gameState == GameState.DANG_CHOI)
                {
                    gameManager._btnBoChon.SetActive(true);
                    gameManager._btnDanhBai.GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                //UnSelected
                wasSelected = false;
                gameManager.MoveUserCardToPos(0);

                //keep buttons enabled while any other card is still selected
                for (int i = 0; i < gameManager._players[0].CardInHand.Count; i++)
                {
                    var cardNumber = gameManager._players[0].CardInHand[i];
                    // Card objects are found by number minus 9, so card 9 is _cards[0].
                    var card = gameManager._cards[cardNumber - 9].GetComponent<Card>();
                    if (card.wasSelected)
                    {
                        if (gameManager._noPlayer == gameManager._curNoPlayer && gameManager._gameState == GameState.DANG_CHOI)
                        {
                            gameManager._btnBoChon.SetActive(true);
                            gameManager._btnDanhBai.GetComponent<Button>().interactable = true;
                        }
                        return;
                    }
                }

                // Reached only when no card in the hand is still selected.
                gameManager._btnBoChon.SetActive(false);
                gameManager._btnDanhBai.GetComponent<Button>().interactable = false;
            }
        }

        /// <summary>
        /// Moves the dragged card into the slot of a card it overlaps. The scan runs from the right
        /// end when the card was dragged left and from the left end otherwise. Only the first
        /// overlap counts, so the overlapped card nearest the scan's starting end wins.
        /// </summary>
        private void SwapCard()
        {
            int firstIndex = -1;
            int firstCardNumber = -1;
            int secondIndex = -1;
            bool ok = false;
            var gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

            int cardInHandCount = gameManager._players[0].CardInHand.Count;
            if (oldPosition.x > curPosition.x)
            {
                for (int i = cardInHandCount - 1; i >= 0; i--)
                {
                    var cardNumber = gameManager._players[0].CardInHand[i];
                    var card = gameManager._cards[cardNumber - 9].GetComponent<Card>();

                    //stop all cards was selected for throwing
                    if (card.wasSelected)
                    {
                        card.wasSelected = false;
                    }

                    // The dragged card is matched by GameObject name. Every other card is tested
                    // for overlap with the dragged card's bounds at its dropped position.
                    if (name == card.name)
                    {
                        firstIndex = i;
                        firstCardNumber = cardNumber;
                    }
                    else
                    {
                        var sourceRec = gameObject.GetComponent<Renderer>().bounds;

                        if (sourceRec.Intersects(card.gameObject.GetComponent<Renderer>().bounds) && ok == false)
                        {
                            secondIndex = i;
                            ok = true;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < cardInHandCount; i++)
                {
                    var cardNumber = gameManager._players[0].CardInHand[i];
                    var card = gameManager._cards[cardNumber - 9].GetComponent<Card>();

                    //stop all cards was selected for throwing
                    if (card.wasSelected)
                    {
                        card.wasSelected = false;
                    }

                    if (name == card.name)
                    {
                        firstIndex = i;
                        firstCardNumber = cardNumber;
                    }
                    else if (gameObject.GetComponent<Renderer>().bounds.Intersects(card.gameObject.GetComponent<Renderer>().bounds) && ok == false)
                    {
                        secondIndex = i;
                        ok = true;
                    }
                }
            }


            //change CardInHand
            if (ok)
            {
                // Shifts the cards between the two slots by one and drops the dragged card into
                // the target slot. With hand a,b,c,d, dragging a onto c gives b,c,a,d, and
                // dragging d onto b gives a,d,b,c.
                if (firstIndex < secondIndex)
                {
                    for (int i = firstIndex; i < secondIndex; i++)
                    {
                        gameManager._players[0].CardInHand[i] = gameManager._players[0].CardInHand[i + 1];
                    }
                    gameManager._players[0].CardInHand[secondIndex] = firstCardNumber;
                }
                else
                {
                    for (int i = firstIndex; i > secondIndex; i--)
                    {
                        gameManager._players[0].CardInHand[i] = gameManager._players[0].CardInHand[i - 1];
                    }
                    gameManager._players[0].CardInHand[secondIndex] = firstCardNumber;
                }
            }

            // Runs even when no overlap was found, so the hand is laid out again with its order
            // unchanged but all selections cleared.
            gameManager.MoveUserCardToPos(0);

        }

        public void MoveCard(Vector3 newPos, Vector3 newScale, bool isDestroy)
        {
            // Stopping the previous animation first keeps two coroutines from pulling the same
            // transform.
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            _coroutine = StartCoroutine(moveCard(newPos, newScale, isDestroy));
        }
        private IEnumerator moveCard(Vector3 newPos, Vector3 newScale, bool isDestroy)
        {
            float timeSinceStarted = 0f;
            while (true)
            {
                // The blend factor grows with elapsed seconds, and each step starts from the
                // current position, so the card eases in. Once the factor reaches 1, Lerp returns
                // the target exactly, so the loop ends after about one second at the latest.
                timeSinceStarted += Time.deltaTime;
                transform.position = Vector3.Lerp(transform.position, newPos, timeSinceStarted);
                transform.localScale = Vector3.Lerp(transform.localScale, newScale, timeSinceStarted);

                //When Card is reached at target position -> END
                if (transform.position == newPos)
                {
                    // SetActive(false) hides the card at once, because Destroy only removes the
                    // object at the end of the frame.
                    if (isDestroy)
                    {                       
                        gameObject.SetActive(false);
                        Destroy(gameObject);
                    }
                    yield break;
                }

                yield return null;
            }
        }

    }
}

/*
 * Renders one playing card with a front and a back and lets the player reveal it. Setting
 * cardNumber picks the front's suit and rank sprites, or hides the card for negative numbers. The
 * card is revealed either by Flip, which runs a two-step squash-and-grow animation, or by dragging
 * the back off the front in Update. _isFlip is shared by both paths: once set, Flip and all mouse
 * input are ignored until cardNumber is set to a negative or a different number.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Syrevia.BaCay
{
    public class Card : MonoBehaviour
    {
        private Vector3 screenPoint;
        /// <summary>
        /// World-space distance from the pointer to the back when a drag starts; MouseDrag adds it
        /// back so the back keeps its grab point.
        /// </summary>
        private Vector3 offset;
        private Vector3 curScreenPoint;
        private Vector3 curPosition;

        private bool isDragging = false;

        /// <summary>
        /// When false, Update ignores the mouse, so the card can't be dragged open.
        /// </summary>
        public bool _canFlip = true;

        public Transform cardFront;
        public Transform cardBack;

        private int _cardNumber = 0;
        public bool _isFlip = false;
        
        private Vector3 cardScale = Vector3.one;

        public int cardNumber
        {
            get
            {
                return _cardNumber;
            }
            set
            {
                // A negative number hides the card without changing the stored number.
                if (value < 0)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);

                    // Assigning the number already shown returns here, before _isFlip is cleared,
                    // so a flipped card stays flipped and its face scales stay as they are.
                    if (_cardNumber == value)
                        return;

                    cardBack.localScale = cardScale;
                    cardFront.localScale = cardScale;
                    
                    _cardNumber = value;
                    _loadCard();
                }

                _isFlip = false;
            }
        }

        public bool isTransparent
        {
            set
            {
                Color c = Color.white;

                // With transparency on, a card numbered above zero shows its front by squashing
                // the back to zero width and dims the front's four images. Any other card keeps
                // the dimmed back in view and squashes the front.
                if (value)
                {
                    c.a = 0.5f;
                    if (cardNumber > 0)
                    {
                        cardBack.localScale = new Vector3(0f, cardScale.y);
                        for (int i = 0; i < 4; i++)
                        {
                            cardFront.GetChild(i).GetComponent<Image>().color = c;
                        }
                    }
                    else
                    {
                        cardBack.GetComponent<Image>().color = c;
                        cardFront.localScale = new Vector3(0f, cardScale.y);
                    }
                }
                else
                {
                    // Clearing transparency restores full alpha only; face scales set by the true
                    // branch are left as they are.
                    c.a = 1f;
                    cardBack.GetComponent<Image>().color = c;
                    for (int i = 0; i < 4; i++)
                    {
                        cardFront.GetChild(i).GetComponent<Image>().color = c;
                    }
                }
            }
        }

        public void MoveCard()
        {
            // The current position is remembered as the target. The card then jumps to the
            // Stilt-tagged object at 0.2 scale and animates back over 0.5 s, so it appears to be
            // dealt from there.
            Vector3 newPos = transform.position;
            transform.localScale = new Vector3(0.2f, 0.2f);
            RectTransform stiltRT = GameObject.FindGameObjectWithTag("Stilt").GetComponent<RectTransform>();
            transform.position = stiltRT.position;
            StartCoroutine(Commons.MoveObjectToPos(gameObject, newPos, cardScale, 0.5f, true, false));
        }

        public void Flip()
        {
            if (_isFlip)
                return;

            // Snaps a partly dragged back onto the front and ends the drag before the animation,
            // so the flip happens in place.
            cardBack.position = cardFront.position;
            isDragging = false;
            _isFlip = true;

            StartCoroutine(_flip());
        }

        private IEnumerator _flip()
        {
            // timeCount grows by twice the frame time, so each half of the flip reaches
            // fracJourney 1 after 0.25 s of real time. First the back narrows to zero width, then
            // the front widens to full.
            float timeOpen = 0.5f;
            float timeCount = 0;

            cardBack.localScale = cardScale;
            cardFront.localScale = new Vector3(0f, cardScale.y);
            Vector3 newScale = new Vector3(0f, cardScale.y);
            
            while (true)
            {
                timeCount += Time.deltaTime * 2;
                float fracJourney = timeCount / timeOpen;
                // Clamping to 1 makes the Lerp land exactly on the end scale, which the break test
                // compares against.
                if (fracJourney > 1f)
                    fracJourney = 1f;
                
                cardBack.localScale = Vector3.Lerp(cardScale, newScale, fracJourney);

                if (cardBack.localScale.x == 0)
                    break;
                yield return null;
            }

            timeCount = 0;
            while (true)
            {
                timeCount += Time.deltaTime * 2;
                float fracJourney = timeCount / timeOpen;
                if (fracJourney > 1f)
                    fracJourney = 1f;
                cardFront.localScale = Vector3.Lerp(newScale, cardScale, fracJourney);

                if (cardFront.localScale.x == cardScale.x)
                    break;
                yield return null;
            }
        }
       
        private void _loadCard()
        {
            // Suit is the number modulo 4, and rank is ceil(n / 4), reduced by 13 when above 13.
            // For example, 5 gives suit 1 ("bich", "den") and rank ceil(1.25) = 2, so the sprite
            // is "2den"; 4 gives suit 0 and rank 1, so "atdo".
            int suit = _cardNumber % 4;

            string sChat = string.Empty;
            string sColor = string.Empty;
            switch (suit)
            {
                case 0:
                    sChat = "ro";
                    sColor = "do";
                    break;
                case 1:
                    sChat = "bich";
                    sColor = "den";
                    break;
                case 2:
                    sChat = "tep";
                    sColor = "den";
                    break;
                case 3:
                    sChat = "co";
                    sColor = "do";
                    break;
            }
            int rank = (int)Math.Ceiling(_cardNumber / 4f);
            if(rank > 13)
            {
                rank -= 13;
            }
            string sSo = string.Empty;
            switch (rank)
            {
                case 1:
                    sSo = string.Format("at{0}", sColor);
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
                    sSo = string.Format("{0}{1}", rank, sColor);
                    break;
                case 11:
                    sSo = string.Format("j{0}", sColor);
                    break;
                case 12:
                    sSo = string.Format("q{0}", sColor);
                    break;
                case 13:
                    sSo = string.Format("k{0}", sColor);
                    break;
            }

            // Child 0 gets the rank sprite and child 1 the small suit sprite. Names must match
            // exactly within the "quanbai" sheet; a missing name leaves the sprite null.
            Image imgCardNumber = cardFront.GetChild(0).GetComponent<Image>();
            imgCardNumber.sprite = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai").FirstOrDefault(p => p.name.Equals(sSo));
            Image imgCardChat = cardFront.GetChild(1).GetComponent<Image>();
            imgCardChat.sprite = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai").FirstOrDefault(p => p.name.Equals(sChat + "be"));

            Image imgCardTo = cardFront.GetChild(2).GetComponent<Image>();
            Image imgCardBig = cardFront.GetChild(3).GetComponent<Image>();
            // Ranks below 11 put the large suit sprite in child 2 and a one-pixel sprite in child
            // 3. Ranks 11 to 13 swap that, putting a "quan"-prefixed rank sprite in child 3.
            if(rank < 11)
            {
                imgCardTo.sprite = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai").FirstOrDefault(p => p.name.Equals(sChat + "to"));
                imgCardBig.sprite = Resources.Load<Sprite>("Sprites/Background/1pixel");
            }
            else
            {
                imgCardTo.sprite = Resources.Load<Sprite>("Sprites/Background/1pixel");
                imgCardBig.sprite = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai").FirstOrDefault(p => p.name.Equals("quan" + sSo));
            }
        }

        void Update()
        {
            if (_isFlip || !_canFlip)
                return;

            // A press only starts a drag when the pointer, in world space, lies within the back's
            // world corners (v[0] bottom-left, v[2] top-right).
            if (Input.GetMouseButtonDown(0))
            {
                RectTransform rt = cardBack.GetComponent<RectTransform>();

                Vector3 screenPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3[] v = new Vector3[4];

                rt.GetWorldCorners(v);

                if (screenPoint.x >= v[0].x && screenPoint.x < v[2].x && screenPoint.y >= v[0].y && screenPoint.y < v[2].y)
                {
                    MouseDown();
                }
            }
            else if (Input.GetMouseButton(0))
            {
                // GetMouseButton is also true on the press frame, but the else-if chain means
                // dragging starts on the next frame. On the release frame GetMouseButton is false,
                // so the third branch is reached.
                if (isDragging)
                {
                    MouseDrag();
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (isDragging)
                {
                    MouseUp();
                }
            }
        }

        private void MouseDown()
        {
            isDragging = true;

            Vector3 screenPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition); 
            
            offset = cardBack.transform.position - screenPoint;
        }

        private void MouseDrag()
        {
            Vector3 screenPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            cardBack.position = screenPoint + offset;
        }

        private void MouseUp()
        {
            isDragging = false;

            float w = cardFront.GetComponent<RectTransform>().rect.size.x;
            float h = cardFront.GetComponent<RectTransform>().rect.size.y;

            // If the back is dropped within half the front's width and half its height of the
            // front, the drag is abandoned and the back stays where it lies. For example, with a
            // front 100 wide, moving the back 60 to the right exceeds 50 and reveals the card.
            if (Math.Abs(cardBack.localPosition.x - cardFront.localPosition.x) <= w / 2)
            {
                if (Math.Abs(cardBack.localPosition.y - cardFront.localPosition.y) <= h / 2)
                {
                    return;
                }
            }

            // A reveal by drag is instant: the back is squashed to zero width and snapped back
            // onto the front, with no animation.
            _isFlip = true;
            cardBack.localScale = new Vector3(0.0f, cardScale.y, 1f);
            cardBack.position = cardFront.position;
        }

    }
}

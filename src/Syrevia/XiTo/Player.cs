/*
 * Drives one seat at a card table: up to five card slots, a total-bet badge whose coin sprite
 * depends on the bet relative to the game's cash, and an action label that appears briefly.
 * SetPlayerExtraInfo fills the cards, bet and action in one call, and ClearGameInfo and Leave
 * reset them. Awake must run before totalBet is first set, because the setter writes to the Text
 * and Image children that Awake caches. Action labels are shown by a coroutine that hides the
 * label again after two seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrevia.BaCay;
using Syrevia.Lieng;
namespace Syrevia.XiTo
{
    public class Player : BasePlayer
    {
        public Card[] cardsArray;

        public GameObject TotalBet;
        private Text _txtTotalBet;
        private Image _imgTotalBet;

        public Image imgAction;

        public Image progressTimer;

        public int NoPlayer = 0; //noPlayer

        /// <summary>
        /// A value of -1 means no bet is shown; the setter hides the badge for any negative value.
        /// </summary>
        private double _totalBet = -1;

        public double totalBet
        {
            get { return _totalBet; }
            set
            {
                // A negative value only hides the badge and leaves _totalBet untouched, so the old
                // amount stays as the starting point of the next count animation.
                if (value < 0)
                {
                    TotalBet.SetActive(false);
                }
                else
                {
                    TotalBet.SetActive(true);
                    // The animation counts from the previous _totalBet, so it has to start before
                    // the field is overwritten on the next line.
                    StartCoroutine(Commons.CurrencyChange(_txtTotalBet, _totalBet, value, 1, true));
                    _totalBet = value;
                    GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
                    double cash = gameManager.GameCash;
                    // The ratio picks the coin sprite: for example, a bet of 500 with GameCash 100
                    // gives a rate of 5.
                    double rate = _totalBet / cash;
                    _imgTotalBet.sprite = Commons.GetCoinSprite(rate);
                }
            }
        }

        private ActionType _actionType;

        public ActionType actionType
        {
            get
            {
                return _actionType;
            }

            set
            {
                _actionType = value;
                // The enum value is cast to an index into TEN_ACTION, so the enum order must match
                // that array; an empty entry shows nothing.
                StartCoroutine(_showAction(Constants.TEN_ACTION[(int)value]));
            }
        }

        public string Action
        {
            set
            {
                StartCoroutine(_showAction(value));
            }
        }

        void Awake()
        {
            _txtTotalBet = TotalBet.transform.GetChild(0).GetComponent<Text>();
            _imgTotalBet = TotalBet.transform.GetChild(1).GetComponent<Image>();
        }

        public void SetPlayerExtraInfo(int noPlayer, List<int> cardList, double totalBet, ActionType action)
        {
            NoPlayer = noPlayer;
            // There are always exactly five slots: cards past the fifth are ignored, and slots
            // without a card get -1.
            for (int i = 0; i < 5; i++)
            {
                if (i < cardList.Count)
                {
                    cardsArray[i].cardNumber = cardList[i];
                    // Only the first card is marked transparent, and only when its number is
                    // positive.
                    if (i == 0 && cardList[i] > 0)
                    {
                        cardsArray[i].isTransparent = true;
                    }
                }
                else
                {
                    cardsArray[i].cardNumber = -1;
                }
            }
            // Both assignments go through the property setters, so a negative total hides the
            // badge and the action starts its two-second label.
            this.totalBet = totalBet;
            this.actionType = action;
        }

        public void ClearGameInfo()
        {
            for (int i = 0; i < 5; i++)
            {
                cardsArray[i].cardNumber = -1;
            }
            this.progressTimer.fillAmount = 0;
            this.totalBet = -1;
        }

        public override void Leave()
        {
            // The seat number -1 marks the seat as vacated before the card, timer and bet state is
            // cleared.
            NoPlayer = -1;
            this.ClearGameInfo();
            base.Leave();
        }

        IEnumerator _showAction(string msg)
        {
            // An empty message ends the coroutine at once and leaves the label as it was.
            if (msg.Length == 0)
            {
                yield break;
            }
            else
            {
                imgAction.gameObject.SetActive(true);
                Text txtActionMsg = imgAction.GetComponentInChildren<Text>();
                txtActionMsg.text = msg;
                txtActionMsg.color = new Color32(255, 255, 255, 255);
                imgAction.GetComponentInChildren<Outline>().effectColor = new Color32(178, 71, 0, 255);
                // The label stays visible for two seconds and is then hidden, whatever message it
                // holds by then.
                yield return new WaitForSeconds(2f);
                imgAction.gameObject.SetActive(false);
            }
        }
    }
}

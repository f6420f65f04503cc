/*
 * Drives one seat's display in a three-card game: its cards, running bet with a coin icon, action
 * label, hand score and turn timer. SetPlayerExtraInfo applies server-style state in one call,
 * filling the card slots, bet, action enum and a label chosen from neighbouring seats via the
 * tagged GameManager. The label and score each animate in a coroutine, started from the Action
 * setter and ShowScore. ClearGameInfo and Leave reset the seat; GetPairType and GetScore classify
 * and count a hand from card numbers, whose face value is ceil(number / 4).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrevia.BaCay;

namespace Syrevia.Lieng
{
    public class Player : BasePlayer
    {
        /// <summary>
        /// Exactly three slots are read and written by index 0..2, so the array needs at least
        /// three entries.
        /// </summary>
        public Card[] cardsArray;
        public GameObject TotalBet;
        private Text _txtTotalBet;
        private Image _imgTotalBet;
        public Image imgAction;
        public Text txtScore;
        public Image progressTimer;
        /// <summary>
        /// A value of zero or below marks the seat as empty: Leave sets -1 and the next-player
        /// lookup in SetPlayerExtraInfo skips such seats.
        /// </summary>
        public int NoPlayer;

        private ActionType _actionType;
        public ActionType actionType { get { return _actionType; } set { _actionType = value; } }
        
        private double _totalBet = -1f;
        public double totalBet
        {
            get { return _totalBet; }
            // A negative value only hides the bet display and returns, leaving the stored amount
            // as it was. Otherwise the text animation starts from the old amount before it is
            // overwritten, so the assignment must stay after StartCoroutine.
            set
            {
                if (value < 0)
                {
                    TotalBet.SetActive(false);
                    return;
                }

                TotalBet.SetActive(true);
                StartCoroutine(Commons.CurrencyChange(_txtTotalBet, _totalBet, value, 1, true));
                _totalBet = value;

                GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
                double gameCash = gameManager.GameCash;
                // The bet-to-table-cash ratio picks the coin sprite; a GameCash of zero gives
                // infinity or NaN in double division rather than an exception.
                double rate = _totalBet / gameCash;
                _imgTotalBet.sprite = Commons.GetCoinSprite(rate);
            }
        }

        public string Action
        {
            // Write-only: each assignment starts a new label animation, and an empty string hides
            // the label.
            set { StartCoroutine(_showAction(value)); }
        }

        public bool isUpBo
        {
            set
            {
                for(int i = 0; i < 3; i++)
                {
                    cardsArray[i].isTransparent = value;
                }
            }
        }

        /// <summary>
        /// The totalBet setter uses these cached children (child 0 text, child 1 image), so it must
        /// not run before Awake.
        /// </summary>
        private void Awake()
        {
            _txtTotalBet = TotalBet.transform.GetChild(0).GetComponent<Text>();
            _imgTotalBet = TotalBet.transform.GetChild(1).GetComponent<Image>();
        }

        public void SetPlayerExtraInfo(int noPlayer, List<int> cardList, double totalBet, ActionType action)
        {
            this.NoPlayer = noPlayer;
            
            // Missing cards are written as -1, so a shorter list clears the remaining slots.
            for (int i = 0; i < 3; i++)
            {
                if (i < cardList.Count)
                    cardsArray[i].cardNumber = cardList[i];
                else
                    cardsArray[i].cardNumber = -1;
            }
            this.totalBet = totalBet;
            actionType = action;

            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();


            if (action == ActionType.THEO)
            {
                // Raising over the table cash shows the action name plus the excess, e.g. totalBet
                // 500 with GameCash 200 shows the name and 300.
                if(gameManager.playerTo && totalBet - gameManager.GameCash > 0)
                {
                    Action = Constants.TEN_ACTION[(int)actionType] + " " + Commons.GetFriendlyNumber(totalBet - gameManager.GameCash);
                }
                else
                {
                    // find next vao
                    int index = gameManager.GetPlayerIndex(NoPlayer);
                    int noVao = index + 1;
                    // Past the last seat or on an empty seat the search falls back to index 0.
                    if (noVao >= gameManager._players.Length || gameManager._players[noVao].NoPlayer <= 0)
                        noVao = 0; // to get next Vao is next Dep Bai
                    ActionType nextAction = gameManager._players[noVao].actionType;
                    // Index 0 or a neighbour that has not acted yet gives "NHƯỜNG TỐ"; any other
                    // neighbour gives "SO BÀI".
                    if (noVao == 0 || nextAction == ActionType.CHUA_LAM_GI) // next dep bai
                    {
                        Action = "NHƯỜNG TỐ";
                    }
                    else //next vao
                    {
                        Action = "SO BÀI";
                    }
                }
                
            }
            else if (action == ActionType.TO)
            {
                Action = Constants.TEN_ACTION[(int)actionType] + " " + Commons.GetFriendlyNumber(totalBet - gameManager.GameCash);
            }
            else
            {
                Action = Constants.TEN_ACTION[(int)action];
            }

            // Card transparency is set on every call, so only an UP_BO action leaves the cards
            // transparent.
            if (action == ActionType.UP_BO)
                isUpBo = true;
            else
                isUpBo = false;
        }

        public void ClearGameInfo()
        {
            for(int i = 0; i < 3; i++)
            {
                cardsArray[i].cardNumber = -1;
            }
            isUpBo = false;
            progressTimer.fillAmount = 0;
            // Sets a negative bet, which hides the display through the setter without changing the
            // stored amount.
            totalBet = -1f;
        }

        public override void Leave()
        {
            // Cleared before the base call so this seat already reads as empty.
            NoPlayer = -1;
            ClearGameInfo();
            base.Leave();
        }

        public void ShowScore(List<int> cardInHand)
        {
            StartCoroutine(_showScore(cardInHand));
        }

        IEnumerator _showAction(string msg)
        {
            imgAction.gameObject.SetActive(true);
            Text txtAction = imgAction.GetComponentInChildren<Text>();
            txtAction.text = msg;
            // The label is shown before this check so an empty message ends with it hidden.
            if(msg == string.Empty)
            {
                imgAction.gameObject.SetActive(false);
                yield break;
            }
            float timeShow = 0.5f;
            float timeCount = 0;

            txtAction.transform.localScale = new Vector3(0, 1);
            while (true)
            {
                timeCount += Time.deltaTime;
                float fracJourney = timeCount / timeShow;

                // Clamping makes the Lerp land exactly on Vector3.one, which the exact x == 1 test
                // below relies on to end the loop.
                if (fracJourney > 1)
                    fracJourney = 1;

                txtAction.transform.localScale = Vector3.Lerp(new Vector3(0, 1), Vector3.one, fracJourney);

                Color color;
                // The colour is picked by substring of the message and reapplied each frame.
                if (msg.Contains("Úp bỏ"))
                    color = Color.white;
                else if (msg.Contains("Theo"))
                    color = Color.green;
                else if(msg.Contains("điểm"))
                    color = new Color32(220, 249, 94, 255);
                else
                    color = Color.yellow;
                txtAction.color = color;

                if (txtAction.transform.localScale.x == 1)
                    break;

                yield return null;
            }

        }

        IEnumerator _showScore(List<int> cardInHand)
        {
            // A null hand leaves the score text untouched.
            if (cardInHand == null)
                yield break;

            PairType pairType = GetPairType(cardInHand);
            txtScore.gameObject.SetActive(true);
            switch (pairType)
            {
                case PairType.DIEM:
                    txtScore.text = GetScore(cardInHand) + " điểm";
                    txtScore.color = new Color32(141, 211, 240, 255);
                    break;
                case PairType.ANH:
                    txtScore.text = Constants.TEN_PAIR[(int)pairType];
                    txtScore.color = new Color32(35, 240, 37, 255);
                    break;
                case PairType.LIENG:
                    txtScore.text = Constants.TEN_PAIR[(int)pairType];
                    txtScore.color = new Color32(220, 249, 94, 255);
                    break;
                case PairType.LIENG_DONG_CHAT:
                    txtScore.text = Constants.TEN_PAIR[(int)pairType];
                    txtScore.color = new Color32(255, 238, 0, 255);
                    break;
                case PairType.SAP:
                    txtScore.text = Constants.TEN_PAIR[(int)pairType];
                    txtScore.color = new Color32(255, 13, 13, 255);
                    break;
            }

            float timeShow = 0.5f;
            float timeCount = 0;

            txtScore.transform.localScale = new Vector3(0, 1);
            while (true)
            {
                timeCount += Time.deltaTime;
                float fracJourney = timeCount / timeShow;

                if (fracJourney > 1)
                    fracJourney = 1;

                txtScore.transform.localScale = Vector3.Lerp(new Vector3(0, 1), Vector3.one, fracJourney);

                // After the 0.5 s grow the score stays visible for 3 seconds, then hides.
                if (txtScore.transform.localScale.x == 1)
                {
                    yield return new WaitForSeconds(3f);
                    txtScore.gameObject.SetActive(false);
                    yield break;
                }
                yield return null;
            }
        }

        int GetScore(List<int> cardList)
        {
            int tong = 0;
            for (int i = 0; i < cardList.Count; i++)
            {
                // Face value is ceil(n / 4): values 1 to 9 add themselves, 10 to 13 add nothing,
                // above 13 adds 1. Cards 5, 9, 36 give 2 + 3 + 9 = 14, so the score is 4.
                if ((int)System.Math.Ceiling(cardList[i] / 4.0f) < 10)
                    tong += (int)System.Math.Ceiling(cardList[i] / 4.0f);
                else if ((int)System.Math.Ceiling(cardList[i] / 4.0f) > 13)
                    tong += 1;
            }
            tong = tong % 10;
            return tong;
        }

        PairType GetPairType(List<int> cardList)
        {
            List<int> sortList = new List<int>(cardList);
            // The copy is sorted so the caller's list keeps its order; with ascending card numbers
            // the face values ascend too.
            sortList.Sort();
            List<int> cardValueList = GetListValue(sortList);
            // Indexes 0..2 are read directly, so the hand needs at least three cards. Equal first
            // and last values after sorting means all three match.
            if (cardValueList[0] == cardValueList[2])
                return PairType.SAP;
            else if ((sortList[0] + 4 == sortList[1] && sortList[1] + 4 == sortList[2])
                || (sortList[0] + 4 == sortList[1] && (sortList[2] - 52 + 4 == sortList[0])))
                return PairType.LIENG_DONG_CHAT;
            else if ((cardValueList[0] + 1 == cardValueList[1] && cardValueList[1] + 1 == cardValueList[2]) //3 4 5
                || cardValueList[0] + 1 == cardValueList[1] && (cardValueList[2] - 13 + 1 == cardValueList[0]))
                return PairType.LIENG;
            else if (cardValueList[0] > 10 && cardValueList[0] <= 13 && cardValueList[1] > 10 && cardValueList[1] <= 13 && cardValueList[2] > 10 && cardValueList[2] <= 13)
                return PairType.ANH;
            return PairType.DIEM;
        }

        List<int> GetListValue(List<int> cardList)
        {
            List<int> cardValueList = new List<int>();
            for (int i = 0; i < cardList.Count; i++)
            {
                // Each card number maps to ceil(n / 4), so numbers 1 to 4 give 1 and 49 to 52 give
                // 13.
                int value = (int)System.Math.Ceiling(cardList[i] / 4.0f);
                cardValueList.Add(value);
            }
            return cardValueList;
        }

    }
}

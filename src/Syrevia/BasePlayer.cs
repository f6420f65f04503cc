using System.Collections;
using Sfs2X.Entities;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// A seat at a game table.
    /// </summary>
    public class BasePlayer : MonoBehaviour
    {
        public Text txtCash;

        /// <summary>Empties the seat.</summary>
        public virtual void Leave()
        {
            UserName = string.Empty;
            txtCash.text = string.Empty;
            gameObject.SetActive(false);
        }

        public Text txtDisplayName;
        public Image imgAvatar;
        // Shown while the seat is ready for the next round.
        public GameObject imgReady;
        // Labels over the seat for a round's message and for a cash change; each shows a while.
        public Text txtAffect;
        public Text txtCashAffect;

        private bool isReady;

        public string UserName { get; protected set; }

        public string UserAvatar { get; protected set; }

        /// <summary>The table's currency: "KMK" cash is the UserCash variable, any other UserCash_S.</summary>
        public string CurrencyCode { get; set; }

        private double userCash;

        public double UserCash
        {
            get { return userCash; }
            set
            {
                userCash = value;
                txtCash.text = Commons.GetFriendlyNumber(value);
            }
        }

        public bool IsReady
        {
            get { return isReady; }
            set
            {
                isReady = value;
                imgReady.SetActive(value);
            }
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>Seats a user from the variables the server keeps on it.</summary>
        public void SetPlayerInfo(User user, bool isReady = false)
        {
            string cash = "KMK".Equals(CurrencyCode) ? "UserCash" : "UserCash_S";
            SetPlayerInfo(
                user.GetVariable("UserID").GetStringValue(),
                user.Name,
                user.GetVariable("DisplayName").GetStringValue(),
                user.GetVariable(cash).GetDoubleValue(),
                user.GetVariable("UserAvatar").GetStringValue(),
                0, 0, 0, isReady);
        }

        public void SetPlayerInfo(string userId, string userName, string displayName, double cash, string avatar, int sex, int vipId, double star, bool isReady)
        {
            UserName = userName;
            UserAvatar = avatar;
            txtDisplayName.text = displayName;
            UserCash = cash;
            IsReady = isReady;
            StartCoroutine(Util.LoadAvatar(imgAvatar, avatar));
        }

        public void ShowAffect(string message, PlayerAffectType type)
        {
            txtAffect.text = message;
            txtAffect.color = type == PlayerAffectType.WIN || type == PlayerAffectType.EARN_CASH ? new Color(1f, 0.85f, 0f)
                : type == PlayerAffectType.LOSE ? new Color(0.6f, 0.6f, 0.6f) : Color.white;
            StartCoroutine(ShowFor(txtAffect.gameObject, 3f));
        }

        /// <summary>Shows a gain as "+1,000" and a loss as "-1,000".</summary>
        public void ShowCashAffect(double amount)
        {
            txtCashAffect.text = (amount > 0 ? "+" : string.Empty) + Commons.GetFriendlyNumber(amount);
            StartCoroutine(ShowFor(txtCashAffect.gameObject, 2f));
        }

        private IEnumerator ShowFor(GameObject label, float seconds)
        {
            label.SetActive(true);
            yield return new WaitForSeconds(seconds);
            label.SetActive(false);
        }
    }
}

/*
 * Holds string identifiers for promotions that award free coin: social actions, rating the app and
 * daily login streaks.
 */
using UnityEngine;

namespace Syrevia
{
    public class PromotionCode
    {
        #region Free Coin

        public static string FB_INVITE = "DRATANIX-GAME-PROM-FB-INVITE";
        public static string FB_SHARE = "DRATANIX-GAME-PROM-FB-SHARE";
        public static string FB_LIKE = "DRATANIX-GAME-PROM-FB-LIKE";
        public static string RATE_APP = "DRATANIX-GAME-PROM-RATE-APP";

        /// <summary>
        /// Daily login tiers for 1, 3, 7, 15 and 30 days. These fields are public static but not
        /// readonly, so other code can reassign them.
        /// </summary>
        public static string LOGIN_DAILY_1 = "DRATANIX-GAME-PROM-LOGIN-DAILY-1DAY";
        public static string LOGIN_DAILY_3 = "DRATANIX-GAME-PROM-LOGIN-DAILY-3DAYS";
        public static string LOGIN_DAILY_7 = "DRATANIX-GAME-PROM-LOGIN-DAILY-7DAYS";
        public static string LOGIN_DAILY_15 = "DRATANIX-GAME-PROM-LOGIN-DAILY-15DAYS";
        public static string LOGIN_DAILY_30 = "DRATANIX-GAME-PROM-LOGIN-DAILY-30DAYS";

        #endregion


    }
}

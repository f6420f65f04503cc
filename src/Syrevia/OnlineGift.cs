using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// The gift for time spent online: counts down the seconds the server gives (timeRemain) to the
    /// next gift. Hidden where the settings switch online gifts off.
    /// </summary>
    public class OnlineGift : MonoBehaviour
    {
        public Text txtTime;

        private float timeRemain;

        public void Init(ISFSObject onlineGiftInfo)
        {
            timeRemain = onlineGiftInfo.GetInt("timeRemain");
            gameObject.SetActive(GameUserData.IsOnlineGiftEnable());
        }

        private void Update()
        {
            timeRemain = Mathf.Max(0f, timeRemain - Time.deltaTime);
            int seconds = Mathf.CeilToInt(timeRemain);
            txtTime.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}

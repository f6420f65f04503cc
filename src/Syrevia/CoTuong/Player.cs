using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.CoTuong
{
    /// <summary>
    /// A seat at the chess table (Cờ Úp's derives from it): its side, its game and turn clocks, the
    /// turn mark and the tray of the pieces it took.
    /// </summary>
    public class Player : BasePlayer
    {
        public GameObject turnActive;
        public Text txtTimePlay;
        public Text txtTimeTurn;
        public Transform quanAnHolder;

        private float timePlay;
        private float timeTurn = -1;

        public ePhe Phe { get; private set; }

        /// <summary>The game time left, in seconds, shown as minutes and seconds.</summary>
        public float TimePlay
        {
            get { return timePlay; }
            set
            {
                timePlay = value;
                int seconds = Mathf.Max(0, Mathf.CeilToInt(value));
                txtTimePlay.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
            }
        }

        /// <summary>The time left for the move, in seconds; -1 while the clock is stopped, which shows nothing.</summary>
        public float TimeTurn
        {
            get { return timeTurn; }
            set
            {
                timeTurn = value;
                txtTimeTurn.text = value < 0 ? string.Empty : Mathf.CeilToInt(value).ToString();
            }
        }

        /// <summary>Sets the seat's side; the seat shows no countdown of the wait for the game.</summary>
        public void SetPlayerExtraInfo(ePhe phe, float timeWaiting)
        {
            Phe = phe;
        }

        /// <summary>
        /// Adds a taken piece of the other side to the tray, named by its type. KHONG_CO is a piece
        /// taken face down that this client is not shown (Cờ Úp), drawn by its back; isUp tells that it
        /// was taken face down.
        /// </summary>
        public void AddQuanAn(eQuanCo ten, bool isUp = false)
        {
            Image icon = new GameObject(ten.ToString()).AddComponent<Image>();
            icon.sprite = BanCoChung.Current.SpriteOf(Phe == ePhe.DO ? ePhe.DEN : ePhe.DO, ten);
            icon.transform.SetParent(quanAnHolder, false);
        }

        /// <summary>Forgets the game: the tray, the turn clock and mark. The ready flag and the side stay.</summary>
        public void ClearGameInfo()
        {
            for (int i = quanAnHolder.childCount - 1; i >= 0; i--)
            {
                Destroy(quanAnHolder.GetChild(i).gameObject);
            }
            TimeTurn = -1;
            turnActive.SetActive(false);
        }

        /// <summary>The emptied seat keeps no name, side or ready flag.</summary>
        public override void Leave()
        {
            ClearGameInfo();
            UserName = null;
            Phe = ePhe.KHONG_CO;
            IsReady = false;
            base.Leave();
        }
    }
}

/*
 * Seat player in the MauBinh namespace, built on BasePlayer. Setting IsConfirm lays out the
 * face-down cards under cardBack for the other seats. ClearGameInfo resets the confirm state, the
 * ready state and the card display, and it also runs when the player leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrevia;

namespace Syrevia {
    namespace  MauBinh
    {
		public class Player : BasePlayer
		{
            public GameObject cardBack;
            public int PlayerIndex;
            private bool _isConfirm;
            public bool isLeave;
            private Coroutine avatarCoroutine;
            public bool IsConfirm
            {
                get { return _isConfirm; }
                set
                {
                    _isConfirm = value;
                    // Seat 0 never moves its cardBack children, and nothing is laid out while
                    // cardBack is inactive. The value is stored either way, and activating
                    // cardBack later does not redo the layout.
                    if (PlayerIndex != 0)
                    {
                        if (cardBack.activeSelf)
                        {
                            if (_isConfirm == false)
                            {
                                // When unconfirmed, all children are stacked at cardBack's origin.
                                for (int i = 0; i < cardBack.transform.childCount; i++)
                                {
                                    cardBack.transform.GetChild(i).localPosition = Vector3.zero;
                                }
                            }
                            else
                            {
                                // Thirteen children are expected, in rows of 3, 5 and 5 at y 20, 0
                                // and -20, each card 10 to the right of the last. Seat 1 starts
                                // its rows at x -40, then -50, so its top row sits at -40, -30 and
                                // -20. Other seats start at 10, then 0.
                                Vector3 pos = new Vector3(0, -20);
                                int space = 10;
                                if (PlayerIndex == 1)
                                    pos = new Vector3(-40 , 20);
                                else
                                    pos = new Vector3(10, 20);
                                for (int i = 0; i < 3; i++)
                                {
                                    cardBack.transform.GetChild(i).localPosition = pos;
                                    pos.x += space;
                                }
                                if (PlayerIndex == 1)
                                    pos = new Vector3(-50, 0);
                                else
                                    pos = new Vector3(0, 0);
                                for (int i = 3; i < 8; i++)
                                {
                                    cardBack.transform.GetChild(i).localPosition = pos;
                                    pos.x += space;
                                }
                                if (PlayerIndex == 1)
                                    pos = new Vector3(-50, -20);
                                else
                                    pos = new Vector3(0, -20);
                                for (int i = 8; i < 13; i++)
                                {
                                    cardBack.transform.GetChild(i).localPosition = pos;
                                    pos.x += space;

                                }
                            }
                        }
                    }
                }
            }

            public void SetPlayerExtraInfo(bool isConfirm)
            {
                isLeave = false;
                // Only a ready player can show as confirmed.
                if (IsReady == true)
                {
                    IsConfirm = isConfirm;
                }
                else
                {
                    IsConfirm = false;
                }
            }


            public void ClearGameInfo()
            {
                // IsConfirm is reset while cardBack is still active, so the cards collapse to the
                // origin before it hides.
                IsConfirm = false;
                cardBack.SetActive(false);
                IsReady = false;
            }

            public override void Leave()
            {
                ClearGameInfo();
                base.Leave();
            }

        }
	}
}

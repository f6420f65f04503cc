/*
 * Runs a three-card reel. StartAnimSpin resets the cards and starts a coroutine that, after
 * delayTime, moves every card down on each step through CardAni. Each time the middle card passes
 * a full spacing, the bottom card is moved back to the top. Every such move decrements time, so
 * time must hold the number of card changes before a spin, and the spin stops once time reaches
 * zero. Start must run first, because it collects the first three children and records their start
 * positions and spacing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mini3CayCardAnimation : MonoBehaviour
{
    [SerializeField]
    private List<RectTransform> ListCard;
    private List<Vector3> listPosStart = new List<Vector3>();
    public float speedCard;
    private RectTransform pos1, pos2, pos3;
    private float offset;
    private RectTransform rect;
    private Vector3 middleStartPos;
    private int SwapCard;
    public int timeToLoop, time;
    private float speed;
    public float delayTime;
    private float timer;
    private bool checkQuay;
    void Start()
    {
        time = 0;
        speed = speedCard;
        rect = GetComponent<RectTransform>();
        ListCard = new List<RectTransform>();
        LoadAllChild();
        SwapCard = 1;
        pos1 = ListCard[0];
        pos2 = ListCard[1];
        pos3 = ListCard[2];
        middleStartPos = pos2.localPosition;
        for (int i = 0; i < 3; i++)
        {
            listPosStart.Add(ListCard[i].localPosition);
        }
        // This is the spacing between cards: card 3 at y 100 and card 2 at y 0 give an offset of
        // 100. Both SwapPos and the middle-card threshold use it.
        offset = pos3.localPosition.y - pos2.localPosition.y;
    }
    public void SetPosOnDisable()
    {
        ListCard[0].gameObject.SetActive(false);
        ListCard[2].gameObject.SetActive(false);
        ListCard[1].gameObject.SetActive(true);
        // Matches the layout a finished spin leaves.
        ListCard[1].localPosition = new Vector3(ListCard[2].localPosition.x, -186, ListCard[2].localPosition.z);
    }
    public void StartAnimSpin()
    {
        // Each spin starts from the start layout and the first cycle, whatever card the last one
        // stopped on.
        for (int i = 0; i < 3; i++)
        {
            ListCard[i].localPosition = listPosStart[i];
        }
        SwapCard = 1;
        StartCoroutine(StartAniSpin());
    }
    IEnumerator StartAniSpin()
    {
        // A negative time skips the loop entirely, and a time of zero stops on the first pass
        // without moving any card.
        while (time >= 0)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            if (time < 1)
            {
                // Resetting timer makes the next spin wait delayTime again before moving.
                timer = 0;
                // checkQuay is still false only if no step has run yet. In that case card 0 is
                // left alone; after a spin that moved, card 1 is shown alone at y -186.
                if (!checkQuay)
                {
                    ListCard[1].gameObject.SetActive(false);
                    ListCard[2].gameObject.SetActive(false);
                }
                else
                {
                    ListCard[0].gameObject.SetActive(false);
                    ListCard[2].gameObject.SetActive(false);
                    ListCard[1].gameObject.SetActive(true);
                    ListCard[1].localPosition = new Vector3(ListCard[2].localPosition.x, -186, ListCard[2].localPosition.z);
                }
                speed = 0;
                yield break;
            }
            timer += Time.deltaTime;
            if (timer > delayTime)
            {
               
                speed = speedCard;
                CardAni();
                ListCard[0].gameObject.SetActive(true);
                ListCard[1].gameObject.SetActive(true);
                ListCard[2].gameObject.SetActive(true);
            }
            checkQuay = true;
        }
    }
    private void CardMove(RectTransform myRect)
    {
        myRect.localPosition = new Vector3(myRect.localPosition.x, myRect.localPosition.y - speedCard * Time.deltaTime, myRect.localPosition.z);
    }
    public void CardAni()
    {
        CardMove(pos1);
        CardMove(pos2);
        CardMove(pos3);
        // The middle card of this cycle: cards 2, 3 and 1 in turn, as each swap moves the bottom card up.
        RectTransform middleCard = SwapCard == 1 ? pos2 : SwapCard == 2 ? pos3 : pos1;
        // With offset 100 and a middle start y of 0, the swap happens once the middle card drops
        // below -100. SwapPos then puts the bottom card 100 above the top one.
        if (middleCard.localPosition.y < middleStartPos.y - offset)
        {
            switch (SwapCard)
            {
                case 1:
                    time--;
                    SwapPos(pos1, pos3);
                    middleCard = pos1;
                    SwapCard++;
                    break;
                case 2:
                    time--;
                    middleCard = pos2;
                    SwapPos(pos2, pos1);
                    SwapCard++;
                    break;
                case 3:
                    time--;
                    middleCard = pos3;
                    SwapPos(pos3, pos2);
                    SwapCard = 1;
                    break;
            }
        }
    }
    private void LoadAllChild()
    {
        foreach (RectTransform item in rect)
        {
            ListCard.Add(item);
        }
    }
    public void SwapPos(RectTransform rect1, RectTransform rect2)
    {
        // Places rect1 one spacing above rect2, keeping rect2's x and z.
        rect1.localPosition = new Vector3(rect2.localPosition.x, rect2.localPosition.y + offset, rect2.localPosition.z);
    }
}

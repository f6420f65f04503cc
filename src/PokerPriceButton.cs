/*
 * Holds the selected mini poker stake in a static Instance that MiniPokerCardManager reads. Each
 * enable resets the stake to 200; a stake button reads its label (filled by LoadState), requests
 * fresh state, highlights the choice and retags the jackpot label with the stake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PokerPriceButton : MonoBehaviour {

    public bool checkBtnDatCuoc;
    public double MucDatCuoc;

    public List<Text> ListButton;
    public List<GameObject> ListPrice;
  public static  PokerPriceButton Instance;

    MiniPokerCardManager poker;
    public bool checkIsSpining = false;
    void OnEnable()
    {
        // OnEnable runs before Start, so poker is still null on the first enable.
        Instance = this;
        // Each enable resets the stake to 200, and the jackpot label's tag with it (Start tags it
        // on the first enable).
        MucDatCuoc = 200;
        if (poker != null)
        {
            poker.HuTxt.tag = "txtHuMiniPoker_200";
        }

        SetColor();
    }
    void Start()
    {
        poker = FindObjectOfType<MiniPokerCardManager>();
        poker.ShowPopup();
        poker.HuTxt.tag = "txtHuMiniPoker_200";
    }

    public void BtnMucTien(int index)
    {
        // Stake changes are ignored during a spin.
        if (poker.DangQuay) { return; }

        MucDatCuoc = double.Parse(ListButton[index].text);
        // ShowPopup calls GetState, which copies this new stake into the manager for later spins.
        poker.ShowPopup();
        checkBtnDatCuoc = false;
        SetColor();
        poker.HuTxt.tag = string.Format("txtHuMiniPoker_{0}", MucDatCuoc);
    }

    public void SetColor()
    {
        // The cast drops any fraction; only 200, 1000 and 2000 change the highlight, and any other
        // stake leaves it as it was.
        switch ((int)MucDatCuoc)
        {
            case 200:
                ListPrice[0].SetActive(true);
                ListPrice[1].SetActive(false);
                ListPrice[2].SetActive(false);
                break;
            case 1000:
                ListPrice[0].SetActive(false);
                ListPrice[1].SetActive(true);
                ListPrice[2].SetActive(false);
                break;
            case 2000:
                ListPrice[0].SetActive(false);
                ListPrice[1].SetActive(false);
                ListPrice[2].SetActive(true);
                break;
        }
    }
}

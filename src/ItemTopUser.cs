/*
 * Fills one ranking row. Time and user are shown as given, and the bet and win strings are parsed
 * as doubles and shown through Commons.GetFriendlyNumber.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrevia;
public class ItemTopUser : MonoBehaviour {
    public Text txtTime, txtUser, txtDat, txtThang;
    public void SetItemTopUser(string time,string user,string dat,string thang,bool jackpot)
    {
        // Jackpot rows add a second line of fixed text, so their font drops from 25 to 22.
        if(jackpot)
        {
            txtThang.fontSize = 22;
            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang)) + "\n Nổ Hũ";
        }
        else
        {
            txtThang.fontSize = 25;
            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang));
        }
        txtTime.text = time;         
        txtUser.text = user;
        txtDat.text = Commons.GetFriendlyNumber(double.Parse(dat));
    }
}

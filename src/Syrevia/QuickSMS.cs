/*
 * Builds a top-up SMS from server-supplied templates and opens the device's messaging app with it.
 * Show checks the connection, reads the user id and the room's currency, applies the feature
 * switches from GameUserData, picks a template by carrier name and fills its placeholders; Send
 * turns the static number and content into an sms: URI whose form depends on the iOS version.
 */
using System;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Syrevia
{
public class QuickSMS : MonoBehaviour {
    /// <summary>
    /// Set by Show and read by Send; calling Send on its own reuses the last values.
    /// </summary>
    public static string number;
    public static string content;
    private static SmartFox sfs;


    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public static void Show()
    {
        Show(true);
    }

    /// <summary>
    /// With isCheckSmsActive false, the two disabled-feature checks below are skipped and the SMS
    /// is still built.
    /// </summary>
    public static void Show(bool isCheckSmsActive)
    {
        ModalPanel modalPanel = ModalPanel.Instance();
        if(ConnectionManager.IsInitialized)
            sfs = ConnectionManager.Connection;
        else
            return;
        if (!sfs.MySelf.ContainsVariable("UserID") || !sfs.LastJoinedRoom.ContainsVariable("currencyCode"))
        {
            modalPanel.Show("Có lỗi trong quá trình soạn tin");
            return;
        }

        string moneyType = sfs.LastJoinedRoom.GetVariable("currencyCode").GetStringValue();
        // Currency code KMS is labelled SILING in messages; any other code is labelled Xu.
        string money_notify = "KMS".Equals(moneyType) ? "SILING" : "Xu";

        if (!GameUserData.IsQuickSmsActive())
        {
            if (isCheckSmsActive)
            {
                if (!GameUserData.IsAppReviewFinished())
                {
                    modalPanel.Show("Chức năng đang chờ nâng cấp!");
                }
                else
                {
                    modalPanel.Show(string.Format("Chức năng nạp {0} tạm thời ngừng hoạt động. Liên lạc với admin để được hỗ trợ.", money_notify));
                }
                    
                return;
            }
        }

        if (!GameUserData.IsActiveNapSiling())
        {
            if (isCheckSmsActive && "KMS".Equals(moneyType))
            {
                if (!GameUserData.IsAppReviewFinished())
                {
                    modalPanel.Show("Chức năng đang chờ nâng cấp!");
                }
                else
                {
                    modalPanel.Show("Chức năng nạp SILING tạm thời ngừng hoạt động.\r\nHãy nạp Xu để chơi tiếp.");
                }
                    
                return;
            }
        }

        // Matches substrings of the lowercased carrier name; an unmatched carrier falls back to
        // the same template as the first branch.
        if (Commons.getCarrierName().ToLower().Contains("viettel"))
        {
            content = GameUserData.GetQuickSmsVT();
        }
        else if (Commons.getCarrierName().ToLower().Contains("vina"))
        {
            content = GameUserData.GetQuickSmsVN();
        }
        else if (Commons.getCarrierName().ToLower().Contains("mobi"))
        {
            content = GameUserData.GetQuickSmsMB();
        }
        else
        {
            content = GameUserData.GetQuickSmsVT();
        }
        
        string userId = sfs.MySelf.GetVariable("UserID").GetStringValue();
        number = GameUserData.GetQuickSmsNumber();
        // Placeholders [userId] and [currency] are replaced with the user's id and the room's
        // currency code.
        content = content.Replace("[userId]", userId).Replace("[currency]", moneyType);
        Send();
    }

    public static void Send()
    {
        // EscapeURL encodes spaces as '+', which is turned back into spaces here and into %20 on
        // iOS.
        string url = string.Format("sms:{0}?body={1}", number, WWW.EscapeURL(content).Replace("+", " "));

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Keeps only the leading digits of the version: 'iOS 7.1.2' gives 7, which takes the
            // ';body=' form, while '12.4' gives 12 and takes '&body='; if no digit leads, the
            // parse gives 0 and the '&' form is used.
            string osVersion = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty).Replace("iOS ", string.Empty);

            string osVersionNumber = string.Empty;
            for (int index = 0; index < osVersion.Length; index++)
            {
                if ("0123456789".Contains("" + osVersion[index]))
                {
                    osVersionNumber += osVersion[index];
                }
                else
                    break;
            }

            double version = 0;
            double.TryParse(osVersionNumber, out version);

            if (version < 8 && version > 0)
            {
                url = string.Format("sms:{0};body={1}", number, WWW.EscapeURL(content).Replace("+", "%20"));

            }
            else
            {
                url = string.Format("sms:{0}&body={1}", number, WWW.EscapeURL(content).Replace("+", "%20"));


            }
        }
        Application.OpenURL(url);
    }
}
}

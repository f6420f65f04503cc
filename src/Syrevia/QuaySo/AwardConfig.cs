/*
 * Plain data holders for an award setup: a currency code, two fees and a list of items, each with
 * a title, an integer level, two icon textures and a load-done flag per icon.
 */
using Syrevia;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.QuaySo
{
    public class AwardConfig
    {
        public string CurrencyCode;
        public double Quay1LanFee;
        public double Quay10LanFee;
        public List<AwardConfigItem> AwardList;
    }

    public class AwardConfigItem
    {
        public string itemID;
        public Texture2D icon;
        public Texture2D icon_inactive;
        public string title;
        public int importantLevel;
        public bool isLoadIconDone;
        public bool isLoadIconInactiveDone;
    }
}

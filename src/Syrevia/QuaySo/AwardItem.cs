/*
 * Displays one award entry from a title, an id and two textures. SetInfo fills it, either from
 * textures or by copying another item's shown content, and the IsActive setter then switches
 * between its active and inactive looks.
 */
using Syrevia;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.QuaySo
{
    public class AwardItem : MonoBehaviour
    {
        public Image imgActive;
        public Image imgIcon;
        public Image imgIcon_InActive;
        public Text txtTitle;
        public string ID;
        Texture2D tActive;
        Texture2D tInactive;
        /// <summary>
        /// Write-only: true shows the highlight and the active icon and hides the inactive one;
        /// false does the reverse.
        /// </summary>
        public bool IsActive { set{
                imgActive.gameObject.SetActive(value);
                imgIcon.gameObject.SetActive(value);
                imgIcon_InActive.gameObject.SetActive(!value);
            } }

        public void SetInfo(string title, Texture2D active, Texture2D inactive, string id)
        {
            txtTitle.text = title;
            ID = id;
            tActive = active;
            tInactive = inactive;
            // Each sprite spans the whole texture, with its pivot at the bottom-left corner.
            imgIcon.sprite = Sprite.Create(tActive, new Rect(0, 0, tActive.width, tActive.height), new Vector2(0, 0));
            imgIcon_InActive.sprite = Sprite.Create(tInactive, new Rect(0, 0, tInactive.width, tInactive.height), new Vector2(0, 0));
            imgIcon.gameObject.SetActive(false);
            imgIcon_InActive.gameObject.SetActive(true);
        }

        public void SetInfo(AwardItem other)
        {
            ID = other.ID;
            txtTitle.text = other.txtTitle.text;
            imgIcon.sprite = other.imgIcon.sprite;
            imgIcon_InActive.sprite = other.imgIcon_InActive.sprite;
        }
    }
}

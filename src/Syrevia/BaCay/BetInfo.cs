/*
 * Drives a pop-up table of per-player bet rows. Show zooms the first child of PanelContent up from
 * zero scale, and Hide zooms it back down before switching the panel off. Set fills a row by
 * index, SetBien and SetKe find a row by user name and animate one of its amounts, and Clear
 * empties every row.
 */
using System.Collections;
using UnityEngine;

namespace Syrevia.BaCay
{
    public class BetInfo : MonoBehaviour
    {
        public GameObject PanelContent;
        public BetInfoItem[] Rows;

        public void Close_OnClick()
        {
            StartCoroutine(Hide());
        }
        public void Show()
        {
            PanelContent.SetActive(true);

            PanelContent.transform.GetChild(0).localScale = Vector3.zero;
            // Moving to the last sibling draws the table above its siblings before the zoom-in
            // starts.
            transform.SetAsLastSibling();

            StartCoroutine(Commons.MoveObjectToPos(PanelContent.transform.GetChild(0).gameObject,
                                              PanelContent.transform.GetChild(0).position, Vector3.one, 0.3f, true, false));
        }

        /// <summary>
        /// Works only when started as a coroutine, as Close_OnClick does. The 0.4 s wait outlasts
        /// the 0.3 s shrink, so the panel is switched off after the content reaches zero scale.
        /// </summary>
        public IEnumerator Hide()
        {
            PanelContent.transform.GetChild(0).localScale = Vector3.one;

            StartCoroutine(Commons.MoveObjectToPos(PanelContent.transform.GetChild(0).gameObject,
                                               PanelContent.transform.GetChild(0).position, Vector3.zero, 0.3f, true, false));

            yield return new WaitForSeconds(0.4f);

            PanelContent.SetActive(false);
        }

        /// <summary>
        /// idx indexes Rows directly and must lie within its length.
        /// </summary>
        public void Set(int idx, string name, string displayName, double cuocbien, double kecua)
        {
            Rows[idx].SetInfo(name, displayName, cuocbien, kecua);
        }

        public void SetBien(string name, double newBet, double oldBet)
        {
            // Only the first row whose UserName matches is animated from oldBet to newBet over one
            // second; with no match nothing changes.
            for (int i = 0; i < Rows.Length; i++)
            {
                if (Rows[i].UserName == name)
                {
                    StartCoroutine(Commons.CurrencyChange(Rows[i].txtCuocBien, oldBet, newBet, 1f));
                    break;
                }
            }
        }

        public void SetKe(string name, double newBet, double oldBet)
        {
            // Same lookup as SetBien, but animates the txtKeCua amount instead.
            for (int i = 0; i < Rows.Length; i++)
            {
                if (Rows[i].UserName == name)
                {
                    StartCoroutine(Commons.CurrencyChange(Rows[i].txtKeCua, oldBet, newBet, 1f));
                    break;
                }
            }
        }

        public void Clear()
        {
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Clear();
            }
        }
    }
}

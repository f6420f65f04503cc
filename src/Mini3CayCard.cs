/*
 * At Start, collects the Image on each child into ThuocTinhBai and names the first three
 * HinhDaiDien, Chat and GiaTri.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mini3CayCard : MonoBehaviour
{
    [SerializeField]
    public List<Image> ThuocTinhBai;
    public Image HinhDaiDien;
    public Image  Chat;
    public Image GiaTri;
    // Start is called before the first frame update
    void Start()
    {
        // Needs at least three children, and any entries set in the inspector stay ahead of them
        // in the list.
        foreach (Transform item in transform)
        {
            ThuocTinhBai.Add(item.GetComponent<Image>());
        }
        HinhDaiDien = ThuocTinhBai[0];
        Chat = ThuocTinhBai[1];
        GiaTri = ThuocTinhBai[2];
     
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The table imports this namespace for the winner's list of combos.
namespace Syrevia.Register
{
    /// <summary>
    /// The list of winning combos (cước) the winner picks from when declaring the win: one row per
    /// combo the server names, in the server's order.
    /// </summary>
    public class XuongU_Manager : MonoBehaviour
    {
        public GameObject panelItems;
        // One row: a toggle with the combo's title.
        public GameObject itemCuoc;

        private readonly List<Toggle> items = new List<Toggle>();

        /// <summary>Replaces the rows with the server's combos, sorted by their order numbers.</summary>
        public void LoadListItems(List<int> ids, List<string> titles, List<int> maxCounts, List<int> orders)
        {
            foreach (Toggle item in items)
            {
                Destroy(item.gameObject);
            }
            items.Clear();
            foreach (int i in Enumerable.Range(0, ids.Count).OrderBy(i => orders[i]))
            {
                GameObject row = Instantiate(itemCuoc, panelItems.transform);
                row.name = "cuoc_" + ids[i];
                row.GetComponentInChildren<Text>().text = titles[i];
                items.Add(row.GetComponent<Toggle>());
            }
        }

        /// <summary>Unpicks every combo.</summary>
        public void ClearSelected()
        {
            foreach (Toggle item in items)
            {
                item.isOn = false;
            }
        }
    }
}

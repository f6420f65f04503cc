using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// The chip panel where the player picks a stake: one button per amount offered, the last the
    /// highest (a table's all-in).
    /// </summary>
    public class BetManager : MonoBehaviour
    {
        public GameObject _panelStakeList;
        // One stake: a button with its text.
        public GameObject itemStake;

        private readonly List<double> values = new List<double>();
        private int selectedIndex;

        public double SelectedValue
        {
            get { return selectedIndex < values.Count ? values[selectedIndex] : 0; }
        }

        /// <summary>The position of the picked stake among those offered.</summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
        }

        /// <summary>The position of the last stake offered.</summary>
        public int MaxIndex
        {
            get { return values.Count - 1; }
        }

        /// <summary>Opens the panel with these stakes; a pick closes it and calls onClick.</summary>
        public void Show(List<double> config, Action onClick)
        {
            values.Clear();
            values.AddRange(config);
            foreach (Transform child in _panelStakeList.transform)
            {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < values.Count; i++)
            {
                int index = i;
                GameObject item = Instantiate(itemStake, _panelStakeList.transform);
                item.GetComponentInChildren<Text>().text = Commons.GetFriendlyNumber(values[i]);
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    selectedIndex = index;
                    Hide();
                    onClick();
                });
            }
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}

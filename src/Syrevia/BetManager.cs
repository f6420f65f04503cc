using System.Collections.Generic;
using UnityEngine;

namespace Syrevia
{
	/// <summary>
	/// The chip panel where the player picks a stake.
	/// </summary>
	public class BetManager : MonoBehaviour
	{
		private readonly List<double> values = new List<double>();
		private int selectedIndex;

		public double SelectedValue
		{
			get { return selectedIndex < values.Count ? values[selectedIndex] : 0; }
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace It.Unity.Effect
{
	/// <summary>
	/// A row of the Facebook invite list: the friend's name and picture and the selection mark.
	/// </summary>
	public class FBFriendEntity : MonoBehaviour
	{
		public string id;
		public Text frname;
		public Button button;
		public Button check;
		public Image avatar;
	}
}

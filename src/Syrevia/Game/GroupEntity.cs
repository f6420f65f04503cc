using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>The tab of one room group in the lobby.</summary>
	public class GroupEntity : MonoBehaviour
	{
		public string groupID;
		public Text groupName;
		public Button button;
	}
}

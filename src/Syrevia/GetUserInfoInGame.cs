using UnityEngine;

namespace Syrevia
{
    /// <summary>
    /// The player profile opened from a table; GameName is the game whose record it shows.
    /// </summary>
    public class GetUserInfoInGame : MonoBehaviour
    {
        public string GameName { get; set; }
    }
}

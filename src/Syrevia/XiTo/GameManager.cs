using UnityEngine;

namespace Syrevia.XiTo
{
    /// <summary>
    /// The Xì Tố table, on the object tagged "GameManager"; its seats read the base stake from it.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public double GameCash;
    }
}

using UnityEngine;

namespace Syrevia
{
    /// <summary>
    /// The one display manager of the running client.
    /// </summary>
    public class DisplayManager : MonoBehaviour
    {
        private static DisplayManager instance;

        public static DisplayManager Instance()
        {
            if (instance == null)
            {
                instance = new GameObject("DisplayManager").AddComponent<DisplayManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}

using UnityEngine;

namespace Syrevia
{
    /// <summary>
    /// The busy indicator shown while the server is asked. Callers do not pair their calls, so it is a
    /// plain show and hide, not a count.
    /// </summary>
    public static class Waiting
    {
        private static GameObject indicator;

        public static void Start()
        {
            if (indicator == null)
            {
                indicator = Object.Instantiate(Resources.Load<GameObject>("Prefaps/Waiting"));
                indicator.name = "Waiting";
                Object.DontDestroyOnLoad(indicator);
            }
            indicator.SetActive(true);
        }

        public static void Stop()
        {
            if (indicator != null)
            {
                indicator.SetActive(false);
            }
        }
    }
}

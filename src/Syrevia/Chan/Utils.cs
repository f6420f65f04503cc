using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Syrevia.Chan
{
    /// <summary>Helpers of the Chắn table's layout.</summary>
    public static class Utils
    {
        /// <summary>
        /// Whether the taken pairs hold a claimed set: four cards of one kind in a row, one of them
        /// claimed (in cardChiu). The table lays such a set as one column of four.
        /// </summary>
        public static bool CoChiu(List<int> cardLeft, List<int> cardChiu)
        {
            // The pairs start at even places, so a set does too.
            for (int i = 0; i + 3 < cardLeft.Count; i += 2)
            {
                List<int> four = cardLeft.GetRange(i, 4);
                if (four.All(c => c / 4 == four[0] / 4) && four.Exists(cardChiu.Contains))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Turns the object about its z axis by the given degrees over the given seconds.</summary>
        public static IEnumerator Rotate(GameObject target, float degrees, float seconds)
        {
            float turned = 0f;
            while (turned < seconds)
            {
                float step = Mathf.Min(Time.deltaTime, seconds - turned);
                target.transform.Rotate(new Vector3(0, 0, degrees * step / seconds));
                turned += step;
                yield return null;
            }
        }
    }
}

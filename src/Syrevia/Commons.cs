using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// Helpers shared by the screens: number formatting, label and object tweens, device facts.
    /// </summary>
    public static class Commons
    {
        /// <summary>An amount with thousands grouped, e.g. 1500000 gives "1,500,000"; it parses back with double.Parse.</summary>
        public static string GetFriendlyNumber(double value)
        {
            return value.ToString("#,##0", CultureInfo.InvariantCulture);
        }

        /// <summary>Counts a label from one amount to another over the given seconds; grouped digits when friendly.</summary>
        public static IEnumerator CurrencyChange(Text label, double from, double to, float duration = 1f, bool friendly = true)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                label.text = FormatAmount(from + (to - from) * (elapsed / duration), friendly);
                yield return null;
                elapsed += Time.deltaTime;
            }
            label.text = FormatAmount(to, friendly);
        }

        private static string FormatAmount(double value, bool friendly)
        {
            return friendly ? GetFriendlyNumber(value) : System.Math.Round(value).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The coin pile for a stake, by its ratio to the table's base stake: one pile up to twice the base,
        /// then two, three and four up to 5, 10 and 20 times, five above.
        /// </summary>
        public static Sprite GetCoinSprite(double ratio)
        {
            int pile = ratio <= 2 ? 1 : ratio <= 5 ? 2 : ratio <= 10 ? 3 : ratio <= 20 ? 4 : 5;
            return Resources.Load<Sprite>("Sprites/Game/coin" + pile);
        }

        /// <summary>Fills the timer image with the share of the phase that remains.</summary>
        public static void TimerCountDown(Image timer, float total, float remain)
        {
            timer.fillAmount = total > 0f ? remain / total : 0f;
        }

        /// <summary>
        /// After the delay, moves an object to a world position and, when isScale, scales it to the given
        /// scale over the given seconds; when isDestroy the object is destroyed at the end.
        /// </summary>
        public static IEnumerator MoveObjectToPos(GameObject go, Vector3 pos, Vector3 scale, float time = 0.3f, bool isScale = true, bool isDestroy = false, float delay = 0f)
        {
            return Tween(go, false, go.transform.position, pos, scale, time, isScale, isDestroy, delay);
        }

        /// <summary>The same in the parent's space.</summary>
        public static IEnumerator MoveObjectToLocalPos(GameObject go, Vector3 localPos, Vector3 scale, float time, bool isScale = true, bool isDestroy = false, float delay = 0f)
        {
            return Tween(go, true, go.transform.localPosition, localPos, scale, time, isScale, isDestroy, delay);
        }

        /// <summary>The same from a given local position.</summary>
        public static IEnumerator MoveObjectToLocalPos(GameObject go, Vector3 fromLocalPos, Vector3 toLocalPos, Vector3 scale, float time, bool isScale, bool isDestroy, float delay)
        {
            return Tween(go, true, fromLocalPos, toLocalPos, scale, time, isScale, isDestroy, delay);
        }

        private static IEnumerator Tween(GameObject go, bool local, Vector3 from, Vector3 to, Vector3 scale, float time, bool isScale, bool isDestroy, float delay)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            Vector3 fromScale = go.transform.localScale;
            float elapsed = 0f;
            while (elapsed < time)
            {
                float t = elapsed / time;
                SetPosition(go, local, Vector3.Lerp(from, to, t));
                if (isScale)
                {
                    go.transform.localScale = Vector3.Lerp(fromScale, scale, t);
                }
                yield return null;
                elapsed += Time.deltaTime;
            }
            SetPosition(go, local, to);
            if (isScale)
            {
                go.transform.localScale = scale;
            }
            if (isDestroy)
            {
                Object.Destroy(go);
            }
        }

        private static void SetPosition(GameObject go, bool local, Vector3 pos)
        {
            if (local)
            {
                go.transform.localPosition = pos;
            }
            else
            {
                go.transform.position = pos;
            }
        }

        /// <summary>The owner name an Android phone gives; elsewhere the device name.</summary>
        public static string getAndroidUserName()
        {
            return SystemInfo.deviceName ?? string.Empty;
        }

        /// <summary>The SIM carrier's name from Android's phone service; empty on other platforms.</summary>
        public static string getCarrierName()
        {
#if UNITY_ANDROID
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject telephony = activity.Call<AndroidJavaObject>("getSystemService", "phone");
                return telephony.Call<string>("getNetworkOperatorName");
            }
#else
            return string.Empty;
#endif
        }
    
        /// <summary>The code of an HTTP status line, e.g. "HTTP/1.1 401 Unauthorized" gives 401; 0 when there is none.</summary>
        public static int parseResponseCode(string statusLine)
        {
            string[] parts = (statusLine ?? string.Empty).Split(' ');
            int code;
            return parts.Length > 1 && int.TryParse(parts[1], out code) ? code : 0;
        }

        /// <summary>The world position of a rectangle's centre.</summary>
        public static Vector3 CenterPosOfRectTransform(RectTransform rect)
        {
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return (corners[0] + corners[2]) / 2f;
        }

        /// <summary>A chat bubble with the message on the target for the given seconds.</summary>
        public static IEnumerator ShowChat(string message, GameObject target, float seconds)
        {
            GameObject bubble = (GameObject)Object.Instantiate(Resources.Load("Prefaps/GameEffect/Chat"), target.transform);
            bubble.GetComponentInChildren<Text>().text = message;
            yield return new WaitForSeconds(seconds);
            Object.Destroy(bubble);
        }

        /// <summary>A notice at the world position for the given seconds, over the scene's MessageManager.</summary>
        public static IEnumerator ShowMessage(string message, Vector3 pos, float seconds = 3f)
        {
            GameObject notice = (GameObject)Object.Instantiate(Resources.Load("Prefaps/GameEffect/Message"), GameObject.FindGameObjectWithTag("MessageManager").transform);
            notice.GetComponentInChildren<Text>().text = message;
            notice.transform.position = pos;
            yield return new WaitForSeconds(seconds);
            Object.Destroy(notice);
        }

        /// <summary>After the delay, a text drops from one unit above onto the position; the rest as MoveObjectToPos.</summary>
        public static IEnumerator TextFallDown(string message, Vector3 pos, Vector3 scale, float time = 1f, bool isScale = true, bool isDestroy = true, float delay = 0f)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            GameObject text = (GameObject)Object.Instantiate(Resources.Load("Prefaps/GameEffect/WonCash"), GameObject.FindGameObjectWithTag("MessageManager").transform);
            text.GetComponent<Text>().text = message;
            text.transform.position = new Vector3(pos.x, pos.y + 1, pos.z);
            yield return MoveObjectToPos(text, pos, scale, time, isScale, isDestroy);
        }

        /// <summary>After the delay, a text grows from nothing on the position to the scale; the rest as MoveObjectToPos.</summary>
        public static IEnumerator TextPopUp(string message, Vector3 pos, Vector3 scale, float time, bool isScale, bool isDestroy, float delay = 0f)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            GameObject text = (GameObject)Object.Instantiate(Resources.Load("Prefaps/GameEffect/WonCash"), GameObject.FindGameObjectWithTag("MessageManager").transform);
            text.GetComponent<Text>().text = message;
            text.transform.position = pos;
            text.transform.localScale = Vector3.zero;
            yield return MoveObjectToPos(text, pos, scale, time, isScale, isDestroy);
        }

        /// <summary>Plays a clip of Resources/Sounds on the source; its volume follows the sound setting.</summary>
        public static void SoundPlay(string clipName, AudioSource source)
        {
            source.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + clipName));
        }

        /// <summary>Plays a clip of Resources/Sounds on the source through the host, as the list form does.</summary>
        public static void SoundPlay(MonoBehaviour host, string clipName, AudioSource source)
        {
            SoundPlay(host, new[] { clipName }, source);
        }

        /// <summary>Plays clips of Resources/Sounds on the source one after another, the host running the sequence.</summary>
        public static void SoundPlay(MonoBehaviour host, string[] clipNames, AudioSource source)
        {
            host.StartCoroutine(PlayInTurn(clipNames, source));
        }

        private static IEnumerator PlayInTurn(string[] clipNames, AudioSource source)
        {
            foreach (string clipName in clipNames)
            {
                AudioClip clip = Resources.Load<AudioClip>("Sounds/" + clipName);
                source.PlayOneShot(clip);
                yield return new WaitForSeconds(clip.length);
            }
        }

        /// <summary>Vibrates the phone unless the player switched vibration off.</summary>
        public static void Vibrate()
        {
            if (GameUserData.IsVibrateOn())
            {
                Handheld.Vibrate();
            }
        }
    }
}

/*
 * Each LoadLevel call makes its own curtain object, kept across the scene change, whose Fade
 * coroutine darkens a black Image to full alpha, loads the scene, clears the Image again and then
 * destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// Fades the screen to black, loads a scene and fades back in.
    /// </summary>
    public class AutoFade : MonoBehaviour
    {
        private const float FadeTime = 0.2f;

        private Image curtain;

        public static void LoadLevel(string sceneName)
        {
            GameObject go = new GameObject("AutoFade");
            DontDestroyOnLoad(go);
            AutoFade fade = go.AddComponent<AutoFade>();
            fade.curtain = go.AddComponent<Image>();
            fade.curtain.color = Color.clear;
            fade.StartCoroutine(fade.Fade(sceneName));
        }

        private IEnumerator Fade(string sceneName)
        {
            yield return StartCoroutine(FadeTo(1f));
            SceneManager.LoadScene(sceneName);
            // LoadScene finishes on the next frame, so the curtain lifts only after the new scene
            // is in place.
            yield return null;
            yield return StartCoroutine(FadeTo(0f));
            Destroy(gameObject);
        }

        private IEnumerator FadeTo(float alpha)
        {
            float from = curtain.color.a;
            for (float elapsed = 0f; elapsed < FadeTime; elapsed += Time.deltaTime)
            {
                curtain.color = new Color(0f, 0f, 0f, Mathf.Lerp(from, alpha, elapsed / FadeTime));
                yield return null;
            }
            // The loop ends short of FadeTime, so this sets the exact target alpha.
            curtain.color = new Color(0f, 0f, 0f, alpha);
        }
    }
}

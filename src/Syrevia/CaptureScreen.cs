using System.Collections;
using UnityEngine;

namespace Syrevia
{
    /// <summary>
    /// Saves a picture of the table under filename and shows the dialog that tells so.
    /// </summary>
    public class CaptureScreen : MonoBehaviour
    {
        public string filename;
        public GameObject captureDialog;

        public void Show()
        {
            StartCoroutine(Capture());
        }

        private IEnumerator Capture()
        {
            // The frame is finished before it is taken, and the dialog opens after, so it is not in the picture.
            yield return new WaitForEndOfFrame();
            ScreenCapture.CaptureScreenshot(filename);
            captureDialog.SetActive(true);
        }
    }
}

/*
 * Shows a feedback form that scales in, checks that text was entered, sends it to the server as a
 * request, and scales out again. Instance lazily finds the scene's component, Show and Hide drive
 * the pop animation on gopYDialogObject, and the send, close and outside-click handlers all end in
 * Hide.
 */
using System.Collections;
using System.Collections.Generic;
using Syrevia;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class GopYDialog : MonoBehaviour {
    SmartFox sfs;
    public Button btnSend;
    public InputField txtNoiDung;
    public GameObject gopYDialogObject;
    public bool isCanvasOverlay;
    private static GopYDialog dialog;

    /// <summary>
    /// Caches the first instance found in the scene; later calls reuse it until it is destroyed,
    /// when Unity's null check makes the lookup run again.
    /// </summary>
    public static GopYDialog Instance()
    {
        if (!dialog)
        {
            dialog = FindObjectOfType(typeof(GopYDialog)) as GopYDialog;
            if (!dialog)
            {
            }
        }
        return dialog;
    }

    public void Show()
    {
        // Moving to the last sibling draws the dialog above its siblings; it starts at zero scale
        // so the coroutine grows it to Vector3.one over 0.3 seconds.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        gopYDialogObject.transform.localScale = Vector3.zero;
        StartCoroutine(Commons.MoveObjectToPos(gopYDialogObject, gopYDialogObject.transform.position, Vector3.one, 0.3f, true));
    }

    public void BtnSendClick()
    {
        // Only null or empty text is rejected, so whitespace-only text is still sent.
        if (string.IsNullOrEmpty(txtNoiDung.text))
        {
            ModalPanel.Instance().Show("Bạn chưa nhập nội dung góp ý");
            return;
        }

        //send Request
        ISFSObject data = SFSObject.NewInstance();
        data.PutUtfString("noiDungGopY", txtNoiDung.text);
        ConnectionManager.SendRequest("GUI_GOP_Y", data);

        //camOn
        txtNoiDung.text = string.Empty;
        StartCoroutine(Hide());

        ModalPanel.Instance().Show("Cám ơn bạn đã đóng góp ý kiến cho King 7.");
    }

    public void btnCloseClick()
    {
        StartCoroutine(Hide());
    }

    public void ClosePanel()
    {
        RectTransform dialogPane = gopYDialogObject.transform.GetComponent<RectTransform>();

        // An overlay canvas works in screen pixels, so the raw mouse position is used; otherwise
        // it is converted to world space to match GetWorldCorners.
        Vector2 mousePosition = isCanvasOverlay ? (Vector2)Input.mousePosition : Camera.main.ScreenToWorldPoint(Input.mousePosition);

        Vector3[] corners = new Vector3[4];
        dialogPane.GetWorldCorners(corners); // normal screen approach can instead be used
        // corners[0] is bottom-left and corners[2] top-right, so a click outside that box closes
        // the dialog and a click inside does nothing.
        if (mousePosition.x < corners[0].x || mousePosition.x > corners[2].x ||
            mousePosition.y < corners[0].y || mousePosition.y > corners[2].y)
            StartCoroutine(Hide());
    }

    public IEnumerator Hide()
    {
        StartCoroutine(Commons.MoveObjectToPos(gopYDialogObject, gopYDialogObject.transform.position, Vector3.zero, 0.3f, true));

        // Waiting 0.4 seconds, longer than the 0.3-second shrink, lets the animation finish before
        // the object is deactivated.
        yield return new WaitForSeconds(0.4f);

        gameObject.SetActive(false);
    }
}

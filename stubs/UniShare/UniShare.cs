// Stand-in for the UniShare plug-in: takes a screenshot on the next frame (there is no renderer,
// so the picture is a blank placeholder) and hands text and picture to the device's share sheet,
// which reports them to the host.
using System.Collections;
using UnityEngine;

public class UniShare : MonoBehaviour {
    public delegate void ScreenshotCaptured();
    public static event ScreenshotCaptured OnScreenshotCaptured;

    public string ShareText = string.Empty;
    private string screenshot;

    public void TakeScreenshot() {
        StartCoroutine(CaptureScreenshot());
    }

    IEnumerator CaptureScreenshot() {
        yield return null;
        screenshot = "blank " + Screen.width + "x" + Screen.height + " screenshot";
        if (OnScreenshotCaptured != null)
            OnScreenshotCaptured();
    }

    public void ShareScreenshot() {
        Engine.Report("share sheet: \"" + ShareText + "\" with " + (screenshot ?? "no screenshot"));
    }
}

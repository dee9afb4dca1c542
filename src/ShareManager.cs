/*
 * Shares a text with the game's URL and an optional image through SocialConnector. The screenshot
 * path captures the screen, waits for the end of the frame and then shares the saved file.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ShareManager : MonoBehaviour
{
    static readonly string SCREEN_SHOT_NAME = "screenshot.png";

    public void share(string text, string imagePath)
    {
        // A null text falls back to the localized share text.
        SocialConnector.SocialConnector.Share(text ?? nekoLangs.SHARE_TXT.load(), GameDefine.SHARE_URL, imagePath);
    }

    public void share_screenShot(string text)
    {
        StartCoroutine(shareScreenShot(text));
    }

    IEnumerator shareScreenShot(string text)
    {
        // On the phone the file name is put under persistentDataPath.
        ScreenCapture.CaptureScreenshot(SCREEN_SHOT_NAME);
        yield return new WaitForEndOfFrame();
        share(text, Path.Combine(Application.persistentDataPath, SCREEN_SHOT_NAME));
    }
}

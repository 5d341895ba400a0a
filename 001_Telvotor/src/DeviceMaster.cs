/*
 * Device services for one platform: the screen aspect ratio, a touch-sensitivity value saved to
 * PlayerPrefs, an alert through the Android plugin, and mail through a mailto link. The remaining
 * actions only log an error that the platform has no implementation. The two coroutines wait one
 * frame before logging and never call their callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FantomLib;
using UnityEngine.SocialPlatforms;

public class DeviceMaster
{
    public static int PlatformID = 2;

    /// <summary>
    /// Each instance starts at 0.5. The setter saves new values to PlayerPrefs, but nothing in this
    /// class reads the saved value back.
    /// </summary>
    float _touchSensivityMutipler = 0.5f;

    public MailerController mailerControl;
    public float ratio;

    public DeviceMaster()
    {
        // Computed once at construction, for example 1920/1080 ≈ 1.78, so later resolution changes
        // are not reflected.
        ratio = ((float)Screen.width) / ((float)Screen.height);
    }

    public void ShowAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
    {
        AndroidPlugin.ShowDialog(title, message, "Master", "", "Ok", "", "");
    }

    public float touchSensivityMutipler
    {
        get
        {
            return _touchSensivityMutipler;
        }
        set
        {
            _touchSensivityMutipler = value;
            PlayerPrefs.SetFloat("touchSensivityMutipler", value);
        }
    }

    public IEnumerator TakeScreenShot(Action<string> completionHandler)
    {
        yield return null;
        Debug.LogError("No representatnion for this method on platform");
    }

    public void ShowMailComposer(string url, string subject, string message)
    {
        Debug.Log("Mail controller");
        // The mailto URI is built by plain concatenation of the address, subject and body and
        // handed to the OS.
        Application.OpenURL("mailto:" + url + "?subject=" + subject + "&body=" + message);
    }
    
    public IEnumerator textureFromFileAtPath(String filePath, Action<Texture2D> del, Action<string> errorDel)
    {
        yield return null;
        Debug.LogError("No representatnion for this method on platform");
    }

    public void AskForReview()
    {
        Debug.LogError("No representatnion for this method on platform");
    }

    public void ShowImageSmsComposer(string path)
    {
        Debug.LogError("No representatnion for this method on platform");
    }

    public void ShowSmsInviteComposer()
    {
        Debug.LogError("No representatnion for this method on platform");
    }

    public void saveImageToPhotoAlbum(string path)
    {
        Debug.LogError("No representatnion for this method on platform");
    }
}

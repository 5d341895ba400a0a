using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup with an animated loading icon and a message that covers slow operations. NewWaitingBox
/// creates it from a prefab and keeps one box in the static instance, destroying the previous one.
/// NewWithUIHideCancel adds a cancel button whose action closes a given view controller and may
/// return to gameplay. Complete or Cancel fade the box out, and Hide stops the animation and
/// destroys it.
/// </summary>
public class UIWaitingBox : UIViewController
{
    public static UIWaitingBox instance;
    
    public enum Icons { fish }

    #region Instance variables

    public Texture2D[] icons;

    public Text messageText;

    private const string prefabName = "UIWaitingBox";

    public GameObject cancelButtonObj;
    /// <summary>
    /// Set by NewWithUIHideCancel. CancelButton runs it before hiding the box, and skips it when it
    /// is null.
    /// </summary>
    protected Action cancelAction;

    /// <summary>
    /// Index into animationFrame of the next sprite to show; it wraps to 0 after the last one.
    /// </summary>
    protected int frame = 0;

    public Sprite[] animationFrame;
    public Image loadingImage;
    #endregion

    /// <summary>
    /// Loads the prefab, instantiates it under the popups parent and shows the message in upper
    /// case, so "Loading..." becomes "LOADING...". Any earlier box in instance is destroyed, and
    /// the new one takes its place.
    /// </summary>
    public static UIWaitingBox NewWaitingBox(string message = "Loading...", Icons icon = Icons.fish)
    {
        UIWaitingBox prefab = Resources.Load<UIWaitingBox>(UIMasterGamePlay.uiPrefabsPath + prefabName);

        UIWaitingBox waitingBox = Instantiate<UIWaitingBox>(prefab, UIMasterGamePlay.instance.popupsLoadedParentTransform);
        waitingBox.master = FindObjectOfType<UIMaster>();

        waitingBox.messageText.text = message.ToUpper();
        waitingBox.StartAnimation();
        waitingBox.AlphaAnimationShow();

        if (instance != null)
        {
            Destroy(instance.gameObject);
        }

        instance = waitingBox;
        return waitingBox;
    }

    public static UIWaitingBox NewWithUIHideCancel(UIViewController viewController, bool backToGamePlay = true, string message = "Loading...", Icons icon = Icons.fish)
    {
        UIWaitingBox waitingBox = NewWaitingBox(message, icon);
        waitingBox.cancelButtonObj.SetActive(true);

        // Closes the controller the box was covering: fades it out if it was not loaded from
        // memory, otherwise destroys it. It returns to gameplay only when backToGamePlay is set
        // and snooping mode is off.
        waitingBox.cancelAction = () =>
        {
            if (viewController != null)
            {
                if (!viewController.loadedFromMemory)
                {
                    viewController.AlphaAnimationHide();
                }
                else
                {
                    viewController.ScreenDestroy();
                }
            }

            if (backToGamePlay && !Master.snoopingMode)
            {
                UIGamePlayViewController.instance.BackToGameplay();
                Dev.LogError("Back to gameplay");
            }
        };

        return waitingBox;
    } // NewWithCancel()

    public static void Show(string message = "loading", Icons icon = Icons.fish, Action cancelButton = null)
    {

    }

    public void StartAnimation()
    {
        StartCoroutine(Animation());
    }

    /// <summary>
    /// Each pass waits 0.05 s, shows one sprite and advances the index. With 8 sprites, frames 0 to
    /// 7 play and then index 0 comes back, about 20 sprites per second.
    /// </summary>
    IEnumerator Animation()
    {
        yield return new WaitForSeconds(0.05f);

        loadingImage.sprite = animationFrame[frame];
        frame++;

        if (frame == animationFrame.Length)
        {
            frame = 0;
        }

        // The next pass is started by name, so the StopCoroutine("Animation") call in Hide can end
        // the loop.
        StartCoroutine("Animation");
    }

    #region Overrides

    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// Stops the animation and destroys the box after hiding it.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        StopCoroutine("Animation");
        ScreenDestroy();
    }

    public override void AnimatedShow(TweenTypes tweenType, float speed = 1f)
    {
        // Registers the box's name among the open view controllers before animating.
        UIMasterGamePlay.instance.viewControllersCurrentlyOn.Add(this.name);
        Animate(tweenType, speed);
        Show("loading");
    }

    #endregion

    #region UI Events

    /// <summary>
    /// Runs the cancel action first, so the covered controller closes before the box fades.
    /// </summary>
    public void CancelButton()
    {
        if (cancelAction != null)
        {
            cancelAction();
        }

        AlphaAnimationHide();
    }

    public void Complete()
    {
        AlphaAnimationHide();
    }

    #endregion
}

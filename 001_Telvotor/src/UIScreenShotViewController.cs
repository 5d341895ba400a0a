/*
 * Displays a screenshot popup as a lazily loaded singleton view. LoadImage fades the view in,
 * records the image path and brings it to the front. AnimatedShow clears
 * UIMasterGamePlay.showingGame and registers the view, and ScreenDestroy reverses this: it resets
 * imageLoaded, destroys the textures, restores showingGame and has UIMasterGamePlay remove the
 * screen. Hide and CloseButton both end in ScreenDestroy.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIScreenShotViewController : UIViewController
{
    private const string prefabName = "UIScreenShotViewController";
    private static UIScreenShotViewController _instance = null;
    public RawImage image;
    Texture2D photo;

    public string path;
    /// <summary>
    /// Static, so it is shared by every instance; Start and ScreenDestroy reset it to false.
    /// </summary>
    public static bool imageLoaded = false;

    public static UIScreenShotViewController instance
    {
        get
        {
            if (_instance == null)
            {
                UIScreenShotViewController original = Resources.Load<UIScreenShotViewController>(UIMasterGamePlay.uiPrefabsPath + prefabName);

                _instance = Instantiate(original, UIMasterGamePlay.instance.popupsLoadedParentTransform);

                _instance.master = FindObjectOfType<UIMaster>();
            }

            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    /// <summary>
    /// Only stores the path; the texture is not loaded from it here.
    /// </summary>
    public void LoadImage(string imagePath)
    {
        AlphaAnimationShow();
        path = imagePath;
        BringToFront();
    }

    public override void AnimatedShow(TweenTypes tweenType, float speed = 1)
    {
        UIMasterGamePlay.showingGame = false;

        UIMasterGamePlay.instance.viewControllersCurrentlyOn.Add(name);

        Animate(tweenType, speed, false);

        Show();
    }

    /// <summary>
    /// Releases both the photo texture and the texture on the RawImage before the screen is
    /// removed.
    /// </summary>
    public override void ScreenDestroy()
    {
        imageLoaded = false;
        Destroy(photo);

        UIMasterGamePlay.showingGame = true;

        DestroyImmediate(image.texture);

        UIMasterGamePlay.instance.ScreenDestroy(this);
    }

    public override void Start()
    {
        imageLoaded = false;
        instance = this;
    }

    public void FacebookButton()
    {
    }

    public void SaveButton()
    {
    }

    public void InstagramButton()
    {
        Debug.Log("To implement: InstagramButton");
    }

    public void MessageButton()
    {
    }

    public void TweeterButton()
    {
        Debug.Log("To implement: TweeterButton");
    }

    public override void Hide()
    {
        Debug.Log("Hidding");
        ScreenDestroy();
        base.Hide();
    }

    public void CloseButton()
    {
        image.gameObject.SetActive(false);
        ScreenDestroy();
    }
}

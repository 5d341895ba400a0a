/*
 * Drives the player profile screen. A lazily created singleton fills a UIUserProfileView with the
 * name, email, picture, passcode and QR image, and sends the email, username, password and
 * member-page actions to the shared web view controller. Show takes over from whatever screen is
 * current and subscribes to the image picker, and Hide removes that subscription; the metadata
 * subscription added in Start is removed in AlphaAnimationHide and OnDisable. A picked photo is
 * read from disk, squared, shown on this view and the gameplay view, stored on the player, written
 * to a local PNG and sent to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIUserProfileController : UIViewController
{
    #region Instance variables

    private const string prefabName = "UIUserProfileViewController";
    private static UIUserProfileController _instance;

    private UIWaitingBox waitingBox;

    /// <summary>
    /// View holding the texts and images this controller writes to; the inspector must assign it,
    /// because Start calls view.SetUp right away.
    /// </summary>
    [SerializeField]
    private UIUserProfileView view;
    // The QR code service the passcode is drawn by (an inspector setting).
    public string qrApi = "https://api.qrserver.com/v1/create-qr-code/";
    #endregion

    #region Properties

    /// <summary>
    /// Creates the profile screen the first time it is read: the prefab is loaded from Resources
    /// under uiPrefabsPath and instantiated under the menus parent. Later reads return the same
    /// object until the setter replaces or clears it.
    /// </summary>
    public static UIUserProfileController instance
    {
        get
        {
            if (_instance == null)
            {
                UIUserProfileController prefab = Resources.Load<UIUserProfileController>(UIMasterGamePlay.uiPrefabsPath + prefabName);

                _instance = Instantiate(prefab, UIMasterGamePlay.instance.menusLoadedParentTransform);
                _instance.master = FindObjectOfType<UIMaster>();
            }

            return _instance;
        }
        set
        {
            _instance = value;
        }
    } // Property instance

    #endregion

    #region Telvotor.Unimgpicker

    /// <summary>
    /// Image picker whose Completed event is subscribed in Show and unsubscribed in Hide, so each
    /// Show should be matched by one Hide or Picker_Completed runs more than once per pick.
    /// </summary>
    Telvotor.Unimgpicker picker;

    #endregion

    #region Overrides

    public override void Hide()
    {
        picker.Completed -= Picker_Completed;

        base.Hide();
    }

    #endregion

    public void LoginExistingClick()
    {
        Player.Data.hasSocial = true;
    }

    /// <summary>
    /// Removes the SetEmail handler that Start added, so player metadata changes stop updating this
    /// hidden screen.
    /// </summary>
    public override void AlphaAnimationHide()
    {
        Master.player.data.OnMetaChanged -= SetEmail;
        base.AlphaAnimationHide();
    }

    public void ResetGameToNew()
    {
    }

    #region UI Update

    /// <summary>
    /// Reads _instance and not the instance property, so it does nothing if the profile screen was
    /// never created and it never loads the prefab.
    /// </summary>
    public static void UpdateUserName(string username)
    {
        if (_instance == null)
            return;

        _instance.view.usernameText.text = username;
    }

    #endregion

    /// <summary>
    /// Opens the profile unless its clone name is already in the list of open controllers. Unity
    /// names the instantiated prefab "UIUserProfileViewController(Clone)".
    /// </summary>
    public void LoadProfile()
    {
        if (!UIMasterGamePlay.instance.viewControllersCurrentlyOn.Contains("UIUserProfileViewController(Clone)"))
        {
            if (UIMasterGamePlay.instance.uICurrentlyOn != null)
            {
                // While the game is showing, control goes back to the menu. Otherwise the current
                // screen is destroyed if it was loaded from memory, or faded out if not.
                if (UIMasterGamePlay.showingGame)
                {
                    UIGamePlayViewController.instance.GoToMenu();
                }
                else
                {
                    if (UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().loadedFromMemory)
                    {
                        UIMasterGamePlay.instance.ScreenDestroy(UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>(), false);
                    }
                    else
                    {
                        UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().AlphaAnimationHide();
                    }
                }
            }
            AlphaAnimationShow();
        }
    }

    public void GoToWikiProfileClick()
    {
        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.showeUser, Master.player.data.user_name, false);
    }

    public void InviteByMessage()
    {

    }

    public void InviteByFacebook()
    {

    }

    /// <summary>
    /// Shows the localized "generating" text at once. PasscodeGeneration then replaces it with the
    /// real passcode and a QR image.
    /// </summary>
    public void ShowMyPasscode()
    {
        view.SetPasscode(GameDictionary.GetText("profile_generating_passcode"), true);
        StartCoroutine(PasscodeGeneration());
    }

    /// <summary>
    /// Waits for the server passcode request, whose callback writes the passcode into passcodeText.
    /// </summary>
    IEnumerator PasscodeGeneration()
    {
        yield return StartCoroutine(Master.server.GetPasscode((passcode) =>
        {
            view.SetPasscode(passcode, true);
        }));

        // If passcodeText still holds the "generating" text, no passcode arrived and no QR image
        // is requested.
        if (view.passcodeText.text != GameDictionary.GetText("profile_generating_passcode"))
        {
            // Asks qrApi for a 150x150 image, passing the displayed passcode as the data
            // parameter.
            var qrwww = new WWW(qrApi + "?size=150x150&data=" + view.passcodeText.text);
            yield return qrwww;

            view.SetQR(qrwww.texture, true);
        }
    }

    #region EMAIL SETTER

    /// <summary>
    /// Streams the user to the server, then opens the username-change web page without returning to
    /// gameplay afterwards.
    /// </summary>
    public void UsernameChange()
    {
        Master.instance.StreamUser();
        UIWikiDotViewController.instance.AlphaAnimationShow();
        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.username, string.Empty, false);
    }

    public void ShowEmailWEB()
    {
        UIWikiDotViewController.instance.AlphaAnimationShow();

        if (Master.player.data.email == null || Master.player.data.email == string.Empty)
        {
            UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.email, string.Empty, false);
        }
        else
        {
            UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.email, string.Empty, false);
        }
    }

    #endregion 

    /// <summary>
    /// Fades out the current screen unless it is this one, so the two views don't stay on screen
    /// together.
    /// </summary>
    public override void Show()
    {
        if (UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>() != this)
        {
            UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().AlphaAnimationHide();
        }

        // When the player has no email, the email page opens automatically, but only while the
        // EMAIL_SHOWN key is absent. The key is written first, so later Shows skip it.
        if (Master.player.data.email == null || Master.player.data.email == string.Empty)
        {
            if (!ZPlayerPrefs.HasKey("EMAIL_SHOWN"))
            {
                ZPlayerPrefs.SetInt("EMAIL_SHOWN", 1);
                ShowEmailWEB();
            }
        }

        base.Show();
        SetEmail();
        view.UpdateProfilePicture(UIGamePlayViewController.instance.profilePicture.texture);

        picker = Telvotor.Unimgpicker.instance;
        picker.Completed += Picker_Completed;
    }

    /// <summary>
    /// Passes true only for a non-null, non-empty email. The view then shows that address, or else
    /// a localized prompt.
    /// </summary>
    public void SetEmail()
    {
        view.SetEmail(Master.player.data.email != null && Master.player.data.email != string.Empty);
    }

    public void OnDisable()
    {
        Master.player.data.OnMetaChanged -= SetEmail;
    }

    public void ChangeProfilePicture()
    {
    }

    /// <summary>
    /// Expects the picker to report "path|orientation". For example "/x/a.jpg|4" gives the path
    /// "/x/a.jpg" and orientation 4. The part after '|' must parse as an integer.
    /// </summary>
    private void Picker_Completed(string path)
    {
        Dev.Log("Picker gave us this" + path);
        string[] splitString = path.Split('|');
        StartCoroutine(PhotoCorutine(splitString[0], int.Parse(splitString[1])));
    }

    IEnumerator PhotoCorutine(string path, int orientation = 0)
    {
        string url = "file://" + path;
        WWW www = new WWW(url);
        
        yield return www;

        // A 2x2 texture is created first; LoadImage replaces its size and contents with the
        // decoded image.
        Texture2D texture = new Texture2D(2, 2);

        // On a read error or an image that can't be decoded, the error is logged and the coroutine
        // stops before any view or player data changes.
        if (!string.IsNullOrEmpty(www.error) || !texture.LoadImage(www.bytes))
        {
            Dev.LogError("Failed to load texture url:" + url);
            yield break;
        }

        Dev.Log("Ok photo uploaded");

        // Crops and scales the photo to 250x250. The flag passed on is true only for orientation
        // 4.
        texture = Utilites.SquereTexture2D(texture, 250, 250, orientation == 4);

        Dev.Log("Squared");

        view.UpdateProfilePicture(texture);
        UIGamePlayViewController.instance.profilePicture.texture = texture;

        Master.player.data.hasProfilePicture = true;
        Master.player.data.profilePicture = texture;

        if (waitingBox != null)
            waitingBox.messageText.text = "UPLOADING";

        Dev.Log("Set to account");
        // Points the player's picture URL at the CDN path named after the user id plus ".png",
        // before the bytes are uploaded.
        Master.player.data.profilePictureUrl = MasterData.game.appConfig.domain_cdn + "assets/images/userphotos/" + Player.Data.user_id + ".png";
        byte[] bytes = texture.EncodeToPNG();

        // Keeps a local copy as profile.png under MasterData.filePath, then waits for the upload
        // before saving the player.
        System.IO.File.WriteAllBytes(MasterData.filePath + "/profile.png", bytes);
        yield return Master.server.SendingPhoto(bytes);

        Master.player.SaveInGame();

        if (waitingBox != null)
            waitingBox.Complete();
    }

    public void ResetPasswordButton()
    {
        UIWikiDotViewController.instance.AlphaAnimationShow();
        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.password, string.Empty, false);
    }

    public void textureLoadFailed(string error)
    {
    }

    public void FBConnectClick()
    {
    }


    /// <summary>
    /// Asks for confirmation first; only the yes action starts StreamAndShow.
    /// </summary>
    public void ResetGameClick()
    {
        System.Action yes = delegate ()
        {
            StartCoroutine(StreamAndShow());
        };

        UIMessageBox.instance.ResetDataPop(yes);

    }

    /// <summary>
    /// Waits for the user data to finish streaming to the server before the reset. It then sets
    /// snooping mode, which also stops the web view and waiting box from returning to gameplay, and
    /// flags data deletion.
    /// </summary>
    IEnumerator StreamAndShow()
    {
        yield return Master.server.StreamUserData();
        Master.snoopingMode = true;
        Deleter.deleteData = true;
        Master.instance.ResetGame();
    }

    #region Functions Calls

    public override void Start()
    {
        // Keeps the email label in step with the player's metadata. AlphaAnimationHide and
        // OnDisable remove this handler.
        Master.player.data.OnMetaChanged += SetEmail;

        view.SetUp();

    }
    #endregion
}

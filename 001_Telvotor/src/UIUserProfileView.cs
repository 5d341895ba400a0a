/*
 * Passive profile view that holds the UI references UIUserProfileController writes to. It fills
 * localized labels and player details once on SetUp, then updates the passcode, email, picture and
 * QR image when the controller calls it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUserProfileView : MonoBehaviour
{
    #region UI Components
    public Text usernameText;
    public GameObject emailButton;
    public Text locationText;
    public Text email;
    public RawImage profilePicture;
    public RawImage flagImage;
    public Text passcodeText;
    public Text userEmailText;
    public Text buttonTextWikiProfile;
    public Text buttonTextEditUserName;
    public Text buttonTextFacebookConnect;
    public Text buttonTextRestart;
    public Text mainMenuLabel;
    public Text backToReefLabel;
    public RawImage QRCode;


    public GameObject passcodeButtonObj;
    public GameObject facebookButtonObj;
    #endregion

    /// <summary>
    /// Fills the button and menu labels from GameDictionary keys, shows the player's name, location
    /// name and the flag found by its short name, and starts with the passcode and facebook button
    /// objects hidden.
    /// </summary>
    public void SetUp ()
    {
        buttonTextWikiProfile.text = GameDictionary.GetText("profile_wiki_profile");
        buttonTextEditUserName.text = GameDictionary.GetText("profile_edit_username");
        buttonTextFacebookConnect.text = GameDictionary.GetText("profile_facebook");
        buttonTextRestart.text = GameDictionary.GetText("profile_restart");
        usernameText.text = Player.Data.user_name;
        locationText.text = Player.Data.location.longName;
        flagImage.texture = GameResources.UIResources.GetFlagByName(Player.Data.location.shortName);
        mainMenuLabel.text = GameDictionary.GetText("back_to_menu_label");
        backToReefLabel.text = GameDictionary.GetText("back_to_reef_label");
        passcodeButtonObj.SetActive(false);
        facebookButtonObj.SetActive(false);
    }

    /// <summary>
    /// Sets the text and shows or hides the passcode text object. The controller passes true both
    /// for the placeholder and for the real passcode.
    /// </summary>
    public void SetPasscode(string text, bool active = true)
    {
        passcodeText.gameObject.SetActive(active);
        passcodeText.text = text;
    }

    /// <summary>
    /// Shows the player's email when emailSet is true; otherwise shows the localized "set email"
    /// prompt.
    /// </summary>
    public void SetEmail(bool emailSet)
    {
        userEmailText.text = emailSet ? Master.player.data.email : GameDictionary.GetText("profile_set_email");
    }

    public void UpdateProfilePicture(Texture profileTexture)
    {
        profilePicture.texture = profileTexture;
    }

    /// <summary>
    /// Sets the QR texture, then shows or hides its object according to active.
    /// </summary>
    public void SetQR(Texture texture, bool active = true)
    {
        QRCode.texture = texture;
        QRCode.gameObject.SetActive(active);
    }
}

/*
 * Edits the username through the device's on-screen keyboard. Show fills the field with the
 * current name and opens a keyboard. Update copies the keyboard's text into the field each frame,
 * then closes the screen on cancel or sends the name to the server when the keyboard is done.
 * UsernameError marks the field as rejected so that selecting it again restarts the edit, and
 * UsernameSuccess updates the name labels and closes the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIUsernameChangeViewController : UIViewController
{
    public static UIUsernameChangeViewController instance;

    #region Inspector variables

    [SerializeField]
    public InputField username;
    [SerializeField]
    public GameObject usernameWrongText;
    [SerializeField]
    public GameObject confirmButton;
    [SerializeField]
    public Image usernameInputBackground;
    [SerializeField]
    public Sprite goodValidation;
    [SerializeField]
    public Sprite beforeValidation;
    [SerializeField]
    public Sprite badValidation;
    [SerializeField]
    public Text placeholder;

    #endregion

    /// <summary>
    /// Open keyboard, or null when none is open; Update does nothing while it is null.
    /// </summary>
    TouchScreenKeyboard keyboard = null;

    /// <summary>
    /// Restarts the edit only when the username field is selected after UsernameError has set
    /// reserved.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        if (eventData.selectedObject == username.gameObject && reserved)
        {
            Show();
        }
    }

    void Update()
    {
        if (keyboard == null)
        {
            return;
        }

        username.text = keyboard.text;

        // Cancel is checked first and nulls the keyboard, which is why the done check below tests
        // for null again.
        if (keyboard.wasCanceled)
        {
            keyboard.active = false;
            keyboard = null;
            AlphaAnimationHide();
        }

        if (keyboard != null && keyboard.done)
        {
            keyboard.active = false;
            keyboard = null;
            SetUsername();
        }
    }

    /// <summary>
    /// Closes the keyboard without hiding or destroying the screen.
    /// </summary>
    public void CancelInput()
    {
        if (keyboard != null)
        {
            keyboard.active = false;
            keyboard = null;
        }
    }

    // Use this for initialization
    void Start ()
    {
        keyboard = null;
        instance = this;
        base.Start();
    }

    bool reserved = false;
    public override void Show ()
    {
        reserved = false;

        username.text = Player.Data.user_name;
        placeholder.text = Player.Data.user_name;

        // Selects the field and simulates a click on it, then opens a keyboard prefilled with the
        // current name and moves the caret to the end.
        EventSystem.current.SetSelectedGameObject(username.gameObject, null);
        username.OnPointerClick(new PointerEventData(EventSystem.current));
        keyboard = TouchScreenKeyboard.Open(Player.Data.user_name, TouchScreenKeyboardType.Default);
        username.MoveTextEnd(false);

        usernameWrongText.SetActive(false);
        usernameInputBackground.sprite = beforeValidation;

        base.Show();
    }

    /// <summary>
    /// Hides the screen without the alpha animation and destroys its GameObject, so a later edit
    /// needs a new instance.
    /// </summary>
    public override void AlphaAnimationHide()
    {
        base.Hide();
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the error state and sets reserved, so the next selection of the field calls Show again
    /// and resets the flag.
    /// </summary>
    public void UsernameError()
    {
        confirmButton.SetActive(true);
        usernameInputBackground.sprite = badValidation;
        usernameWrongText.SetActive(true);
        username.text = "reserverd";
        reserved = true;
    }

    /// <summary>
    /// Copies the player's current name into the gameplay label and, if it exists, the profile
    /// screen, then closes this screen.
    /// </summary>
    public void UsernameSuccess()
    {
        usernameInputBackground.sprite = goodValidation;
        UIGamePlayViewController.instance.usernameText.text = Player.Data.user_name;
        UIUserProfileController.UpdateUserName(Player.Data.user_name);
        AlphaAnimationHide();
    }

    public void SetUsername()
    {
        Master.server.SetUsername(username.text);
    }
}

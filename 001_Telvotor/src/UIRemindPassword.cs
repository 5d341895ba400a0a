/*
 * Shows a URL in a UniWebView created on demand, with the over object active while the view is
 * open. When the page sends a message with a hide argument, any p argument is first passed to
 * UILogin.instance.LoginViaPasscode, and then the view is torn down. Setting the uniweb property
 * to null is the teardown path: it stops, hides and clears the view, removes the event handlers
 * and destroys both the component and its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIRemindPassword : MonoBehaviour
{
    public static UIRemindPassword instace;

    public GameObject button;

    public GameObject over;

    void Start()
    {

        instace = this;
    }

    [SerializeField]
    private UniWebView _uniweb;

    private GameObject _uniwebGO;
    public UniWebView uniweb
    {

        get {
            if (_uniweb != null)
            {
                return _uniweb;
            }
            return null;
        }
        // Only null is acted on; a non-null assignment is ignored, so views come only from
        // CreateUniWeb.
        set {
            if (value == null && _uniweb != null)
            {


                _uniweb.Stop();
                _uniweb.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
                _uniweb.CleanCache();
                over.SetActive(false);
                // Removing handlers through the getter still works here because _uniweb is cleared
                // only after these lines.
                uniweb.OnPageFinished -= Uniweb_OnPageFinished;
                uniweb.OnPageErrorReceived -= Uniweb_OnPageErrorReceived;
                uniweb.OnMessageReceived -= Uniweb_OnMessageReceived;
                Destroy(_uniweb);
                _uniweb = null;

                if (_uniwebGO != null)
                {
                    Destroy(_uniwebGO);
                }
            }
        }
    }
    public void CreateUniWeb()
    {

        // An existing view is torn down first, so at most one view and one set of handlers exists
        // at a time.
        if (_uniweb != null)
        {
            uniweb = null;
        }
        over.SetActive(true);


        _uniwebGO = new GameObject("UniWebView");
        _uniweb = _uniwebGO.AddComponent<UniWebView>();

        _uniweb.SetShowSpinnerWhileLoading(true);
        _uniweb.OnPageFinished += Uniweb_OnPageFinished;
        _uniweb.SetBackButtonEnabled(false);
        _uniweb.OnPageErrorReceived += Uniweb_OnPageErrorReceived;
        uniweb.OnMessageReceived += Uniweb_OnMessageReceived;
    }
    public void ShowUrl(string url)
    {
        CreateUniWeb();
        uniweb.url = url;
        // The frame spans the full height and the screen width less 100 pixels; for example, it is
        // 980 wide on a 1080-pixel screen.
        uniweb.Frame = new Rect(0, 0, Screen.width - 100, Screen.height);
        Debug.Log(url);
        uniweb.Load(url);
        uniweb.Show(true, UniWebViewTransitionEdge.Bottom, 0.4f);
        uniweb.SetShowToolbar(true, true, true, false);

    }

    private void Uniweb_OnMessageReceived(UniWebView webView, UniWebViewMessage message) {
        UnityEngine.Dev.Log(message.ToString());
        if (message.Args.ContainsKey("hide")) {
            UnityEngine.Dev.Log("hideme");
            if (instace != null) {
                if (message.Args.ContainsKey("p")) {
                    UILogin.instance.LoginViaPasscode(message.Args["p"]);
                }
                uniweb.Hide(true, UniWebViewTransitionEdge.Bottom, 0.4f);
                // Assigning null runs the setter's teardown, which also deactivates the over
                // object.
                uniweb = null;
            }
        }
    }

    void Uniweb_OnPageErrorReceived(UniWebView webView, int errorCode, string errorMessage) {
    }
    void Uniweb_OnPageFinished(UniWebView webView, int statusCode, string url) {
        UnityEngine.Dev.Log("Website loaded");
        uniweb.Show(true, UniWebViewTransitionEdge.Bottom, 0.4f);
        uniweb.SetShowSpinnerWhileLoading(true);
        uniweb.SetToolbarDoneButtonText("Close");
    }

    public void Close()
    {
    }

}

/*
 * Keeps a web view holder alive across scene loads and exposes it through the static instance set
 * in Start; the message and load handlers only log.
 */
using UnityEngine;

public class InitWebView : MonoBehaviour {
    public UniWebView webView;
    public static InitWebView instance;

    public void LoginToService()
    {
    }

    void WebView_OnReceivedMessage(UniWebView webVieww, UniWebViewMessage message)
    {
        Debug.Log("Web view");
    }

    void WebView_OnLoadComplete(UniWebView webVieww, bool success, string errorMessage)
    {
        Debug.Log("Web view");
    }
    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(gameObject);

        instance = this;
    }
}

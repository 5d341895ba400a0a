using UnityEngine;

public class URLTyper : MonoBehaviour
{
    public static string link = string.Empty;

    public void OnOpenWithUrl(string url)
    {
        link = url.Replace("reef://", string.Empty);
    }
}

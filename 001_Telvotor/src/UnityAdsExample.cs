/*
 * Initializes Unity Ads and AppOnboard at startup. ShowRewardedAd shows an AppOnboard presentation
 * for a zone when AppOnboard reports that one should be shown.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsExample : MonoBehaviour
{

    void Start()
    {
        Advertisement.Initialize("YOUR_GAME_ID", true);
        AppOnboard.Instance.InitWithAppIdZoneIds("YOUR_APP_ID", new[] { "YOUR_ZONE_ID" });
    }

    /// <summary>
    /// Returns true only when a presentation was requested; ShowRewardedAd ignores the result.
    /// </summary>
    bool ShowAppOnboard(string zoneId)
    {
        Debug.Log("Show AppOnBoard called");
        Debug.Log("Let's show AOB " + zoneId);
        if (AppOnboard.Instance.ShouldShowPresentationForZoneId(zoneId))
        {
            Debug.Log("AppOnBoard returned TRUE");
            AppOnboard.Instance.ShowPresentationForZoneId(zoneId);
            Debug.Log("Show");
            return true;
        }
        Debug.Log("AppOnBoard returned FALSE");
        return false;
    }

    public void ShowRewardedAd()
    {
        ShowAppOnboard("YOUR_ZONE_ID");
    }

    void HandleShowResult(ShowResult result)
    {
        // Each of the three ShowResult outcomes gets its own log line, and Failed is logged as an
        // error.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

}

/*
 * Holds a connection flag and counts of unread notifications and conversations, kept as strings
 * that start at "0" and hidden from the Inspector. Every method body, Start included, is empty, so
 * calling them changes nothing.
 */
using UnityEngine;

public class GetSocialIntegration : MonoBehaviour
{

    public bool      connected;
    private string   getSocialUnityVersion;

    [HideInInspector]
    public string unreadNotificationsCount = "0";

    [HideInInspector]
    public string unreadConversationsCount = "0";

    // Use this for initialization
    void Start()
    {

    }

    public void NewFriendInvitation(int number)
    {

    }
    public void NotificationUpdate(int count)
    {
    }

    public void ShowProfile()
    {
    }

    public void ShowFriends()
    {
    }

    public void ShowChat()
    {
    }

    public void SetPicture()
    {
    }

    public void SetUsername(string username)
    {
    }

    public void LevelUpPost(int level)
    {
    }

    public void InitGetSocial()
    {
    }
}

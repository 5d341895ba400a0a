/*
 * One leaderboard row. It copies a user's flag, grouped XP, name, rank, level and location, and
 * highlights the row when it is the player's own. For other users, it opens the shared profile
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeaderBoardCell : UICell
{
    public int userID;

    public bool isThisMe;
    public RawImage userAvatar;
    public Text userLevel;
    public Text userName;
    public TMPro.TextMeshProUGUI userExp;
    public RawImage countryFlag;
    public Text userLocationInfo;
    public Text rank;
    public GameObject orangeFrame;

    public Image rankBackground;

    public int partID;

    Leaderboard.User user;

    public void SetUp (Leaderboard.User leaderBoardUser, bool isThisMyCell, int partId)
    {
        user = leaderBoardUser;

        countryFlag.texture = GameResources.UIResources.GetFlagByName(user.flag);

        
        // xp arrives as a string, and int.Parse throws on non-numeric text. A value of 12345 shows
        // as 12,345 under comma grouping.
        userExp.text = string.Format("{0:n0}", int.Parse(user.xp));
        userName.text = user.user_name;
        rank.text = string.Format("#{0}", user.rank);
        userLevel.text = user.level;
        userLocationInfo.text = user.location;

        userID = user.user_id;

        partID = partId;

        isThisMe = isThisMyCell;

        if (isThisMe)
        {
            orangeFrame.SetActive(true);
            rankBackground.color = Color.white;
        }
        else
        {
            orangeFrame.SetActive(false);
            rankBackground.color = Color.black;
        }

        gameObject.SetActive(true);

        // Rebuilds the flag's parent layout at once, so its size follows the new texts in this
        // frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(countryFlag.transform.parent.GetComponent<RectTransform>());
    }

    public void OpenPopUp()
    {
        if(!isThisMe)
        {
            // The popup reuses the avatar texture already shown in this row.
            UILeaderboardPopUp.instance.SetUp(user, userAvatar.texture);

            UILeaderboardPopUp.instance.AlphaAnimationShow();
        }
    }
}

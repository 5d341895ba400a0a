/*
 * Each frame, shows the selected young fish's time to grow up and its growth fill, and hands back
 * to the details menu once the fish is grown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInfantMenu : MonoBehaviour
{
    public Text toGrownTime;

    public Image toGrownBar;

    public Button speedUpButton;

    void Update()
    {
        // Skips the frame while no details controller or fish is set.
        if (UIGameFishDetailsViewController.instance != null && UIGameFishDetailsViewController.instance.fish != null)
        {

            System.TimeSpan growUpTimeLeft = UIGameFishDetailsViewController.instance.fish.data.timetoGrowUp();



            if (growUpTimeLeft.TotalSeconds > 0)
            {
                string textTimer = string.Empty;

                // Over 24 hours, only whole days are shown: 50 hours reads "2 days". Anything less
                // reads as hh:mm:ss.
                if (growUpTimeLeft.TotalHours > 24)
                {
                    textTimer = growUpTimeLeft.Days.ToString() + " days";
                }
                else
                {
                    textTimer = string.Format("{0:D2}:{1:D2}:{2:D2}", growUpTimeLeft.Hours, growUpTimeLeft.Minutes, growUpTimeLeft.Seconds);
                }

                toGrownTime.text = textTimer;
            }
            else
            {
                toGrownTime.text = "Birthday!";
            }

            toGrownBar.fillAmount = UIGameFishDetailsViewController.instance.fish.data.growingPercent();

            if (UIGameFishDetailsViewController.instance.fish.data.isGrown)
            {
                // Grown fish switch to the menu chosen by ShowMenu.
                UIGameFishDetailsViewController.instance.ShowMenu();
            }


        }

    }


}

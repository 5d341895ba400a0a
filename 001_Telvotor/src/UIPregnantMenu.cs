/*
 * Each frame, shows the selected fish's remaining breeding time as hh:mm:ss with a fill bar. Once
 * the fish is no longer pregnant, it hands back to the details menu. A finished timer reads
 * "Birthday!".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPregnantMenu : MonoBehaviour
{

    public Text breedTime;
    public Image breedingBar;

    public Button speedUpButton;

    void Update()
    {

        System.TimeSpan birthingTimeLeft = UIGameFishDetailsViewController.instance.fish.data.breeding().timeLeft();

        if (birthingTimeLeft.TotalSeconds > 0)
        {
            breedTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", birthingTimeLeft.Hours, birthingTimeLeft.Minutes, birthingTimeLeft.Seconds);
        }
        else
        {
            breedTime.text = "Birthday!";
        }


        breedingBar.fillAmount = UIGameFishDetailsViewController.instance.fish.data.breeding().percentage();

        if (!UIGameFishDetailsViewController.instance.fish.data.isPregnant)
        {
            UIGameFishDetailsViewController.instance.ShowMenu();
        }


    }





}

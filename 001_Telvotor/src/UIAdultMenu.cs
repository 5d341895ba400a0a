/*
 * Updates the adult fish's detail panel each frame, using the fish selected in
 * UIGameFishDetailsViewController. It shows a hearts counter and fill against the species'
 * maximum, and a happiness percentage, fill and sprite picked from configured ranges. While hearts
 * are below the maximum, the mark either spins a loading sprite or blinks an exclamation,
 * depending on isColecting. Once hearts are full, the heart pulses, shows a check mark and starts
 * a looped heartbeat sound, which the not-full branch destroys again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIAdultMenu : MonoBehaviour
{
    [Serializable]
    public struct HappinessImage
    {
        public Sprite image;
        public float bottomValue;
        public float topValue;

        public bool inRange(float happinesPercentage)
        {

            if (happinesPercentage >= bottomValue && happinesPercentage <= topValue)
                return true;

            return false;

        }
    }

    public Text heartCountText;

    public Sprite checkMark;
    public Sprite exclamationMark;
    public Sprite loadMark;

    public GameObject heartImage;
    public Image heartPercentageImage;
    public Image heartMark;

    public GameObject breedButton;


    public HappinessImage[] happinessImages;

    public Image happinessPercentageImage;
    public Image happinessImage;

    public Text happinesPercentageText;



    public float testInout;

    public bool isColecting = true;

    Color brightingColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);

    /// <summary>
    /// Returns the first entry whose inclusive range holds the value, so a shared border value goes
    /// to the earlier array entry. A value outside every range throws.
    /// </summary>
    Sprite GetHappinessImage(float happinessPercentage)
    {
        for (int i = 0; i < happinessImages.Length; i++)
        {
            if (happinessImages[i].inRange(happinessPercentage))
                return happinessImages[i].image;
        }

        throw new UnityException("Percentage does not match any range");
    }

    
    // Update is called once per frame
    void Update()
    {
        UpdateHearts();
        // Happiness is scaled by 100, so 0.42 becomes 42 and both the display and the range lookup
        // work in percent.
        UpdateHappiness(UIGameFishDetailsViewController.instance.fish.data.happiness * 100);
    }

    void UpdateHappiness(float fishHappiness)
    {
        if (Master.snoopingMode)
            return;

        happinesPercentageText.text = Mathf.RoundToInt(fishHappiness) + "%";
        // Fill goes back to the 0..1 scale: 42 gives 0.42.
        happinessPercentageImage.fillAmount = fishHappiness / 100;
        happinessImage.sprite = GetHappinessImage(fishHappiness);
    }

    void UpdateHearts()
    {
        heartCountText.text = UIGameFishDetailsViewController.instance.fish.data.generatedHeartsCount() + "/" + MasterData.game.animals[UIGameFishDetailsViewController.instance.fish.data.speciesID].game.heartMaxCount;
        // The float cast avoids integer division: 3 of 5 hearts fills 0.6, not 0.
        heartPercentageImage.fillAmount = (float)UIGameFishDetailsViewController.instance.fish.data.generatedHeartsCount() / MasterData.game.animals[UIGameFishDetailsViewController.instance.fish.data.speciesID].game.heartMaxCount;



        if (UIGameFishDetailsViewController.instance.fish.data.generatedHeartsCount() != MasterData.game.animals[UIGameFishDetailsViewController.instance.fish.data.speciesID].game.heartMaxCount)
        {
            if (heartImage.transform.localScale != Vector3.one)
                heartImage.transform.localScale = Vector3.one;

            // Stops the heartbeat loop started by the full branch, so it only sounds while hearts
            // are at their maximum.
            if (Audio.instance.loopedSound != null)
                GameObject.Destroy(Audio.instance.loopedSound.gameObject);

            if (isColecting)
            {
                heartMark.gameObject.transform.Rotate(0f, 0f, -100 * Time.deltaTime);
                heartMark.sprite = loadMark;
                heartMark.color = Color.white;
            }
            else
            {
                // PingPong over 0.5 moves alpha from 0.5 up to 1.0 and back, which makes the
                // exclamation mark blink.
                brightingColor = new Color(1.0f, 1.0f, 1.0f, 0.5f + Mathf.PingPong(Time.time, 0.5f));
                heartMark.color = brightingColor;
                // Clears the rotation left over from the spinning loading sprite.
                heartMark.gameObject.transform.eulerAngles = Vector3.zero;
                heartMark.sprite = exclamationMark;
            }
        }
        else
        {

            // Eased pulse: the heart's scale swings between 1 and 1.25, with one full cycle every
            // two-thirds of a second.
            heartImage.transform.localScale = Vector3.one * (UIMasterGamePlay.InOutQuadBlend(Mathf.PingPong(Time.time * 3, 1)) * 0.25f + 1);

            heartMark.gameObject.transform.eulerAngles = Vector3.zero;
            heartMark.sprite = checkMark;
            heartMark.color = Color.white;

            // Starts the loop only when none is playing, so the clip is not restarted every frame.
            if (Audio.instance.loopedSound == null)
                Audio.instance.PlayClip(GameResources.SoundsResources.heartsBeat, true);
        }       
    }
    
}

/*
 * Drives one row of the fish-selection list for a single owned fish. Each frame, Update refreshes
 * the panel matching the cached evolutionState: a breeding countdown, a growth countdown, hearts
 * and happiness, or time left on the market. UpdateEvolutionState then derives the state again
 * from fishData and calls ShowCell only when it differs, which swaps the visible sub-menu.
 * Entering the sale state sends an asynchronous server request whose callback sets endSellTime.
 * Buttons on the row collect hearts, toggle notifications and make the camera follow this fish.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIFishesInSelectionCell : MonoBehaviour
{
    public enum EvolutionState
    {
        breeding,
        young,
        adult,
        onSale
    }
    /// <summary>
    /// Holds an EvolutionState as an int, so switch cases 0 to 3 follow the enum order. Its default
    /// of 0 means breeding until UpdateEvolutionState picks another state.
    /// </summary>
    int evolutionState; // 0 breeding, 1 young, 2 adult, 3 sale;
    public enum RareTypes
    {
        popular,
        star,
        diamond
    }

    [HideInInspector]
    public UserData.FishData fishData;
    public RawImage fishImage;

    /// <summary>
    /// fish nickname
    /// </summary>
    public Text fishNameText;
    /// <summary>
    /// genus species
    /// </summary>
    public Text speciesNameText;

    public GameObject outlineImage;

    public GameObject infantMenu;
    public GameObject breedingMenu;
    public GameObject adultMenu;
    public GameObject sellMenu;

    public Text heartCountText;
    public Sprite checkMark;
    public Sprite exclamationMark;
    public Sprite loadMark;

    public Image heartPercentageImage;
    public Image heartMark;
    public Image happyImage;

    public Text breedTime;
    public Image breedingBar;
    public Text toGrownTime;
    public Image toGrownBar;
    public Text tillSellEndTime;
    public Image tillSellEndImage;

    [HideInInspector]
    public DateTime endSellTime;

    [HideInInspector]
    public bool isColecting = true;

    string timeText;

    public void NotificationToggle()
    {
        fishData.notificationEnabled = !fishData.notificationEnabled;
    }
    /// <summary>
    /// Leaves exactly one of the four menus active for the given state.
    /// </summary>
    public void ShowCell(EvolutionState evState)
    {
        evolutionState = (int)evState;

        switch(evolutionState)
        {
            case 0: // lviek je v inkubatore
                sellMenu.SetActive(false);
                infantMenu.SetActive(false);
                adultMenu.SetActive(false);
                breedingMenu.SetActive(true);
                break;
            case 1: // je maly
                sellMenu.SetActive(false);
                adultMenu.SetActive(false);
                infantMenu.SetActive(true);
                breedingMenu.SetActive(false);
                break;
            case 2: // je dospelý
                sellMenu.SetActive(false);
                infantMenu.SetActive(false);
                adultMenu.SetActive(true);
                breedingMenu.SetActive(false);
                break;
            case 3: // je na predaj
                sellMenu.SetActive(true);
                infantMenu.SetActive(false);
                adultMenu.SetActive(false);
                breedingMenu.SetActive(false);

                // The reply arrives later through the callback, and Update shows Loading... until
                // endSellTime is set.
                Master.server.Market_GetUserStockedFishDetails(
                    fishData,
                    (ProductsStream.Product product) =>
                    {
                        endSellTime = product.endTime;
                    });
                break;
        }
    }
    public void CollectButton_Click()
    {
        // At full capacity, the looped sound is destroyed first if the details view shows this
        // same fish, and then the full-collect clip plays. A partial count plays the normal clip,
        // and zero plays nothing. The collect call runs in every case.
        int heartCount = fishData.generatedHeartsCount();
        if (heartCount == MasterData.game.animals[fishData.speciesID].game.heartMaxCount)
        {
            if (UIGameFishDetailsViewController.instance.fish != null && Audio.instance.loopedSound != null)
            {
                if (UIGameFishDetailsViewController.instance.fish.data == fishData)
                {
                    Destroy(Audio.instance.loopedSound.gameObject);
                }
            }
            Audio.instance.PlayClip(GameResources.SoundsResources.heartsCollectFull);
        }
        else if (heartCount > 0)
        {
            Audio.instance.PlayClip(GameResources.SoundsResources.heartsCollect);
        }

        Master.game.CollectHeartsFromFish(fishData, true);
    }

    void UpdateEvolutionState()
    {
        EvolutionState state;

        // The order sets priority: a fish stocked on the market counts as on sale even if pregnant
        // or grown, and pregnancy outranks being grown.
        if (fishData.stockedProductID != -1)
            state = EvolutionState.onSale;
        else if (fishData.isPregnant)
            state = EvolutionState.breeding;
        else if (fishData.isGrown)
            state = EvolutionState.adult;
        else
            state = EvolutionState.young;

        // Calling ShowCell only on a change avoids re-toggling the menus and re-sending the market
        // request every frame.
        if ((int)state != evolutionState)
            ShowCell(state);
    }

    private void Update()
    {
        switch (evolutionState)
        {
            case 0: // je v inkubatore
                if (fishData.breeding() != null)
                {
                    TimeSpan timeLeft = fishData.breeding().timeLeft();

                    if (timeLeft.TotalSeconds > 0)
                    {
                        // Hours, Minutes and Seconds exclude days, so anything over 24 total hours
                        // switches to whole days. 26 hours 5 minutes shows 1 days, while 3 hours
                        // shows 03:00:00.
                        timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
                        if (timeLeft.TotalHours > 24)
                        {
                            timeText = timeLeft.Days.ToString() + " days";
                        }
                        breedTime.text = timeText;
                    }
                    else
                    {
                        // Shown once the countdown reaches zero, until the fish's data moves it to
                        // another state.
                        breedTime.text = "Birthday!";
                    }

                    breedingBar.fillAmount = fishData.breeding().percentage();
                }
                break;
            case 1: // je maly
                TimeSpan timeLeftToGrown = fishData.timetoGrowUp();

                if (timeLeftToGrown.TotalSeconds > 0)
                {
                    timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeftToGrown.Hours, timeLeftToGrown.Minutes, timeLeftToGrown.Seconds);
                    if (timeLeftToGrown.TotalHours > 24)
                    {
                        timeText = timeLeftToGrown.Days.ToString() + " days";
                    }
                    toGrownTime.text = timeText;
                }
                else
                {
                    toGrownTime.text = "Birthday!";
                }

                toGrownBar.fillAmount = fishData.growingPercent();
                break;

            case 2: // je dospeli
                heartCountText.text = fishData.generatedHeartsCount().ToString() + "/" + MasterData.game.animals[fishData.speciesID].game.heartMaxCount.ToString();

                // The cast to float comes before the division, so 3 of 10 hearts fills 0.3 rather
                // than 0.
                heartPercentageImage.fillAmount = (float)fishData.generatedHeartsCount() / MasterData.game.animals[fishData.speciesID].game.heartMaxCount;

                happyImage.sprite = UIFishesInSelectionViewController.instance.GetHappinessImage(fishData.happiness*100.0f);

                if (fishData.generatedHeartsCount() != MasterData.game.animals[fishData.speciesID].game.heartMaxCount)
                {
                    if (isColecting)
                    {
                        heartMark.sprite = loadMark;
                    }
                    else
                    {
                        heartMark.sprite = exclamationMark;
                    }
                }
                else
                {
                    heartMark.sprite = checkMark;
                }
                break;

            // je na predaj 
            case 3:
                // Negative while endSellTime is unset or already past, which shows Loading... with
                // a full bar.
                TimeSpan timeToSellFinish = endSellTime - DateTime.Now;

                if (timeToSellFinish.TotalSeconds < 0)
                {
                    tillSellEndTime.text = "Loading...";
                    tillSellEndImage.fillAmount = 1.0f;
                }
                else
                {
                    tillSellEndTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeToSellFinish.Hours, timeToSellFinish.Minutes, timeToSellFinish.Seconds);


                    // Remaining hours divided by stock_time: with stock_time 24 and 6 hours left,
                    // the bar fills 0.25.
                    tillSellEndImage.fillAmount = (float)timeToSellFinish.TotalHours / Master.data.gameData.appConfig.stock_time;
                }

                break;

        }

        UpdateEvolutionState();
    }

    public void SetSprite(bool highlighted)
    {
        outlineImage.SetActive(highlighted);
    }
    public void JumpToFish()
    {
        // Skips the camera call when this row is already followed. Otherwise the fish's data id is
        // first mapped to its world id.
        if (UIFishesInSelectionViewController.instance.currentlyFollowed != this)
        {
            GameMaster.gameplay.FolowFishWithWorldID(GamePlay.world.fishWorldIDByID(fishData.id));
            UIFishesInSelectionViewController.instance.currentlyFollowed = this;
        }
    }
}

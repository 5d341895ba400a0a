/*
 * Drives periodic world upkeep. Every 10 seconds of level time it resizes fish, checks breeding
 * and applies any due happiness decay. It tracks only the single soonest decay in nextDecay and
 * rebuilds it after a decay fires or after game events that can change decay: fish sold, fish
 * added, hearts collected and reef health restored. TimeData.instance is set in Start.
 */
using UnityEngine;
using System;


public class TimeData : MonoBehaviour
{
    public static TimeData instance;

    //Decay
    public NextDecay nextDecay;

    //Update size
    public float lastSizeUpdateTime = 0f;

    //Decay method
	public void Start()
	{
        instance = this;
        lastSizeUpdateTime = Time.timeSinceLevelLoad;
        // These handlers reset decay tracking. Dealloc removes them, and it also removes a
        // happiness handler not added here.
        GameMaster.OnFishSold += ResetDecay;
        Master.player.OnFishAdded += ResetDecay;
        GameShop.OnShopEvent += GameShop_OnShopEvent;
        GamePlay.Events.OnFishHeartsCollected += Events_OnFishHeartsCollected;
	}

    void Events_OnFishHeartsCollected(UserData.FishData fish)
    {
        ResetDecay();
    }

    void Events_OnFishHappinessUpdated(UserData.FishData fish)
    {
        ResetDecay();
    }

    public void Init()
    {
        ScheduleDecay();
    }

    public void Dealloc()
    {
        GameMaster.OnFishSold -= ResetDecay;
		Master.player.OnFishAdded -= ResetDecay;
		GameShop.OnShopEvent -= GameShop_OnShopEvent;
		GamePlay.Events.OnFishHappinessUpdated -= Events_OnFishHappinessUpdated;
		GamePlay.Events.OnFishHeartsCollected -= Events_OnFishHeartsCollected;
    }

    void GameShop_OnShopEvent(GameShop.ShopEvents shopEvent)
    {
        if(shopEvent == GameShop.ShopEvents.ReefHealthRestore)
            ResetDecay();
    }

    /// <summary>
    /// Stops this component's coroutines, then rebuilds nextDecay from all fish.
    /// </summary>
    void ResetDecay()
    {
        StopAllCoroutines();
        ScheduleDecay();
    }

    /// <summary>
    /// Fills in missing decay times, applies overdue ones, and keeps the earliest fish in
    /// nextDecay (null when the player has no fish).
    /// </summary>
    void ScheduleDecay()
    {
        nextDecay = null;
        long now = Date.TimeStamp(DateTime.UtcNow);

        foreach (UserData.FishData fish in Player.Data.fishes)
        {
            // -1 marks a fish with no decay time yet; it gets now plus health_decay_minute.
            if (fish._nextDecay == -1)
                fish.nextDecay = DateTime.UtcNow.AddMinutes(Master.data.gameData.appConfig.health_decay_minute);

            // _nextDecay and now are compared as Date.TimeStamp values, so both must use the same
            // unit.
            if (fish._nextDecay < now)
                fish.DecayHappinesNow();

            if (nextDecay != null)
            {
                // Strict comparison, so on a tie the earlier fish in the list stays chosen.
                if (nextDecay.timestamp > fish._nextDecay)
                    nextDecay = new NextDecay(fish);
            }
            else
                nextDecay = new NextDecay(fish);

        }
	}

    private void Update()
    {
        if(Time.timeSinceLevelLoad > lastSizeUpdateTime)
        {
            // Reschedules 10 seconds ahead. Example: a pass at 12.3 s sets the next pass for after
            // 22.3 s.
            lastSizeUpdateTime = Time.timeSinceLevelLoad + 10f;
            foreach(GameFish fish in GamePlay.world.fishes)
            {
                fish.UpdateSize(false);
            }
            GameMaster.gameplay.CheckFishBreeding();
            // A missing nextDecay or fish triggers a rebuild on every pass until one is found.
            if (nextDecay != null && nextDecay.fish != null)
            {
                long now = Date.TimeStamp(DateTime.UtcNow);

				if (nextDecay.timestamp < now)
                {
                    nextDecay.fish.DecayHappinesNow();
                    ScheduleDecay();
                }
            }
            else
            {
                ScheduleDecay();
            }
        }
    }

    /// <summary>
    /// Returns only the minute part of the current UTC time (0 to 59), not a running count.
    /// </summary>
    int Now()
    {
        return DateTime.UtcNow.Minute;
    }


    public class NextDecay
    {
        public TimeData when;
        public long timestamp;
        public UserData.FishData fish;
        public NextDecay(UserData.FishData fish)
        {
            // Copied at construction, so later changes to the fish's _nextDecay are not seen until
            // ScheduleDecay builds a new NextDecay.
            this.timestamp = fish._nextDecay;
            this.fish = fish;
        }
    }
}

/*
 * Runs the local player's game-state changes on the UserData object from User: adding, growing and
 * breeding fish, level rewards, reef expansion and saving. Loading data calls AddEvents, which
 * wires level and experience handlers to that data object. Leveling up then grants hearts and
 * pearls and logs them to GameAnalytics. Most methods reach shared state through Master,
 * Player.Data, MasterData and GamePlay, and Player.Data points at Master.player.data, the object
 * set in Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class Player : User
{
	/// <summary>
	/// One parsed entry from SoldFishesUpdate.
	/// </summary>
	public class SoldFishData
	{
		public int price;
		public int fishID;
		public int currency;// 0 - pearls 1 - hearts
	}

    public List<SoldFishData> soldFishes = new List<SoldFishData>();

    /// <summary>
    /// Shortcut to Master.player's data, so it reflects whichever Player was last stored in
    /// Master.player.
    /// </summary>
    public static UserData Data { get { return Master.player.data; } }
    /// <summary>
    /// Reused buffer for GetUnlockedFishesID; it is cleared on each call.
    /// </summary>
    public List<int> output = new List<int>();

	public Player()
	{
		
	}

    /// <summary>
    /// Handlers are attached after the base load so they bind to the newly loaded data object.
    /// </summary>
    public override void LoadUserDataFromText(string data)
    {
		base.LoadUserDataFromText (data);

        // Adding all events 
        AddEvents();
    }

    public void AddEvents()
    {
        // Each call adds another subscription, so calling AddEvents twice on the same data runs
        // each handler twice.
        this.data.OnExperienceChanged += Data_OnExperienceChanged;
        this.data.OnLevelUpdated += Data_OnLevelUpdated;
        this.data.OnHeartsCountUpdated += Data_OnHeartsCountUpdated;
        this.data.OnPearlsCountUpdated += Data_OnPearlsCountUpdated;
    }

    void Data_OnPearlsCountUpdated(int count = 0)
    {
    }
    void Data_OnHeartsCountUpdated(int count = 0)
    {
    }
    /// <summary>
    /// Pays the reward row for the new level, read from levels[data.level], in pearls and hearts,
    /// and logs both as levelup sources.
    /// </summary>
    void Data_OnLevelUpdated()
    {
        GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "hearts", Master.data.gameData.levels[data.level].reward_hearts, "levelup", data.level.ToString());
        data.pearlsCount += Master.data.gameData.levels[data.level].reward_pearls;
        GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "pearls", Master.data.gameData.levels[data.level].reward_pearls, "levelup", data.level.ToString());
        data.heartsCount += Master.data.gameData.levels[data.level].reward_hearts;
    }
    /// <summary>
    /// Raises at most one level per change. After the bump the percentage is recomputed but not
    /// checked again.
    /// </summary>
    void Data_OnExperienceChanged()
    {
        RefreshLevelPrecentage();
        if(data.levelPrecentage >= 1f)
        {
            data.level++;
            RefreshLevelPrecentage();
        }
    }

	/// <summary>
	/// Parses comma-separated "fishID|price" items. Example: "3|50,7|20" adds fish 3 at 50 and fish
	/// 7 at 20, both in currency 0. Empty items, such as after a trailing comma, are skipped, and a
	/// malformed number throws from int.Parse.
	/// </summary>
	public void SoldFishesUpdate(string input)
	{
		string[] sold = input.Split (',');
		foreach (string s in sold) {
			if (s != string.Empty) {
				SoldFishData soldFish = new SoldFishData ();
				string[] soldis = s.Split ('|');
				soldFish.fishID = int.Parse (soldis [0]);
				soldFish.price = int.Parse (soldis [1]);
				soldFish.currency = 0;
				soldFishes.Add (soldFish);
				Master.player.data.stats.total_fish_stocked++;
			}
		}
	}

	/// <summary>
	/// Registers this instance as Master.player, which Player.Data and the handlers below depend
	/// on.
	/// </summary>
	public void Start()
	{	
		Master.player = this;
	}

    public delegate void FishAdded();
    public event FishAdded OnFishAdded;

    /// <summary>
    /// Creates the fish with birth and heart times set to now, registers it, updates stats and
    /// notifications, and raises OnFishAdded. The first time a species is added, it also shows a
    /// collection reward box.
    /// </summary>
    public void AddFish(string name, int speciesID, int motherID = -1)
    {
        UserData.FishData fish = new UserData.FishData();

        fish.name		= name;
        fish.speciesID	= speciesID;
        fish.birthDate	= DateTime.UtcNow;
         fish.lastHeartData = DateTime.UtcNow;

        // The id comes from addedFishCount, which only goes up, so removing a fish does not free
        // its id for reuse.
        fish.id         = data.addedFishCount;
        fish.happiness = 1;
        data.addedFishCount++;

        fish.motherID = motherID;
        fish.RefreshHeartFullData();

        data.fishes.Add(fish);
        data.stats.fish_Count = Player.Data.fishes.Count;
        data.stats.total_fish_count++;

        // update notifications
        Master.notificationsManager.schedule.GrownNotifications();

        data.stats.DiscoverSpecies(speciesID);
        if (OnFishAdded != null)
        {
            OnFishAdded();
        }

        // The species is recorded before the box is shown, so the reward is offered once per
        // species. The discoverBonus experience is added only in the box's callback.
        if (!Master.player.data.stats.collectedRewardsFromCollection.Contains(speciesID))
        {
            Master.player.data.stats.collectedRewardsFromCollection.Add(speciesID);
            UIMessageBox.instance.CollectionsReward(speciesID, () => {
                Data.experience += MasterData.game.animals[speciesID].game.discoverBonus;
                UIFishCollectionsViewController.instance.AlphaAnimationShow();
                UIGamePlayViewController.instance.GoToMenu();
            });
        }
    }
    /// <summary>
    /// Counts pending births as occupied slots and allows equality. Example: 4 fish plus 1 breeding
    /// against capacity 5 gives true.
    /// </summary>
    public bool hasReefCapacity()
    {
        return Player.Data.fishes.Count + Player.Data.breeding.Count <= Player.Data.GetReefExpand(false).capacity;
    }

    /// <summary>
    /// Starter-fish variant: birth and heart times are set a year back. It skips notifications, the
    /// OnFishAdded event, total_fish_count and the collection reward.
    /// </summary>
    public void AddFishNEWUSER(string name, int speciesID, int motherID = -1)
    {
        UserData.FishData fish = new UserData.FishData();

        fish.name = name;
        fish.speciesID = speciesID;
        fish.birthDate = DateTime.UtcNow.AddYears(-1);

        fish.lastHeartData = DateTime.UtcNow.AddYears(-1);

        fish.id = data.addedFishCount;
        fish.happiness = 1;
        data.addedFishCount++;

        fish.motherID = motherID;
        fish.RefreshHeartFullData();

        data.fishes.Add(fish);
        data.stats.DiscoverSpecies(speciesID);
        data.stats.fish_Count = Player.Data.fishes.Count;
    }

    

    /// <summary>
    /// breedingID is an index into data.breeding, not an id.
    /// </summary>
    public void FishBorn(int breedingID)
    {
        string name = MasterData.randomName();

        data.breeding[breedingID].born = true;

        Master.player.AddFish(name, data.breeding[breedingID].babySpeciesID, data.breeding[breedingID].parentID);

        // AddFish appends, so the last fish is the newborn; its birth time is set back to the
        // breeding's birthDate.
        data.fishes[data.fishes.Count - 1].birthDate = data.breeding[breedingID].birthDate;

        UserData.FishByID(data.breeding[breedingID].parentID).childID = UserData.FishByIndex(Master.player.data.fishes.Count - 1).id;

        // Add experiance points for the fish born
        Master.player.data.experience = Master.player.data.experience + MasterData.game.animals[data.breeding[breedingID].babySpeciesID].shop.price * Master.data.gameData.appConfig.newfish_xp_hearts_ratio;
        // The experience just added and the amount logged here are both the baby species' shop
        // price times newfish_xp_hearts_ratio.
        GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "xp", MasterData.game.animals[data.breeding[breedingID].babySpeciesID].shop.price * Master.data.gameData.appConfig.newfish_xp_hearts_ratio, "fishborn", "0");
        // The second parent may no longer exist, for example after being sold, so it is
        // null-checked in the data and again in the world.
        UserData.FishByID(data.breeding[breedingID].parentID).isPregnant = false;
        if (UserData.FishByID(data.breeding[breedingID].secondParentID) != null)
            UserData.FishByID(data.breeding[breedingID].secondParentID).isPregnant = false;
        GameFish secondParent = GamePlay.world.gameFishByID(data.breeding[breedingID].secondParentID);
        if(secondParent != null)
        {
            secondParent.worldPartner = null;
        }
        else
        {
            Debug.Log("My dad was sold.");
        }

        UIGamePlayOther.RefreshFishList();
    }

    public delegate void ReefExpand();
    public event ReefExpand OnReefExpand;

    /// <summary>
    /// Takes the pearls, moves to the next reef expansion id and raises OnReefExpand; the balance
    /// is not checked here.
    /// </summary>
    public void ExpandReef(int price)
    {
        data.pearlsCount -= price;
        data.actualReefExpandID++;
        if (OnReefExpand != null)
        {
            OnReefExpand();
        }
    }

    /// <summary>
    /// Matches on level equality, so only species that unlock at exactly the current level are
    /// returned. Indexes into MasterData.game.animals are used as ids.
    /// </summary>
    public int[] GetUnlockedFishesID()
    {
        output.Clear();

        for (int i = 0; i < MasterData.game.animals.Length; i++)
        {
            if (data.level == MasterData.game.animals[i].level)
            {
                output.Add(i);
            }
        }
        return output.ToArray();
    }

    /// <summary>
    /// Returns the index of the first breeding entry whose parentID is fishID, or -1 if there is
    /// none.
    /// </summary>
    public int FishBreedingID(int fishID)
    {
        int result = -1;
        for (int i = 0; i < data.breeding.Count; i++)
        {
            if (data.breeding[i].parentID == fishID)
            {
                return i;
            }
        }
        return result;
    }
        

    /// <summary>
    /// Nothing is stocked while Master.snoopingMode is on.
    /// </summary>
    public void AddFishToMarket(UserData.FishData fish, int price)
    {
        if (Master.snoopingMode == false)//Nie da sie jak jest wlaczony tryb szpiegowania
		Master.server.StockFish (fish, price);
    }

    public void UpdatePhoto()
    {
    }

    public string SerializeUserData()
    {
        return SerializationUtil.Serialize(typeof(UserData), data, false);
    }

    /// <summary>
    /// Fish positions are copied into the user data before serializing, so the saved JSON holds the
    /// current positions.
    /// </summary>
    public void SaveInGame()
    {
        if (GameMaster.gameplay != null)
        {
            GameMaster.gameplay.UpdateUserDataLastFishPosition();
        }
        data.actionsCount++;
        String intermediateJSON = SerializeUserData();
        ZPlayerPrefs.SetString("userdata", intermediateJSON);
    }

    /// <summary>
    /// Breeding eligibility starts from birthDate, and heart timing restarts at when. The mother's
    /// childID is cleared if she still exists.
    /// </summary>
    public void FishGrown(UserData.FishData fish, DateTime when)
    {
        fish.isGrown = true;
        fish.lastBreedDate = fish.birthDate;
        fish.lastHeartData = when;
        if (fish.motherID != -1)
        {
				UserData.FishData uzurpatorka = UserData.FishByID (fish.motherID);
	            if (uzurpatorka != null)
	            {
	                uzurpatorka.childID = -1;//mam poczucie totalnej wladzy mimio tego ze nie sprawdzam czy child owner byl tym samym dzieciem co pozniej wyrosa
	            }
        }
    }
}

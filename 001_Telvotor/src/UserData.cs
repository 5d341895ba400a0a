using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's saved game, kept as JSON (JsonUtility rules) on the device and on the server.
/// </summary>
[Serializable]
public class UserData : UserDataValues
{
    public int user_id;
    public string user_name;
    public bool hasProfilePicture;
    public string profilePictureUrl;
    public bool hasSocial;
    [NonSerialized]
    public Texture2D profilePicture;

    public float levelPrecentage;
    public int addedFishCount;
    public int actionsCount;
    public int actualReefExpandID;
    public int annoucment_last;
    public int rewardPrice;
    public int snoops;
    public int viewdAdverts;
    public DateTime lastAdvertView;
    public DateTime lastClamShow;
    public DateTime lastFeed;
    public DateTime lastLoginUp;
    public DateTime lastReward;

    public List<int> achievedGoalsID = new List<int>();
    public List<FishData> fishes = new List<FishData>();
    public List<Breeding> breeding = new List<Breeding>();
    public GameStats stats = new GameStats();
    public Location location = new Location();
    public UserMeta meta = new UserMeta();
    [NonSerialized]
    public Health health;

    public event Action<int> OnHeartsCountUpdated;
    public event Action<int> OnPearlsCountUpdated;
    public event Action OnExperienceChanged;
    public event Action OnLevelUpdated;
    public event Action OnMetaChanged;

    public UserData()
    {
        health = new Health(this);
    }

    // Setters raise the change events; hearts and pearls pass the change (negative when spent).
    public new int heartsCount
    {
        get { return base.heartsCount; }
        set
        {
            int delta = value - base.heartsCount;
            base.heartsCount = value;
            if (OnHeartsCountUpdated != null) OnHeartsCountUpdated(delta);
        }
    }

    public new int pearlsCount
    {
        get { return base.pearlsCount; }
        set
        {
            int delta = value - base.pearlsCount;
            base.pearlsCount = value;
            if (OnPearlsCountUpdated != null) OnPearlsCountUpdated(delta);
        }
    }

    public new float experience
    {
        get { return base.experience; }
        set
        {
            base.experience = value;
            if (OnExperienceChanged != null) OnExperienceChanged();
        }
    }

    public new int level
    {
        get { return base.level; }
        set
        {
            base.level = value;
            meta.level = value;
            if (OnLevelUpdated != null) OnLevelUpdated();
            if (OnMetaChanged != null) OnMetaChanged();
        }
    }

    public new string email
    {
        get { return base.email; }
        set
        {
            base.email = value;
            if (OnMetaChanged != null) OnMetaChanged();
        }
    }

    public GameData.ReefExpand GetReefExpand(bool next = false)
    {
        return Master.data.gameData.reefExpand[actualReefExpandID + (next ? 1 : 0)];
    }

    /// <summary>
    /// Reads the picture Server.DownloadPicture saved; keeps the old one when there is none.
    /// </summary>
    public void LoadProfilePicture()
    {
        string path = MasterData.filePath + "/profile.png";
        if (!File.Exists(path)) return;
        profilePicture = new Texture2D(2, 2);
        profilePicture.LoadImage(File.ReadAllBytes(path));
    }

    // The local player's fish.
    public static FishData FishByID(int id)
    {
        return Master.player.data.fishes.Find(fish => fish.id == id);
    }

    public static FishData FishByIndex(int index)
    {
        return Master.player.data.fishes[index];
    }

    public static void DeleteFishByID(int id)
    {
        Master.player.data.fishes.RemoveAll(fish => fish.id == id);
        Master.player.data.stats.fish_Count = Master.player.data.fishes.Count;
    }

    [Serializable]
    public class Location
    {
        public string longName;
        public string shortName;
    }

    /// <summary>
    /// Sent to the server apart from the data; level follows UserData.level.
    /// </summary>
    [Serializable]
    public class UserMeta
    {
        public int developer_mode;
        public int ranking;
        public int level;
    }

    /// <summary>
    /// The reef's health is the mean happiness of its fish, 1 for an empty reef.
    /// </summary>
    public class Health
    {
        UserData user;
        public float reefHealth = 1f;
        public event Action<float> OnUpdatedReefHealth;

        public Health(UserData user)
        {
            this.user = user;
        }

        public void UpdateReefHealth()
        {
            float sum = 0f;
            foreach (FishData fish in user.fishes)
                sum += fish.happiness;
            reefHealth = user.fishes.Count > 0 ? sum / user.fishes.Count : 1f;
            if (OnUpdatedReefHealth != null) OnUpdatedReefHealth(reefHealth);
        }

        public void RestoreHealth()
        {
            foreach (FishData fish in user.fishes)
                fish.happiness = 1f;
            UpdateReefHealth();
        }
    }

    [Serializable]
    public class FishData
    {
        public int id;
        public string name;
        public int speciesID;
        public int motherID = -1;
        public int childID = -1;
        public int stockedProductID = -1;
        public DateTime birthDate;
        public DateTime lastHeartData;
        public DateTime lastBreedDate;
        public DateTime heartFullData;
        [SerializeField]
        float _happiness;
        public bool isGrown;
        public bool isPregnant;
        public bool notificationEnabled = true;
        public Vector3 lastPosition;
        // Indexed by food id: the food left to eat, and the plan of GameShop.feedOverview.
        public int[] food_quantifies = new int[0];
        public int[] food_quantifiess = new int[0];
        // Unix seconds of the next happiness decay, -1 when not scheduled.
        public long _nextDecay = -1;

        public event Action OnHappinessUpdated;

        public Animals speciesData { get { return Master.data.gameData.animals[speciesID]; } }

        public DateTime nextDecay { set { _nextDecay = Date.TimeStamp(value); } }

        /// <summary>
        /// 0 to 1; a change also refreshes the player's reef health.
        /// </summary>
        public float happiness
        {
            get { return _happiness; }
            set
            {
                _happiness = Mathf.Clamp01(value);
                if (OnHappinessUpdated != null) OnHappinessUpdated();
                Master.player.data.health.UpdateReefHealth();
            }
        }

        /// <summary>
        /// The foods this species eats (GameData.animalsFood).
        /// </summary>
        public List<GameData.Food> food
        {
            get
            {
                List<GameData.Food> result = new List<GameData.Food>();
                foreach (GameData.AnimalsFood animalFood in Master.data.gameData.animalsFood)
                    if (animalFood.species_id == speciesID)
                        result.Add(Master.data.gameData.food.Find(f => f.id == animalFood.food_id));
                return result;
            }
        }

        /// <summary>
        /// One heart every heartTime minutes since lastHeartData, at most heartMaxCount.
        /// </summary>
        public int generatedHeartsCount()
        {
            int hearts = (int)((DateTime.UtcNow - lastHeartData).TotalMinutes / speciesData.game.heartTime);
            return Mathf.Clamp(hearts, 0, speciesData.game.heartMaxCount);
        }

        public void ResetHearts()
        {
            lastHeartData = DateTime.UtcNow;
            RefreshHeartFullData();
        }

        public void RefreshHeartFullData()
        {
            heartFullData = lastHeartData.AddMinutes(speciesData.game.heartTime * speciesData.game.heartMaxCount);
        }

        /// <summary>
        /// A grown fish, not pregnant nor on the market, whose last breeding is breedTime minutes
        /// past.
        /// </summary>
        public bool canBreed()
        {
            return isGrown && !isPregnant && stockedProductID == -1 && (DateTime.UtcNow - lastBreedDate).TotalMinutes >= speciesData.game.breedTime;
        }

        public Breeding breeding()
        {
            return Master.PlayerOnView().data.breeding.Find(b => b.parentID == id);
        }

        public TimeSpan timetoGrowUp()
        {
            return birthDate.AddMinutes(speciesData.game.matureTime) - DateTime.UtcNow;
        }

        public float growingPercent()
        {
            return Mathf.Clamp01((float)((DateTime.UtcNow - birthDate).TotalMinutes / speciesData.game.matureTime));
        }

        /// <summary>
        /// Takes happyDecay off for every health_decay_minute step that has come, and schedules
        /// the next step.
        /// </summary>
        public void DecayHappinesNow()
        {
            long now = Date.TimeStamp(DateTime.UtcNow);
            long step = Master.data.gameData.appConfig.health_decay_minute * 60;
            if (_nextDecay == -1)
                _nextDecay = now + step;
            if (_nextDecay <= now)
            {
                long steps = (now - _nextDecay) / step + 1;
                _nextDecay += steps * step;
                happiness -= steps * speciesData.game.happyDecay;
            }
        }

        /// <summary>
        /// breedTime is in minutes: getReproduceData gives it in chance.
        /// </summary>
        public void GetPregnant(int childSpecies, float breedTime, FishData partner)
        {
            Breeding pregnancy = new Breeding();
            pregnancy.parentID = id;
            pregnancy.secondParentID = partner.id;
            pregnancy.babySpeciesID = childSpecies;
            pregnancy.startDate = DateTime.UtcNow;
            pregnancy.birthDate = pregnancy.startDate.AddMinutes(breedTime);
            Master.player.data.breeding.Add(pregnancy);
            isPregnant = true;
            UpdateBreedDate();
        }

        public void UpdateBreedDate()
        {
            lastBreedDate = DateTime.UtcNow;
        }
    }
}

/// <summary>
/// UserData's saved values under the names the server reads; UserData's properties of the same
/// names raise the change events.
/// </summary>
[Serializable]
public class UserDataValues
{
    public int heartsCount;
    public int pearlsCount;
    public float experience;
    public int level;
    public string email;
}

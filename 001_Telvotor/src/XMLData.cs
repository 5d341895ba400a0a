/*
 * Loads and saves game configuration as XML. GameData, the XMLData subclass, holds the tables the
 * game reads, such as levels, breeding pairs, animals, food, rewards, goals, reef sizes, happiness
 * changes, notifications and app settings, and its XmlArray attributes set the element names
 * expected in the file. Its lookups scan these arrays linearly: goals by id, species by genus and
 * breeding data by an unordered pair of species.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Base of the classes kept as XML files: loads and saves them with XmlSerializer.
/// </summary>
[Serializable]
public class XMLData
{
    /// <summary>
    /// Deserializes the whole file into the given type; the caller casts the returned object, and a
    /// missing file or malformed XML throws.
    /// </summary>
    public static object LoadFromFile(string path, Type type)
    {
        using (FileStream stream = File.OpenRead(path))
            return new XmlSerializer(type).Deserialize(stream);
    }

    /// <summary>
    /// Same as LoadFromFile but reads an XML string already in memory.
    /// </summary>
    public static object LoadFromText(string xml, Type type)
    {
        using (StringReader reader = new StringReader(xml))
            return new XmlSerializer(type).Deserialize(reader);
    }

    /// <summary>
    /// File.Create replaces any existing file at path before this object is written.
    /// </summary>
    public void Save(string path, Type type)
    {
        using (FileStream stream = File.Create(path))
            new XmlSerializer(type).Serialize(stream, this);
    }
}

[Serializable]
public class GameData : XMLData
{
    [XmlIgnore]
    public static GameData instance;
    public string version = "0";

    public GameDictionary dictionary = new GameDictionary();

    [XmlArray("levelUp")]
    [XmlArrayItem("level")]
    public LevelUP[] levels;

    [XmlArray("breeding")]
    [XmlArrayItem("AnimalBreeding")]
    public BreedingSpecial[] breeding;

    /// <summary>
    /// Animals are read into _animals from the Animals element; the animals collector below is
    /// XmlIgnore, so deserialization does not fill it.
    /// </summary>
    [XmlArray("Animals")]
    [XmlArrayItem("animal")]
    public List<Animals> _animals = new List<Animals>();

    [XmlIgnore]
    public AnimalsCollector animals = new AnimalsCollector();

    public Vector3[] pivots;

    public List<AnimalsFood> animalsFood = new List<AnimalsFood>();

    public List<Food> food = new List<Food>();

    [XmlArray("PagesTip")]
    [XmlArrayItem("PageTip")]
    public List<PageTip> pagesTip = new List<PageTip>();

    public List<RewardType> rewardTypes = new List<RewardType>();

    public List<string> devDevices = new List<string>();
    public AppConfig appConfig = new AppConfig();

    [XmlArray("IAP")]
    [XmlArrayItem("purchase")]
    public IAPurchase[] inAppPurchases = new IAPurchase[0];

    /// <summary>
    /// Starts as a one-element array whose entry is null until the XML replaces it.
    /// </summary>
    [XmlArray("goals")]
    [XmlArrayItem("goal")]
    public Goal[] goals = new Goal[1];

    [XmlArray("reefExpand")]
    [XmlArrayItem("size")]
    public ReefExpand[] reefExpand = new ReefExpand[1];

    public HappinnesIncreases[] happinnesIncreases;

    [XmlArray("Notifications")]
    [XmlArrayItem("Notification")]
    public List<Notification> notifications = new List<Notification>();

    /// <summary>
    /// Scratch list reused by speciesInGenus; XmlIgnore keeps it out of the file.
    /// </summary>
    [XmlIgnore]
    public List<int> genusSpecies = new List<int>();

    [XmlArray("AnimalsGenuses")]
    public string[] animalsGenuses;

    [XmlArray("Tips")]
    [XmlArrayItem("tip")]
    public string[] tips = new string[0];

    /// <summary>
    /// Linear search by id; a missing id throws instead of returning null.
    /// </summary>
    public Goal GoalByID(int id)
    {
        for (int index = 0; index < goals.Length; index++)
        {
            if (goals[index].id == id)
                return goals[index];
        }
        throw new Exception(string.Format("Goal id not found in GameData.GoalById(). Goal id: {0}", id));
    }

    /// <summary>
    /// Returns indexes into animals, e.g. entries 2 and 5 sharing the genus give {2, 5}; the shared
    /// list is cleared on each call and ToArray returns a new array, so earlier results stay
    /// intact.
    /// </summary>
    public int[] speciesInGenus(string genus)
    {
        genusSpecies.Clear();
        for (int index = 0; index < animals.Length; index++)
        {
            if (animals[index].genus == genus)
                genusSpecies.Add(index);
        }
        return genusSpecies.ToArray();
    }

    public BreedingSpecial getReproduceData(int id1, int id2)
    {
        BreedingSpecial data = new BreedingSpecial();
        // A price of -1 is the result when no breeding row matches the pair.
        data.price = -1;

        // Same-species breeding is built from that animal: breedCost as price, breedTime as chance
        // and the same species as child; id1 indexes animals directly.
        if (id1 == id2)
        {
            data = new BreedingSpecial();
            data.price = animals[id1].game.breedCost;
            data.chance = animals[id1].game.breedTime;
            data.childSpecies = id1;
            return data;
        }

        // Rows match in either order, so the pair (3, 7) finds a row stored as 7 and 3; the first
        // match wins and the stored row itself is returned.
        for (int index = 0; index < breeding.Length; index++)
        {
            if (breeding[index].species1 == id1 && breeding[index].species2 == id2)
                return breeding[index];
            if (breeding[index].species1 == id2 && breeding[index].species2 == id1)
                return breeding[index];
        }
        return data;
    }

    /// <summary>
    /// Same rule as getReproduceData: a species can always breed with itself, and other pairs need
    /// a breeding row in either order.
    /// </summary>
    public bool canReproduce(int id1, int id2)
    {
        if (id1 == id2)
            return true;

        foreach (BreedingSpecial special in breeding)
        {
            if (special.species1 == id1)
            {
                if (special.species2 == id2)
                    return true;
            }
            else if (special.species1 == id2 && special.species2 == id1)
            {
                return true;
            }
        }
        return false;
    }

    [Serializable]
    public class Notification
    {
        public int id;
        public string identiefer;
        public string text;
        public Type type;
        public int value;

        [XmlType("NotificationType")]
        public enum Type
        {
            Frequently = 0,
            Fish_hearts_full = 1,
            All_fish_hearts_full = 2,
            Fish_born = 3,
            Fish_grown = 4,
            Reef_happiness_low = 5,
            Reward = 6,
            Other = 7
        }
    }

    [Serializable]
    public class HappinnesIncreases
    {
        /// <summary>
        /// species -1 marks a change that applies to all species; any other value targets that one
        /// species.
        /// </summary>
        public Event_Type action;
        public float happiness;
        public int species;
        public Type type;

        public HappinnesIncreases()
        {
        }

        public static HappinnesIncreases GetGlobalByEvent(Event_Type type)
        {
            // Returns the first entry for the event with species -1, or null if there is none.
            for (int index = 0; index < Master.data.gameData.happinnesIncreases.Length; index++)
            {
                if (
                    Master.data.gameData.happinnesIncreases[index].action == type &&
                    Master.data.gameData.happinnesIncreases[index].species == -1
                )
                    return Master.data.gameData.happinnesIncreases[index];
            }
            return null;
        }

        public static HappinnesIncreases GetTargetByEvent(Event_Type type, int species)
        {
            // Exact species match only; the species -1 entry is not used as a fallback.
            for (int index = 0; index < Master.data.gameData.happinnesIncreases.Length; index++)
            {
                if (
                    Master.data.gameData.happinnesIncreases[index].action == type &&
                    Master.data.gameData.happinnesIncreases[index].species == species
                )
                    return Master.data.gameData.happinnesIncreases[index];
            }
            return null;
        }

        [XmlType("HappinessType")]
        public enum Type
        {
            Bonus,
            Boost
        }

        public enum Event_Type
        {
            Event_Breeding,
            Event_CollectHeartsFull,
            Event_CollectHeartsOne
        }
    }

    [Serializable]
    public struct AnimalsFood
    {
        public int id;
        public int species_id;
        public int food_id;

        public AnimalsFood(int id, int species, int food)
        {
            this.id = id;
            this.species_id = species;
            this.food_id = food;
        }
    }

    [Serializable]
    public class Food
    {
        public int id;
        public string name;
        public int price;
        public float happiness;
        public string bundle;

        [NonSerialized]
        Texture2D _icon;

        Sprite _sprite;

        /// <summary>
        /// -1 marks efficiency as not yet computed.
        /// </summary>
        float _efficiency = -1;

        public float efficiency { get
            {
                // Computed once as happiness per unit of price, e.g. happiness 10 and price 5 give
                // 2; a negative result is recomputed on each read, and a price of 0 gives infinity
                // or NaN.
                if (_efficiency < 0)
                {
                    _efficiency = happiness / price;
                }
                return _efficiency;
            }}

        public Texture2D icon
        {
            get
            {
                // Loaded from bundle on first read and cached afterwards.
                if (_icon == null)
                {
                    _icon = GameResources.UIResources.foodIcon(bundle);
                }

                return _icon;
            }
        }

        public Sprite sprite
        {
            get
            {
                if (_sprite == null)
                {
                    // Built once from the whole icon texture with a centered pivot.
                    _sprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), new Vector2(0.5f, 0.5f));
                }

                return _sprite;
            }
        }
    }

    [Serializable]
    public class PageTip
    {
        public int id;
        public string viewcontroller;
        public string page;
        public string message;
    }

    [Serializable]
    public class RewardType
    {
        public int amount;
        public float stepMultiplier;
        public int id;
        public string iconName;
        public int maxAmount;
        public int maxLevel;
        public int minLevel;
        public string name;
        public Color partColor;
        public int possiblity;
        public Color textColor = Color.white;
        public Types valueType;

        /// <summary>
        /// Grows with player level and is capped, e.g. amount 10, stepMultiplier 1.5 and level 4
        /// give 16, a maxAmount of 15 lowers it to 15, and -1 means no cap.
        /// </summary>
        public int result()
        {
            int level = Master.player.data.level;

            int result = Mathf.RoundToInt(amount + (level * stepMultiplier));

            if (maxAmount != -1 && result > maxAmount)
            {
                return maxAmount;
            }

            return result;
        }

        public enum Types
        {
            hearts = 0,
            pearls = 1,
            fish = 2,
            xp = 3
        }
    }

    [Serializable]
    public struct ReefExpand
    {
        public int capacity;
        public bool enabled;
        public string message;
        public float limits;
        public int PricePearls;
        public int unlockedParts;
    }
}

[Serializable]
public class BreedingSpecial
{
    public int id;
    public int species1;
    public int species2;
    public int childSpecies;
    public int price;
    public float chance;
}

/*
 * Describes one animal species as deserialized data: identity fields at the top level, gameplay
 * tuning in GameDetails and store data in ShopDetails, each as a nested serializable class.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class Animals
{
    public string name;
    public int id;
    public int level;
    public string genus;
    public int specialCategory;
    public string species;

    /// <summary>
    /// Gameplay tuning for this species; speed and scale hold minimum and maximum bounds as Range,
    /// and GameData.getReproduceData uses breedCost as price and breedTime as chance when both
    /// parents are this species.
    /// </summary>
    public GameDetails game;

    public ShopDetails shop;

    [Serializable]
    public class GameDetails
    {
        public string bundle;

        public Range speed;

        public AIbehaviors behavior;

        public bool sinusoidal;

        public Vector3 spaceRadius;
        public int worldPivotID;

        public float happyDecay; //Wartość zmniejszania wartości happy

        public Range scale;

        public float matureTime;
        public float heartTime;
        public float breedTime;

        public string dirt_mask_bundle;

        public int rush_sell_price;

        public int rush_sell_pearls_cost;

        public int breedCost;
        public float bodySize;
        public float babyDistance;
        public float headDistance;
        public int discoverBonus;
        public float cameraDistance;
        public Vector3 cameraPivot = Vector3.one;
        public int heartMaxCount;
        public int test= 0;
        public float animationSpeedRatio = 1;
        public float foodSize = 1;
        /// <summary>
        /// Loads the species prefab through GameResources using bundle, so the result depends only
        /// on the bundle name.
        /// </summary>
        public UnityEngine.Object prefab()
        {
            return GameResources.GamePlayResources.animalPrefab(bundle);
        }

        public float bundleProgress()
        {
            return 0.1f;
        }

        public enum AIbehaviors
        {
            still = 0,
            dynamic = 1,
            group = 2,
            bottom = 3
        }
    }

    [Serializable]
    public class ShopDetails
    {
        public int price;
        public int rush_sell_price;

        public GameMaster.GameCurrencies currency;
        public string icon;

        /// <summary>
        /// XmlIgnore keeps quantify out of XML loading and saving, so it only holds values set at
        /// runtime.
        /// </summary>
        [XmlIgnore]
        public int quantify;

        public SpecialMark special;

        public enum SpecialMark
        {
            none,
            rare,
            star
        }
    }
}

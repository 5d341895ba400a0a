using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The player's counters; goals read them by name through StatByName.
/// </summary>
[Serializable]
public class GameStats
{
    public int runs_count;
    public int seconds_played;
    public int total_bonus_breed;
    public int total_bonus_grows;
    public int total_fish_sold;
    public int total_fish_stocked;
    public int total_free_hearts;
    public int total_free_pearls;
    public int total_spins_bonus_count;
    public int total_spins_count;
    public int tutorial_completed;
    public int fish_Count;
    public int total_fish_count;
    public DateTime creationDate;
    public List<int> discoveredSpeciesID = new List<int>();
    public List<int> discoveredBreedingID = new List<int>();
    public List<int> collectedRewardsFromCollection = new List<int>();
    public List<SpeciesBreed> speciesBreeding = new List<SpeciesBreed>();

    [Serializable]
    public class SpeciesBreed
    {
        public int speciesID;
        public int count;

        public SpeciesBreed(int speciesID)
        {
            this.speciesID = speciesID;
            count = 1;
        }
    }

    public void DiscoverSpecies(int speciesID)
    {
        if (!discoveredSpeciesID.Contains(speciesID))
            discoveredSpeciesID.Add(speciesID);
    }

    public void DiscoverBreeding(int breedingID)
    {
        if (!discoveredBreedingID.Contains(breedingID))
            discoveredBreedingID.Add(breedingID);
    }

    /// <summary>
    /// A goal's targetName is a number field of these stats or of the player's data (a list gives
    /// its count), or a Goal.Events name: eventic goals are checked when their event comes, so it
    /// counts 1. Any other name gives -1.
    /// </summary>
    public float StatByName(string name, bool debug = false)
    {
        if (Enum.IsDefined(typeof(Goal.Events), name))
            return 1f;

        object value = ValueOf(this, name) ?? ValueOf(Master.player.data, name);
        if (value is ICollection)
            return ((ICollection)value).Count;
        if (value is int || value is float)
            return Convert.ToSingle(value);

        if (debug)
            Debug.Log("Unknown goal target: " + name);
        return -1f;
    }

    static object ValueOf(object owner, string name)
    {
        FieldInfo field = owner.GetType().GetField(name);
        if (field != null)
            return field.GetValue(owner);
        PropertyInfo property = owner.GetType().GetProperty(name);
        return property != null ? property.GetValue(owner, null) : null;
    }
}

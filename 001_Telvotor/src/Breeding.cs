using System;
using UnityEngine;

/// <summary>
/// A pregnancy of the fish parentID by secondParentID; the baby is born at birthDate.
/// </summary>
[Serializable]
public class Breeding
{
    public int parentID;
    public int secondParentID;
    public int babySpeciesID;
    public DateTime startDate;
    public DateTime birthDate;
    public bool born;

    public TimeSpan timeLeft()
    {
        return birthDate - DateTime.UtcNow;
    }

    public float percentage()
    {
        return Mathf.Clamp01((float)((DateTime.UtcNow - startDate).TotalSeconds / (birthDate - startDate).TotalSeconds));
    }
}

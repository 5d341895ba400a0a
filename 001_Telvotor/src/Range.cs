/*
 * A serializable pair of float bounds, minimum and maximum.
 */
using System;
using UnityEngine;

[Serializable]
public class Range
{
    public float minimum;
    public float maximum;
}

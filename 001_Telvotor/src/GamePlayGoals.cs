using UnityEngine;
using ReefLifeGoals;          

/// <summary>
/// Empty component that adds no behaviour to its object.
/// </summary>
public class GamePlayGoals : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// Carries no data or logic of its own.
/// </summary>
public class StepPoint : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

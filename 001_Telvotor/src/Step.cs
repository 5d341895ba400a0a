/*
 * Path step for a fish AI: when a collider on layer 10 enters its trigger, it asks fishAI to
 * remove this step.
 */
using UnityEngine;

public class Step : MonoBehaviour
{

    public Vector3 targetPosition;
    public float targetSpeed;
    public bool automated;
    public GameFishAI fishAI;
    public float distance;
    public bool achieved;
    public bool isFood;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 10) fishAI.RemoveStep(this, true);

    }

}

/*
 * Free-fly view. Each frame it reads touch input, moves the collider along its own forward, right
 * and up axes, and clamps it to the world box. It then turns the collider by seven degrees per
 * unit of two-finger drag before the base class eases the camera after it.
 */
using UnityEngine;

public class FreeCamera : CameraView
{
    public bool moveEnabled = true;

    private void Start()
    {
        InitTransform();

        targetCollider.transform.position = new Vector3(0, 0, -10);
        targetCollider.transform.eulerAngles = Vector3.zero;
    }

    private void Update()
    {
        scroll = GetScroll();
        doubleDeltaPos = GetDouble();
        singleDeltaPos = GetSingle();

        if (moveEnabled)
        {
            targetCollider.Move(targetCollider.transform.forward * scroll + targetCollider.transform.transform.right * singleDeltaPos.x + targetCollider.transform.transform.up * singleDeltaPos.y);
        }

        targetCollider.transform.position = CheckWorldLimits(targetCollider.transform.position);
        targetCollider.transform.eulerAngles += new Vector3(doubleDeltaPos.y * - 7  , doubleDeltaPos.x * 7);




        UpdateTransform();
    }
}

using UnityEngine;

/// <summary>
/// Orbit view whose focus moves with the followed fish. WorldCamera hands its x, y, zoom and
/// focusPosition to the orbit view when following ends.
/// </summary>
public class FollowCamera : OrbitCamera
{
    public GameFish fishToFollow;

    protected override WorldCamera.Modes mode { get { return WorldCamera.Modes.Follow; } }

    /// <summary>
    /// Keeps the current viewing direction and takes the distance of the fish's camera pivot,
    /// which GamePlay.FollowFish sets from the fish's size just before.
    /// </summary>
    public void ChangeFishToFollow(GameFish fish)
    {
        fishToFollow = fish;
        focusPosition = FishPosition();

        x = transform.eulerAngles.y;
        y = Mathf.Clamp(Mathf.DeltaAngle(0, transform.eulerAngles.x), -80, 80);
        zoom = Mathf.Clamp(Vector3.Distance(fish.cameraPivot.position, focusPosition), zoomLimits.x, zoomLimits.y);
    }

    protected override void Update()
    {
        // A sold fish is destroyed; the camera then stays on its last position.
        if (fishToFollow != null)
            focusPosition = FishPosition();

        base.Update();
    }

    // The AI object is the swimming model; the fish root stays at its spawn point.
    Vector3 FishPosition()
    {
        return fishToFollow.AI != null ? fishToFollow.AI.transform.position : fishToFollow.transform.position;
    }
}

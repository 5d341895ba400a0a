using UnityEngine;

/// <summary>
/// Orbit view: one finger turns the camera around focusPosition, two-finger scroll zooms. x is the
/// yaw and y the pitch in degrees, zoom the distance from the focus.
/// </summary>
public class OrbitCamera : CameraView
{
    public float x;
    public float y;
    public float zoom = 10;
    public Vector3 focusPosition;
    public Vector2 zoomLimits = new Vector2(2, 30);

    protected virtual WorldCamera.Modes mode { get { return WorldCamera.Modes.Orbit; } }

    // WorldCamera enables one view at a time; this one stays off until its mode is chosen. Its
    // target is made here, as the free view makes its own, once GamePlay is registered.
    protected void Start()
    {
        InitTransform();
        enabled = GameMaster.gameplay.gameCamera.actualMode == mode;
    }

    protected virtual void Update()
    {
        scroll = GetScroll();
        doubleDeltaPos = GetDouble();
        singleDeltaPos = GetSingle();

        // Same gain of 7 as the free camera's rotation; the pitch stops short of the poles.
        x += singleDeltaPos.x * 7;
        y = Mathf.Clamp(y - singleDeltaPos.y * 7, -80, 80);
        zoom = Mathf.Clamp(zoom - scroll, zoomLimits.x, zoomLimits.y);

        // With x, y 0 and zoom 10 around the origin this is (0,0,-10) looking along +z, the pose
        // WorldCamera.Reset gives.
        Quaternion rotation = Quaternion.Euler(y, x, 0);
        targetCollider.transform.rotation = rotation;
        targetCollider.transform.position = CheckWorldLimits(focusPosition + rotation * new Vector3(0, 0, -zoom));

        UpdateTransform();
    }
}

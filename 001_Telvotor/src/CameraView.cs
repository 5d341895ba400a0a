/*
 * Base class for camera views that steer a separate collider object and let the real camera ease
 * after it. InitTransform creates that collider and must run before UpdateTransform, which each
 * frame blends the camera's position and, unless the static gyro flag is set, its rotation toward
 * the collider. In gyro mode the device rotation drives the camera directly and is copied back
 * onto the collider. CheckWorldLimits clamps a position to a box around the first world pivot. The
 * Get methods turn raw touch deltas into scaled scroll and drag values, or zero when not
 * applicable.
 */
using UnityEngine;

public class CameraView : MonoBehaviour
{
    public float cameraSpeed;
    public float cameraAngleSpeed;

    

    public float scroll;
    public Vector2 doubleDeltaPos;
    public Vector2 singleDeltaPos;
    public bool following;

    public CameraCollider targetCollider;

    #region Transform
    public void InitTransform()
    {
        // Clones the collider template at the camera's position, so each view owns its own copy
        // for its movement code to steer.
        targetCollider = GameObject.Instantiate(GameMaster.gameplay.gameCamera.cameraCollider.gameObject, transform.position, Quaternion.identity).GetComponent<CameraCollider>();
     

        // The position repeats what Instantiate already set; the rotation copy matters, since the
        // clone was spawned with identity rotation.
        targetCollider.transform.position = transform.position;
        targetCollider.transform.rotation = transform.rotation;
    }

    public void UpdateTransform()
    {
        // The blend factor is per frame: cameraSpeed 5 at 60 fps gives about 0.083, so the camera
        // closes roughly 8% of the remaining gap each frame; factors above 1 are clamped by Lerp
        // and snap straight to the target.
        transform.position = Vector3.Lerp(transform.position, targetCollider.transform.position, cameraSpeed * Time.deltaTime);


        if (!WorldCamera.gyroEnabled)
        {
            // Rebuilding from Euler angles keeps pitch and yaw but forces roll to zero, so drag
            // rotation can never tilt the horizon.
            targetCollider.transform.rotation = Quaternion.Euler(new Vector3(targetCollider.transform.rotation.eulerAngles.x, targetCollider.transform.rotation.eulerAngles.y, 0));
            transform.rotation = Quaternion.Lerp(transform.rotation, targetCollider.transform.rotation, cameraAngleSpeed * Time.deltaTime);
        }

        else
        {
           
            // No smoothing here; copying the result onto the collider keeps the two in step, so
            // the blend has nothing to catch up on once gyro mode ends.
            transform.rotation = Master.input.gyroRotaion.rotation;
            targetCollider.transform.rotation = transform.rotation;

        }
        
    }







    #endregion

    /// <summary>
    /// Each axis is clamped independently to pivot plus or minus limits, with the vertical band
    /// narrowed by 10 at the bottom and 20 at the top. With pivot y 0 and limits.y 50, y is held
    /// within -40 to 30. Needs at least one pivot.
    /// </summary>
    public Vector3 CheckWorldLimits(Vector3 position)
    {
        float limit = GamePlay.world.pivots[0].transform.position.x - GamePlay.world.limits.x;

        if (position.x < limit)
        {
            position = new Vector3(limit, position.y, position.z);

            Dev.Log(limit + " " + position.x);
        }
        limit = GamePlay.world.pivots[0].transform.position.x + GamePlay.world.limits.x;

        if (position.x > limit)
        {
            position = new Vector3(limit, position.y, position.z);


            Dev.Log(limit + " " + position.x);
        }
        limit = GamePlay.world.pivots[0].transform.position.y - GamePlay.world.limits.y + 10;

        if (position.y < limit)
        {
            position = new Vector3(position.x, limit, position.z);
        }
        limit = GamePlay.world.pivots[0].transform.position.y + GamePlay.world.limits.y - 20;

        if (position.y > limit)
        {
            position = new Vector3(position.x, limit, position.z);
        }
        limit = GamePlay.world.pivots[0].transform.position.z - GamePlay.world.limits.z;

        if (position.z < limit)
        {
            position = new Vector3(position.x, position.y, limit);
        }
        limit = GamePlay.world.pivots[0].transform.position.z + GamePlay.world.limits.z;
        if (position.z > limit)
        {
            position = new Vector3(position.x, position.y, limit);
        }

        return position;
    }

    public float GetScroll()
    {
        // Only a two-finger gesture in the moving phase scrolls, and no UI check is made here. A
        // deltaScroll of 80 at sensitivity 1 gives 2.
        if (Master.input.actualControllers.Double.phase == Phases.moving) return Master.input.actualControllers.deltaScroll / 40 * Master.input.touchSesivity;
        return 0;
    }


    public Vector2 GetDouble()
    {
        // Zero when pointer 0 is over UI or the gesture began on UI. Dividing by -50 inverts
        // direction: a delta of (100, 0) at sensitivity 1 gives (-2, 0).
        if (!Master.game.eventSystem.IsPointerOverGameObject(0) && !Master.input.actualControllers.beganOnUI)
        return (Master.input.actualControllers.Double.deltaPosition / -50) * Master.input.touchSesivity;
        return Vector2.zero;
    }

    public Vector2 GetSingle()
    {

        // Same scaling and UI guard as GetDouble, but applied to the one-finger drag.
        if (!Master.game.eventSystem.IsPointerOverGameObject(0) && !Master.input.actualControllers.beganOnUI)
            return (Master.input.actualControllers.Single.deltaPosition / -50) * Master.input.touchSesivity;
        return Vector2.zero;
    }
}

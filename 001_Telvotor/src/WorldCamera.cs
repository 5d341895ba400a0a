/*
 * Switches the scene camera among free, orbit and follow behaviours. It toggles which camera
 * component is enabled, seeds the newly active collider from the current camera or the previous
 * behaviour, and records actualMode and lastMode. Orbit is entered in two steps: SetOrbitMode and
 * MoveActualToInitPosition fly the free camera to the orbit collider and set movingToOrbit, and
 * Update hands over to orbit once the camera is within 0.2 units. The class also animates a screen
 * blur, switches VR and aquarium display setups, and applies bloom settings from app config at
 * start.
 */
using UnityEngine;

public class WorldCamera : MonoBehaviour
{
    public enum CameraViewMode
    {
        followCamera, orbitCamera, freeCamera
    }

    public enum Modes
    {
        Free, Orbit, Follow
    }

    #region Vars


    public Camera camera;

    [HideInInspector]
    public Vector3 startVector = new Vector3(0, 0, -10);

    #region MoveEffect
    public MoveEffect moveEffect;
    #endregion

    #region BLUR

    [SerializeField]
    private GameObject argcamera;

    [SerializeField]
    private bool blurScreen;
    [SerializeField]
    private bool blurAnimationEnabled;
    [SerializeField]
    private float blurPercent;
    [SerializeField]
    private UnityStandardAssets.ImageEffects.BlurOptimized[] blurs;

    /// <summary>
    /// The getter is true only when blurPercent is exactly zero. The setter only chooses a target,
    /// and both branches restart the animation that UpdateBlur runs.
    /// </summary>
    public bool blurGameplay
    {
        get
        {
            if (blurPercent == 0) return true;

            return false;
        }

        set
        {
            if (value == true)
            {
                blurAnimationEnabled = true;
                blurScreen = true;
            }
            else
            {
                Dev.Log("blur off");
                blurAnimationEnabled = true;
                blurScreen = false;
            }
        }
    }

    /// <summary>
    /// Eases blurPercent toward 1 at rate 10 or toward 0 at twice that rate, and sets each blur's
    /// size to four times the percent. Once the value is under 0.1 it snaps to 0, disables that
    /// blur and stops the animation. Because this check sits inside the loop, blurs after the one
    /// that triggered it also get size 0 and are disabled in the same pass.
    /// </summary>
    private void UpdateBlur()
    {
        if (blurAnimationEnabled)
        {
            if (blurScreen)
            {
                blurPercent = Mathf.Lerp(blurPercent, 1, 10 * Time.deltaTime);
            }
            else
            {
                blurPercent = Mathf.Lerp(blurPercent, 0, 20 * Time.deltaTime);
            }

            foreach (UnityStandardAssets.ImageEffects.BlurOptimized blur in blurs)
            {
                blur.blurSize = blurPercent * 4;

                if (blurPercent < 0.1f)
                {
                    blur.enabled = false;
                    blurAnimationEnabled = false;
                    blurPercent = 0;
                }
                else blur.enabled = true;

            }
        }

    }

    #endregion

    public GameFish fishToFollow;
    public FollowCamera followCamera;
    public OrbitCamera orbitCamera;
    public FreeCamera freeCamera;

    public Modes actualMode;
    public Modes lastMode;

    /// <summary>
    /// Static, so every CameraView reads the same flag in UpdateTransform.
    /// </summary>
    public static bool gyroEnabled;

    /// <summary>
    /// True while the free camera flies to the orbit collider; Update clears it on arrival.
    /// </summary>
    public bool movingToOrbit;

    public CameraCollider cameraCollider;

    public UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated depth;
    public FogMode fog;
    #endregion

    /// <summary>
    /// VR shows the VR camera object, forces gyro control, targets 60 fps and hides the gameplay
    /// UI; leaving VR restores 30 fps and the UI.
    /// </summary>
    public void VrMode(bool enabled)
    {
        
        isVRMode = enabled;
        if (enabled)
        {
            cameraObjectNormal.SetActive(false);
            cameraObjectVR.SetActive(true);

            gyroEnabled = true;
            Application.targetFrameRate = 60;
            UIMasterGamePlay.instance.gameObject.SetActive(false);
            
        }
        else
        {
            cameraObjectNormal.SetActive(true);
            cameraObjectVR.SetActive(false);

            gyroEnabled = false;
            Application.targetFrameRate = 30;
            UIMasterGamePlay.instance.gameObject.SetActive(true);

        }
    }

    #region Mode methods
    /// <summary>
    /// Setting blurGameplay false starts a fade-out, so any serialized blur amount eases to zero
    /// and the blurs are disabled.
    /// </summary>
    private void Start()
    {
        



        blurGameplay = false;

        camera.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().intensity = Master.data.gameData.appConfig.bloom_intensity;
        camera.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().blurSize = Master.data.gameData.appConfig.bloom_radius;
    }

    #region FreeCameraMethods

    /// <summary>
    /// Seeding the free collider from the camera's current pose lets the switch happen without a
    /// visible jump.
    /// </summary>
    public void SetFreeMode()
    {
        freeCamera.targetCollider.transform.position = camera.transform.position;
        freeCamera.targetCollider.transform.rotation = camera.transform.rotation;

        TurnOnFreeMode();
    }



    /// <summary>
    /// lastMode must be saved before actualMode is overwritten.
    /// </summary>
    private void TurnOnFreeMode()
    {
        lastMode = actualMode;
        actualMode = Modes.Free;

        followCamera.enabled = false;
       orbitCamera.enabled = false;
        
        freeCamera.enabled = true;
        freeCamera.moveEnabled = true;
    }

    /// <summary>
    /// Gyro calibration runs in both directions. Enabling switches to free mode and hides the
    /// world. It also uses a solid-colour background with a far plane of 100, turns fog off and
    /// shows argcamera. Disabling restores the skybox, a far plane of 700 and fog, but leaves the
    /// current camera mode unchanged.
    /// </summary>
    public void SetAqariumMode(bool mode = true)
    {
        if(mode) SetFreeMode();
        Master.input.CalibrateGyroRotation();
        gyroEnabled = mode;

        GamePlay.world.gameObject.SetActive(!mode);

        if (mode)
        {
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.farClipPlane = 100;
        }
        else
        {
            camera.clearFlags = CameraClearFlags.Skybox;
            camera.farClipPlane = 700;
        }

        camera.GetComponent<UnityStandardAssets.ImageEffects.GlobalFog>().enabled = !mode;
        argcamera.SetActive(mode);

    }

    #endregion

    #region OrbitMethods

    /// <summary>
    /// Orbit is not enabled here: the free camera takes the orbit collider's pose as its target and
    /// flies there, and actualMode reads Free until Update switches over. When TurnOnOrbitMode
    /// later runs, lastMode becomes Free.
    /// </summary>
    public void SetOrbitMode()
    {
        lastMode = actualMode;
        followCamera.enabled = false;
        orbitCamera.enabled = false;
        freeCamera.enabled = true;


        freeCamera.targetCollider.transform.position = orbitCamera.targetCollider.transform.position;
        freeCamera.targetCollider.transform.rotation = orbitCamera.targetCollider.transform.rotation;

        movingToOrbit = true;

        actualMode = Modes.Free;

    }

    /// <summary>
    /// Direct switch with no fly-in. It is used on arrival and when returning from follow, where
    /// the orbit state was already copied.
    /// </summary>
    private void TurnOnOrbitMode()
    {
        lastMode = actualMode;
        followCamera.enabled = false;
        freeCamera.enabled = false;
        orbitCamera.enabled = true;
        actualMode = Modes.Orbit;
    }
    #endregion

    /// <summary>
    /// After SetFreeMode copies the camera pose, the free collider is overridden with the default
    /// pose of (0, 0, -10) and no rotation. The orbit collider and orbit parameters are reset to
    /// match.
    /// </summary>
    public void Reset()
    {
        SetFreeMode();
        freeCamera.targetCollider.transform.position = new Vector3(0, 0, -10);
        freeCamera.targetCollider.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));

        orbitCamera.targetCollider.transform.position = freeCamera.targetCollider.transform.position;
        orbitCamera.targetCollider.transform.rotation = freeCamera.targetCollider.transform.rotation;

        orbitCamera.x = 0;
        orbitCamera.y = 0;
        orbitCamera.zoom = 10;
    }


    #region FollowMethods
    /// <summary>
    /// lastMode is what BackFromFollowCamera later uses to choose where to return.
    /// </summary>
    public void SetFollowMode()
    {

        followCamera.enabled = true;
        orbitCamera.enabled = false;
        freeCamera.enabled = false;


        followCamera.targetCollider.transform.position = camera.transform.position;
        followCamera.targetCollider.transform.rotation = camera.transform.rotation;

        lastMode = actualMode;
        actualMode = Modes.Follow;
    }
    /// <summary>
    /// The target is always updated, but the mode only switches when follow is off. Changing fish
    /// while already following therefore keeps lastMode intact.
    /// </summary>
    public void FollowFish(GameFish fish)
    {
        followCamera.ChangeFishToFollow(fish);


        if (followCamera.enabled == false) SetFollowMode();
    }

    /// <summary>
    /// Returning to orbit copies follow's angles, zoom, focus and collider pose, so orbit resumes
    /// from where follow is. Any other previous mode falls back to free mode from the current
    /// camera pose.
    /// </summary>
    public void BackFromFollowCamera()
    {
        if (lastMode == Modes.Orbit)
        {
            orbitCamera.x = followCamera.x;
            orbitCamera.y = followCamera.y;
            orbitCamera.zoom = followCamera.zoom;
            orbitCamera.focusPosition = followCamera.focusPosition;

            orbitCamera.targetCollider.transform.rotation = followCamera.targetCollider.transform.rotation;
            orbitCamera.targetCollider.transform.position = followCamera.targetCollider.transform.position;

            TurnOnOrbitMode();
        }
        else SetFreeMode();
    }

    /// <summary>
    /// In orbit, the orbit state is reset and the free camera flies to the reset position as
    /// SetOrbitMode does; the rotation is copied from the orbit collider, not reset. In free mode
    /// the collider is reset directly, and in follow mode nothing changes.
    /// </summary>
    public void MoveActualToInitPosition()
    {
        if(actualMode == Modes.Orbit)
        {
            orbitCamera.x = 0;
            orbitCamera.y = 0;
            orbitCamera.focusPosition = Vector3.zero;
            orbitCamera.zoom = 10;

            orbitCamera.targetCollider.transform.position = new Vector3(0, 0, -10);

            followCamera.enabled = false;
            orbitCamera.enabled = false;
            freeCamera.enabled = true;


            freeCamera.targetCollider.transform.position = orbitCamera.targetCollider.transform.position;
            freeCamera.targetCollider.transform.eulerAngles = orbitCamera.targetCollider.transform.eulerAngles;

            movingToOrbit = true;

            actualMode = Modes.Free;

        }
        else if(actualMode == Modes.Free)
        {
            freeCamera.targetCollider.transform.position = new Vector3(0, 0, -10);
            freeCamera.targetCollider.transform.eulerAngles = Vector3.zero;
        }

    }

    #endregion

    /// <summary>
    /// The hand-over to orbit waits until the camera is within 0.2 units of the orbit collider. The
    /// T key triggers the same reset as MoveActualToInitPosition, and the blur advances every
    /// frame.
    /// </summary>
    private void Update()
    {


        if (movingToOrbit)
        {
            if (Vector3.Distance(camera.transform.position, orbitCamera.targetCollider.transform.position) < 0.2f)
            {
                TurnOnOrbitMode();
                movingToOrbit = false;
            }
        }

        if (Input.GetKey(KeyCode.T))
            MoveActualToInitPosition();

        UpdateBlur();
    }

    #endregion

    /// <summary>
    /// While reset is below 1, it blends the gameplay camera's position toward startVector by that
    /// fraction and returns true. The rotation is blended from this component's own transform
    /// toward identity. From 1 upward it does nothing and returns false.
    /// </summary>
    private bool ResetCamera(float reset)
    {
        if (reset < 1)
        {
            GameMaster.gameplay.GetComponent<Camera>().GetComponent<Camera>().gameObject.transform.position = Vector3.Lerp(GameMaster.gameplay.GetComponent<Camera>().GetComponent<Camera>().gameObject.transform.position, startVector, reset);
            GameMaster.gameplay.GetComponent<Camera>().GetComponent<Camera>().gameObject.transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, 0)), reset);

            return true;
        }

        return false;
    }

    #region VR

    [HideInInspector]
    public float reset;

    [HideInInspector]
    public CameraViewMode cameraMode;

    /// <summary>
    /// VrMode shows exactly one of these two objects at a time.
    /// </summary>
    public GameObject cameraObjectNormal;
    public GameObject cameraObjectVR;

    public bool isVRMode;

    #endregion


}

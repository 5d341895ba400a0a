/*
 * Root of the gameplay UI. It holds a static instance set in Awake, a showingGame flag whose
 * setter also toggles the gameplay camera blur, and the names of the view controllers currently
 * open. It spawns counted UI particles under its rect, tracks idle time while the game is showing,
 * and offers an eased 0..1 curve that other panels use for pulsing. The launch methods forward to
 * the store, profile and leaderboard controller singletons.
 */
using UnityEngine;

using System.Collections.Generic;



using System;
using static Animals;




public class UIMasterGamePlay : UIMaster
{

    public static UIMasterGamePlay instance;

    [Serializable]
    public class UIParticles
    {
        public UnityEngine.Object heartsParticle;
        public UnityEngine.Object pearlsParticle;
        public UnityEngine.Object pearlsXP;

        public void GenerateParticleCenter(UnityEngine.Object particle, int count)
        {

            Vector3 screenCenter = GameMaster.gameplay.gameCamera.camera.ScreenToViewportPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
            screenCenter = GameMaster.gameplay.gameCamera.camera.ViewportToWorldPoint(screenCenter);

            GenerateParticle(particle, 10, new Vector3(100, 100, 0));
        }

        /// <summary>
        /// Instantiates the particle at the given position under the gameplay root rect, at unit
        /// scale, then activates it.
        /// </summary>
        public void GenerateParticle(UnityEngine.Object particle, int count, Vector3 position)
        {
            UIParticle particleCopy = (GameObject.Instantiate(particle, position, Quaternion.identity) as GameObject).GetComponent<UIParticle>();
            particleCopy.Rect.position = position;
            particleCopy.Rect.SetParent(UIMasterGamePlay.instance.rect);
            particleCopy.transform.localScale = Vector3.one;

            // A negative count marks the particle as moving down, and its magnitude is used as the
            // count.
            if (count < 0)
                particleCopy.down = true;


            // Counts up to 15 are used as they are. Larger counts grow by square root: 100 gives
            // round(sqrt(1500)) = 39.
            particleCopy.count = Mathf.Abs(count) <= 15 ? Mathf.Abs(count) : Mathf.RoundToInt(Mathf.Sqrt(15 * Mathf.Abs(count)));

            particleCopy.gameObject.SetActive(true);
        }

    }




    private static bool _showingGame = true;
    public static bool showingGame
    {
        get { return _showingGame; }
        // Camera blur is only updated when gameplay and its camera exist; the flag itself is
        // always stored.
        set
        {
            _showingGame = value;
            if (GameMaster.gameplay != null && GameMaster.gameplay.gameCamera != null)
            {
                GameMaster.gameplay.gameCamera.blurGameplay = !value;
            }
        }
    }

    public GameObject uICurrentlyOn;

    public bool testshowing;
    public GameObject blocker;

    public Transform menusLoadedParentTransform;
    public Transform popupsLoadedParentTransform;

    public UIParticles particles = new UIParticles();

    public List<string> viewControllersCurrentlyOn = new List<string>();

    public static void ScreenShotPause()
    {
        // Writes the backing field directly, so the camera blur is left as it was.
        _showingGame = false;
    }

    static public string uiPrefabsPath = "UI/Prefabs/";

    void Awake()
    {
        // Set in Awake so that other components' Start methods can already use instance.
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Records the gameplay view controller as the current and first open screen, which
        // UIHidden relies on.
        if (UIGamePlayViewController.instance != null)
        {
            uICurrentlyOn = UIGamePlayViewController.instance.gameObject;
            viewControllersCurrentlyOn.Add(UIGamePlayViewController.instance.name);
        }

    }

    public UnityEngine.UI.Image badge;


    public void UpdateUsername()
    {
        UIGamePlayViewController.instance.usernameText.text = Master.player.data.user_name;
        UIUserProfileController.UpdateUserName(Master.player.data.user_name);
    }


    
    public float idleCoolDown;

    // Update is called once per frame
    void Update()
    {
        testshowing = showingGame;


        if (showingGame)
        {
            // Idle time grows only while the game is showing. A touch or left click resets it and
            // turns idle mode back on if needed; after 30 quiet seconds, the other panel is
            // switched off.
            idleCoolDown += Time.deltaTime;
            if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
            {
                idleCoolDown = 0;
                if (!UIGamePlayOther.instance.gameObject.activeInHierarchy)
                    UIGamePlayViewController.instance.IdleSwitcher(true);

            }
            if (idleCoolDown > 30 && UIGamePlayOther.instance.gameObject.activeInHierarchy)
            {
                UIGamePlayViewController.instance.IdleSwitcher(false);
            }
        }


    }




    #region CommonViewControllers/Animations

    /// <summary>
    /// Quadratic ease-in-out over 0..1: 0.25 gives 0.125, 0.5 gives 0.5, and 0.75 gives
    /// 2*0.25*0.75+0.5 = 0.875.
    /// </summary>
    public static float InOutQuadBlend(float t)
    {
        if (t <= 0.5f) return 2.0f * t * t;
        t -= 0.5f;
        return 2.0f * t * (1.0f - t) + 0.5f;
    }


    #endregion


    /// <summary>
    /// Always plays the hide animation. The object is destroyed 0.2 seconds later only if its name
    /// is in the open list, so untracked screens stay alive hidden.
    /// </summary>
    public void ScreenDestroy(UIViewController toDestroy, bool backToGameplay = true)
    {

        if (backToGameplay)
        {
            UIGamePlayViewController.instance.BackToGameplay();
        }

        if (viewControllersCurrentlyOn.Contains(toDestroy.name))
        {
            GameObject.Destroy(toDestroy.gameObject, 0.2f);
        }
        toDestroy.AlphaAnimationHide();

    }

    public void LaunchAppPurchaseViewController()
    {
        UIAppPurchaseStoreController.instance.LoadAppPurchase();
    }

    public void LaunchProfileViewController()
    {
        UIUserProfileController.instance.LoadProfile();
    }

    public void LaunchLeaderBoardViewController()
    {
        UILeaderBoardViewController.instance.LoadLeaderBoard();
    }


    public bool UIHidden()
    {
        // True only when the gameplay controller is the single open screen.
        if (viewControllersCurrentlyOn.Contains("GamePlayViewController") && viewControllersCurrentlyOn.Count == 1)
        {
            return true;
        }

        return false;

    }
}

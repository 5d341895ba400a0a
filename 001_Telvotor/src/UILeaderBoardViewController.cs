/*
 * Controls the leaderboard screen, which is created from a prefab under the menus parent. Show
 * removes the cells of any earlier showing, creates cellsOnScreen hidden clones of the cell prefab
 * and requests the first Global page. Next, Preverious, SetFilter and ToggleRank all go through
 * RefreshLeaderboard. That method fetches a rank range from the server, parses the XML into a
 * Leaderboard, updates the user's rank and refills the cells, which then start avatar downloads.
 * Only after that are page and filter stored. StartSnooping passes the listed user IDs to Master
 * and snoops the chosen one.
 */
using System.Collections;
using UnityEngine;

public class UILeaderBoardViewController : UIViewController
{
    private const string prefabName = "UILeaderBoardViewController";
    private static UILeaderBoardViewController _instance;

    [SerializeField] private UILeaderBoardView view;

    public UniWebView uniweb;

    public GameObject leftArrow, rightArrow;
    public UILeaderBoardCell cellPrefab;
    private Leaderboard leaderboard;
    /// <summary>
    /// Index of the first rank shown; it is written only when a refresh finishes, so requests fired
    /// before that still read the old value.
    /// </summary>
    private int page;
    private UILeaderBoardCell[] cells;
    private string filter;
    private static UIWaitingBox waitingBox;
    /// <summary>
    /// Filled by view.SetUp; if Show runs before Start it is still zero, and GenerateRankCells
    /// calls SetUp itself.
    /// </summary>
    private int cellsOnScreen;

    /// <summary>
    /// True lists from the top; false starts the list near the player's own rank.
    /// </summary>
    private bool rankFilter = true;

    public static UILeaderBoardViewController instance
    {
        get
        {
            if (_instance == null)
            {
                UILeaderBoardViewController _prefab = Resources.Load<UILeaderBoardViewController>(UIMasterGamePlay.uiPrefabsPath + UILeaderBoardViewController.prefabName);
                _instance = Instantiate(_prefab, UIMasterGamePlay.instance.menusLoadedParentTransform);
                _instance.master = FindObjectOfType<UIMaster>();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    private void Start()
    {
        view.SetUp(ref cellsOnScreen);
    }

    public void Next()
    {
        leftArrow.SetActive(true);
        // The right arrow is not set here; RefreshCells decides it from the size of the response.
        StartCoroutine(RefreshLeaderboard(page + cellsOnScreen, filter));
    }

    public void LoadLeaderBoard()
    {
        // Nothing happens if the leaderboard clone is already on. Otherwise the current screen is
        // left through the gameplay menu, destroyed if it was loaded from memory, or faded out.
        if (!UIMasterGamePlay.instance.viewControllersCurrentlyOn.Contains(UILeaderBoardViewController.prefabName + "(Clone)"))
        {
            if (UIMasterGamePlay.instance.uICurrentlyOn != null)
            {
                if (UIMasterGamePlay.showingGame)
                {
                    UIGamePlayViewController.instance.GoToMenu();
                }
                else if (UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().loadedFromMemory)
                {
                    UIMasterGamePlay.instance.ScreenDestroy(UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>(), false);
                }
                else
                {
                    UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().AlphaAnimationHide();
                }
            }
            AlphaAnimationShow();
        }
    }

    public void Preverious()
    {
        // For example, with 12 cells on screen, page 12 goes to 0 and hides the left arrow, while
        // page 30 goes to 18.
        if (page - cellsOnScreen <= 0)
        {
            leftArrow.SetActive(false);
            StartCoroutine(RefreshLeaderboard(0, filter));
        }
        else if (page > cellsOnScreen - 1)
        {
            StartCoroutine(RefreshLeaderboard(page -  cellsOnScreen, filter));
        }
    }

    public void SetFilter(string newFilter)
    {
        // The view recolors using the stored filter as the previous one; the field changes only
        // when the refresh completes.
        view.SetFilter(newFilter, filter);
        StartCoroutine(RefreshLeaderboard(0, newFilter));
        leftArrow.SetActive(false);
    }

    public void ToggleRank()
    {
        rankFilter = !rankFilter;

        if(rankFilter)
        {
            StartCoroutine(RefreshLeaderboard(0, filter));
            view.ToggleRank(true);
        }
        else
        {
            // Starts the list three ranks above the player's. For example, rank 40 requests from
            // 37, while rank 2 gives a negative offset and falls back to 0.
            int offset = leaderboard.userRankID - 3;

            if (offset <= 0)
            {
                leftArrow.SetActive(false);
                StartCoroutine(RefreshLeaderboard(0, filter));
            }
            else if (page > cellsOnScreen)
            {
                leftArrow.SetActive(true);
                StartCoroutine(RefreshLeaderboard(offset, filter));
            }
            else
            {
                leftArrow.SetActive(true);
                StartCoroutine(RefreshLeaderboard(offset, filter));
            }

            view.ToggleRank(false);
        }
    }

    private IEnumerator RefreshLeaderboard(int page, string filter)
    {
        waitingBox = UIWaitingBox.NewWithUIHideCancel(this, false, "Loading...", UIWaitingBox.Icons.fish);
        // The range is sent as "start,end"; for example, page 24 with 12 cells sends
        // "&page=24,36".
        WWW www = new WWW(Master.data.gameData.appConfig.domain_api + "leaderboard.php?uid=" + Master.player.data.user_id + "&page=" + page + "," + (page + cellsOnScreen) + "&f=" + filter);
        Dev.Log(www.url);
        yield return www;
        waitingBox.Complete();
        // On an error the previous leaderboard is kept, so the cells are refilled from the last
        // good data.
        if (www.error == null)
        {
            Dev.Log(www.text);
            leaderboard = XMLData.LoadFromText(www.text, typeof(Leaderboard)) as Leaderboard;
        }

        if (leaderboard != null)
        {
            view.SetMyRank(leaderboard.userRankID);
        }
        RefreshCells();
        this.page = page;
        this.filter = filter;
    }

    /// <summary>
    /// Each avatar texture is destroyed at once before its cell, and then unused assets are
    /// unloaded. The array itself is left for GenerateRankCells to replace.
    /// </summary>
    private void ClearCells()
    {
        StopCoroutine(DownloadPhotos());

        for (int i = 0; i < cells.Length; i++)
        {
            DestroyImmediate(cells[i].userAvatar.mainTexture);
            Destroy(cells[i].gameObject);
        }

        Resources.UnloadUnusedAssets();
    }

    public void RefreshCells()
    {
        waitingBox = UIWaitingBox.NewWithUIHideCancel(this, false, "Loading...", UIWaitingBox.Icons.fish);

        if (leaderboard != null)
        {
            for (int i = 0; i < cells.Length; i++)
            {

                // The right arrow shows only when the response fills every cell. Cells past the
                // last user are hidden and are later skipped by DownloadPhotos.
                rightArrow.SetActive(cells.Length == leaderboard.users.Length);


                if (leaderboard.users.Length > i)
                {
                    cells[i].SetUp(leaderboard.users[i], Master.player.data.user_id == leaderboard.users[i].user_id, i);
                }
                else
                {
                    cells[i].gameObject.SetActive(false);
                }
            }
        }
        waitingBox.Complete();
        StartCoroutine(DownloadPhotos());
    }

    private void GenerateRankCells()
    {
        if (cellsOnScreen == 0)
        {
            view.SetUp(ref cellsOnScreen);
        }

        cells = new UILeaderBoardCell[cellsOnScreen];

        for (int i = 0; i < cells.Length; i++)
        {
            cells[i] = Instantiate(cellPrefab.gameObject, cellPrefab.transform.parent).GetComponent<UILeaderBoardCell>();
            // A cell shows once a leaderboard entry fills it (RefreshCells).
            cells[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pictures are fetched one at a time for active cells only, waiting for each before the next.
    /// A costum_picture value of "1" selects the custom picture.
    /// </summary>
    private IEnumerator DownloadPhotos()
    {
        for (int i = 0; i < cells.Length; i++)
        {
            if (!cells[i].isActiveAndEnabled)
            {
                continue;
            }

            yield return StartCoroutine(Master.server.GetUserPicture(leaderboard.users[i].costum_picture == "1", leaderboard.users[i].user_id.ToString(), picture =>
            {
                if (picture != null)
                {
                    cells[i].userAvatar.texture = picture;
                }
            }));
        }
    }

    /// <summary>
    /// User IDs from the chosen cell to the end of the list are collected before that cell's user
    /// is snooped.
    /// </summary>
    public void StartSnooping(int partID)
    {
        Master.instance.leaderboardUsersID.Clear();
        for (int i = partID; i < leaderboard.users.Length; i++)
        {
            Master.instance.leaderboardUsersID.Add(leaderboard.users[i].user_id);
        }
        Master.instance.SnoopUser(cells[partID].userID);
    }

    public override void Show()
    {
        // Cells have to exist before the first refresh fills them; those of an earlier showing go.
        if (cells != null)
        {
            ClearCells();
        }
        GenerateRankCells();
        base.Show();
        StartCoroutine(RefreshLeaderboard(0, "Global"));
    }

    public override void MenuButton()
    {
        // The leaderboard popup is turned off before the base menu handling runs; ScreenDestroy
        // does the same.
        UILeaderboardPopUp.instance.TurnOff();
        base.MenuButton();
    }

    public override void ScreenDestroy()
    {
        UILeaderboardPopUp.instance.TurnOff();
        base.ScreenDestroy();
    }
}

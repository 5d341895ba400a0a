/*
 * Shows the player's goals as a paged grid of reusable challenge cells, switching between goals
 * still available and goals already achieved. Start asks the view to lay out the grid, which also
 * decides cellsOnScreen; then GenerateCells clones that many cells and RefreshCells fills them for
 * the current filter and pageNumber. Filter switches and page skips first reset the arrows and
 * cell visibility, then rely on RefreshCells to hide surplus cells and the right arrow. Collecting
 * a goal rebuilds the whole grid, since the available count and the layout can both change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengesController : UIViewController
{
    private const string prefabName = "UIChallengesViewController";
    /// <summary>
    /// Lazily created singleton behind the instance property; Start also assigns it, so a
    /// controller already in the scene registers itself.
    /// </summary>
    static UIChallengesController _instance;

    public UIChallengeButton[] challengeButton;
    public GameObject challengeButtonPrefab;
    public int cellsOnScreen;
    public GameObject leftScrollButton;
    public GameObject rightScrollButton;
    private int pageNumber;
    public Sprite pearl;
    public Color pearlColor;
    public Sprite heart;
    public Color heartColor;
    public Sprite xp;
    public Color xpColor;

    public UIChallengesView view;

    public FilterType currentFilter;
    public enum FilterType
    {
        achived,
        avilable
    }

    public static UIChallengesController instance
    {

        // On first access this loads the prefab from the UI prefabs path, clones it under the
        // loaded-menus parent and hooks up the UIMaster found in the scene.
        get
        {
            if (_instance == null)
            {
                UIChallengesController prefab = Resources.Load<UIChallengesController> (UIMasterGamePlay.uiPrefabsPath + prefabName);
                _instance = Instantiate<UIChallengesController> (prefab, UIMasterGamePlay.instance.menusLoadedParentTransform);
                _instance.master = FindObjectOfType<UIMaster>();
            }
            return _instance;
        }

        set
        {
            _instance = value;
        }
    }

    public Goal[] avilableGoals
    {
        get{ return GameMaster.goals.availableGoals;}
    }

    public override void Start()
    {
        // This must run before view.SetUp, because the view's UpdateView reads
        // instance.currentFilter and would otherwise go through the lazy getter.
        instance = this;
        currentFilter = FilterType.avilable;
        pageNumber = 0;
        // SetUp writes cellsOnScreen (15, 12 or 10 depending on the grid shape), so it has to come
        // before GenerateCells.
        view.SetUp(avilableGoals.Length, ref cellsOnScreen);
        GenerateCells();
        RefreshCells();
    }

    public void AchivedFilter()
    {
        if (currentFilter != FilterType.achived)
        {
            // Passing cellsOnScreen re-shows every cell; the right arrow it hides is shown again
            // on the next line and then corrected by RefreshCells.
            SetActiveGoalsButtons(true, cellsOnScreen);
            rightScrollButton.SetActive(true);
            leftScrollButton.SetActive(false);
            currentFilter = FilterType.achived;
            view.AchivedFilter();
            pageNumber = 0;
            RefreshCells();
        }
    }

    public void AvilableFilter()
    {
        if (currentFilter != FilterType.avilable)
        {
            SetActiveGoalsButtons(true, cellsOnScreen);
            rightScrollButton.SetActive(true);
            leftScrollButton.SetActive(false);
            currentFilter = FilterType.avilable;
            view.AvilableFilter(avilableGoals.Length);
            pageNumber = 0;
            RefreshCells();
        }
    }

    /// <summary>
    /// A way of -1 goes back; any other value moves forward by that amount. Going back re-shows all
    /// cells and the right arrow, because a later page exists again.
    /// </summary>
    public void PageSkip(int way)
    {
        if (way == -1)
        {
            SetActiveGoalsButtons(true, cellsOnScreen);
            rightScrollButton.SetActive(true);
        }
        else
            leftScrollButton.SetActive(true);

        pageNumber += way;
        if (pageNumber == 0)
            leftScrollButton.SetActive(false);

        RefreshCells();
    }

    public void RefreshCells()
    {
        if (Master.player.data.achievedGoalsID == null)
            Master.player.data.achievedGoalsID = new List<int>();

        // Counts the goals left after the end of the current page. Example with 23 goals and 10
        // cells: page 0 gives 13, and page 2 gives 23 - 30 = -7.
        int countOfCells = (currentFilter == FilterType.achived ? Master.player.data.achievedGoalsID.Count : avilableGoals.Length) - (pageNumber * cellsOnScreen + cellsOnScreen);

        if (countOfCells >= 0)
        {
            rightScrollButton.SetActive(true);
            foreach (UIChallengeButton cell in challengeButton)
                cell.gameObject.SetActive(true);


            // Zero means this page ends the list, for example 20 goals on page 1, so there is
            // nothing to scroll right to.
            if (countOfCells == 0)
                rightScrollButton.SetActive(false);

            countOfCells = cellsOnScreen;
        }
        else
        {
            // For -7 this hides the last 7 cells and fills the first 3 with sorted goals 20 to 22;
            // with no goals at all, every cell is hidden and none is filled.
            SetActiveGoalsButtons(false, -countOfCells);
            countOfCells = cellsOnScreen + countOfCells;
        }

        if (currentFilter == FilterType.achived)
        {
            // Sorts a copy so the stored achievedGoalsID order is kept; each id is used directly
            // as an index into gameData.goals.
            List <int> sortedAchivedGoals = new List<int>(Master.player.data.achievedGoalsID);
            sortedAchivedGoals.Sort(AchievedGoalsSorter);
            for (int i = 0; i < countOfCells; i++)
                challengeButton[i].SetGoalData(Master.data.gameData.goals[sortedAchivedGoals[i + pageNumber * cellsOnScreen]], true);
        }
        else
        {
            List<Goal> sortedAvilableGoals = new List<Goal>(avilableGoals);
            sortedAvilableGoals.Sort(AvilableGoalSorter);
            for (int i = 0; i < countOfCells; i++)
                challengeButton[i].SetGoalData(sortedAvilableGoals[i + pageNumber * cellsOnScreen], false);
        }
    }

    static int AchievedGoalsSorter(int id1, int id2)
    {
        return AvilableGoalSorter(Master.data.gameData.goals[id1], Master.data.gameData.goals[id2]);
    }

    /// <summary>
    /// Orders goals by level, then by id, both ascending.
    /// </summary>
    static int AvilableGoalSorter(Goal g1, Goal g2)
    {
        if(g1.level < g2.level)
            return -1;

        if(g1.level > g2.level)
            return 1;

        if (g1.id < g2.id)
            return -1;

        return 1;
    }

    private void GenerateCells()
    {
        challengeButton = new UIChallengeButton[cellsOnScreen];
        for (int i = 0; i < cellsOnScreen; i++)
        {
            // Clones the template as its sibling, keeping world position, so the grid layout
            // places the copies; the template itself is not put in the array.
            challengeButton[i] = Instantiate(challengeButtonPrefab, challengeButtonPrefab.transform.parent, true).GetComponent<UIChallengeButton>();
            challengeButton[i].gameObject.SetActive(true);
        }
    }

    private void SetActiveGoalsButtons(bool active, int howMany)
    {
        // Converts the count to change into the first index affected: with 10 cells and howMany 7,
        // indexes 9 down to 3 are switched, and a count of cellsOnScreen touches every cell.
        howMany = cellsOnScreen - howMany;
        // Every call hides the right arrow; callers that need it either show it again or leave it
        // to RefreshCells.
        rightScrollButton.SetActive(false);
        if (howMany <= challengeButton.Length)
            for (int i = cellsOnScreen - 1; i >= howMany; i--)
                challengeButton[i].gameObject.SetActive(active);
    }

    public void CheckGoal(int id)
    {
        Goal goal = Master.data.gameData.GoalByID(id);
        switch (goal.type)
        {
            case Goal.Type.click:
                // On success the old cells are destroyed and the grid is rebuilt from scratch,
                // because both the available count and cellsOnScreen may change.
                if (GameMaster.goals.CollectGoal(goal, true))
                {
                    DeleteOldStuff();
                    view.SetUp(avilableGoals.Length, ref cellsOnScreen);
                    GenerateCells();
                    pageNumber = 0;
                    RefreshCells();
                    leftScrollButton.SetActive(false);

                    Audio.instance.PlayClip(GameResources.SoundsResources.goalAchievedSound);
                }
                else
                {
                    Audio.instance.PlayClip(GameResources.SoundsResources.shopDenySound);
                    string s;
                    // Progress is shown only for goals with a positive target value, for example
                    // the title followed by "(3/10)" on a new line.
                    if(goal.targetValue > 0)
                        s = string.Format("{0}\n({1}/{2})", goal.title, Master.player.data.stats.StatByName(goal.targetName).ToString(), goal.targetValue.ToString());
                    else
                        s = goal.title;

                    UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_goal_not_completed"), null, 0, false), null, s);
                }
                break;
            // Any goal type other than click is only reported as not completed, with its progress.
            default:
                Audio.instance.PlayClip(GameResources.SoundsResources.shopDenySound);
                string s1;
                if(goal.targetValue > 0)
                    s1 = string.Format("{0}\n({1}/{2})", goal.title, Master.player.data.stats.StatByName(goal.targetName).ToString(), goal.targetValue.ToString());
                else
                    s1 = goal.title;

                UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_goal_not_completed"), null, 0, false), null, s1);
                break;

        }
    }

    public void DeleteOldStuff()
    {
        // Destroys only the cloned cells held in the array; the template object stays.
        for (int i = 0; i < challengeButton.Length; i++)
            Destroy(challengeButton[i].gameObject);
    }
}

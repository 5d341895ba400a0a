/*
 * Lays out and labels the challenges screen for UIChallengesController. SetUp fills the localized
 * labels and progress counters and narrows the middle menu to the safe area. It then sizes the
 * grid and reports back, through its ref parameter, how many cells fit. The filter methods only
 * restyle the two tab backgrounds and the all-completed notice.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIChallengesView : MonoBehaviour
{
    public Image avilableButtonBCG;
    public Image achivedButtonBCG;

    public Text avilableLabel;
    public Text achivedleLabel;
    public Text percentageLabel;
    public Text ratioLabel;
    public Text mainMenuLabel;
    public Text backToReefLabel;
    public Text allGoalsCompletedText;

    public GridLayoutGroup cellsGrid;

    public RectTransform midMenuRect;
    [Range(1, 2)]
    public float rectComparer;

    public void SetUp(int avilableGoals, ref int cellsOnScreen)
    {
        mainMenuLabel.text = GameDictionary.GetText("back_to_menu_label");
        backToReefLabel.text = GameDictionary.GetText("back_to_reef_label");
        allGoalsCompletedText.text = GameDictionary.GetText("goals_all_completed");
        UpdateView(avilableGoals);
        SetMidMenu();
        SetCellsGrid(ref cellsOnScreen);
    }

    public void UpdateView(int avilableGoalsAmmount)
    {
        // The all-completed notice appears only when there are zero available goals and the
        // available filter is active.
        allGoalsCompletedText.gameObject.SetActive(avilableGoalsAmmount == 0 && UIChallengesController.instance.currentFilter == UIChallengesController.FilterType.avilable);
        avilableLabel.text = GameDictionary.GetText("goals_unlocked", avilableGoalsAmmount.ToString());
        if (Master.player.data.achievedGoalsID != null)
        {
            achivedleLabel.text = GameDictionary.GetText("goals_complete", Master.player.data.achievedGoalsID.Count.ToString());
            ratioLabel.text = Master.player.data.achievedGoalsID.Count.ToString() + " / " + Master.data.gameData.goals.Length.ToString();
            // Example: 7 of 30 goals gives 700 / 30 = 23.3, shown as "23%"; zero achieved shows a
            // bare "0".
            percentageLabel.text = Master.player.data.achievedGoalsID.Count == 0 ? "0" : Mathf.RoundToInt((float)Master.player.data.achievedGoalsID.Count * 100 / Master.data.gameData.goals.Length).ToString() + "%";
        }
        else
        {
            ratioLabel.text = "0 / " + Master.data.gameData.goals.Length.ToString();
            achivedleLabel.text = GameDictionary.GetText("goals_complete", "0");
            percentageLabel.text = "-";
        }
    }

    public void AchivedFilter()
    {
        // Both tabs use the same orange: alpha 1 marks the selected tab and alpha 0 makes the
        // other background invisible.
        achivedButtonBCG.color = new Color(1, 0.5f, 0, 1);
        avilableButtonBCG.color = new Color(1, 0.5f, 0, 0);
        allGoalsCompletedText.gameObject.SetActive(false);
    }

    public void AvilableFilter(int avilableGoalsAmmount)
    {
        achivedButtonBCG.color = new Color(1, 0.5f, 0, 0);
        avilableButtonBCG.color = new Color(1, 0.5f, 0, 1); 
        allGoalsCompletedText.gameObject.SetActive(avilableGoalsAmmount == 0);
    }

    private void SetCellsGrid(ref int cellsOnScreen)
    {
        Vector2 spacing = cellsGrid.spacing;

        RectTransform cellsRect = cellsGrid.GetComponent<RectTransform>();
        float width = cellsRect.rect.width;
        float height = cellsRect.rect.height;
        float ratio = width / height;

        cellsGrid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        // Narrow grids get 3 rows of 5: the width shares 4 gaps between 5 columns and the height
        // shares 2 gaps between 3 rows.
        if (ratio < rectComparer)
        {
            cellsOnScreen = 15;
            cellsGrid.constraintCount = 5;
            float cellWidth = (width - 4 * spacing.x) / 5;
            float cellHeight = (height - 2 * spacing.y) / 3;
            cellsGrid.cellSize = new Vector2(cellWidth, cellHeight);
        }
        else
        {
            float cellHeight = height / 2 - spacing.y;
            // Wide grids get 2 rows, switching to 6 columns and 12 cells if a 5-column cell would
            // be wider than tall. Example: 1000 by 300 with spacing 10 gives a height of 140 and a
            // 5-column width of 192, so 6 columns of 158.3.
            float cellWidth = ((width - 4 * spacing.x) / 5 > cellHeight ? (width - 5 * spacing.x) / 6 : (width - 4 * spacing.x) / 5);
            cellsOnScreen = ((width - 4 * spacing.x) / 5 > cellHeight ? 12 : 10);
            cellsGrid.constraintCount = ((width - 4 * spacing.x) / 5 > cellHeight ? 6 : 5);
            cellsGrid.cellSize = new Vector2(cellWidth, cellHeight);
        }
    }

    private void SetMidMenu()
    {
        // Example: a safe area 90% of the screen width on an 800-wide menu gives newWidth 720 and
        // a sizeDelta x of -40, half the width the safe area removes. The pivot picks which edge
        // stays put for LandscapeLeft versus other orientations.
        float ratio = Screen.safeArea.width / Screen.width;
        float width = midMenuRect.rect.width;
        float newWidth = width * ratio;
        midMenuRect.pivot = new Vector2((Screen.orientation == ScreenOrientation.LandscapeLeft) ? 1 : 0, 0.5f);
        midMenuRect.sizeDelta = new Vector2((newWidth - width) / 2, 0);
    }
}

/*
 * Fills a two-sided collection card for one animal species and flips between its faces when
 * clicked. SetUp writes the same name and texture to both faces. It then formats the hearts,
 * happiness, breeding and growth figures into TextMeshPro strings with inline sprite tags, and
 * makes the back face's layout recompute at once. Click swaps which face GameObject is active
 * using the flipped flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIFishesCollectiotnsCell : MonoBehaviour
{

    [HideInInspector]
    public int id;

    /// <summary>
    /// front view
    /// </summary>
    public RawImage frontIcon;

    /// <summary>
    /// back view
    /// </summary>
    public RawImage backIcon;

    public Text backFishName;
    public Text frontFishName;

    public TMPro.TextMeshProUGUI happinessRateText;
    public TMPro.TextMeshProUGUI heartsInfo;
    public TMPro.TextMeshProUGUI breedingTimeText;
    public TMPro.TextMeshProUGUI growthTimeText;
    public Text unlockLevelText;

    /// <summary>
    /// Starts false, so the first Click hides the front face and shows the back. The faces stay
    /// opposite as long as they start in that state.
    /// </summary>
    bool flipped = false;

    public GameObject front;
    public GameObject back;

    public void SetUp(int cellId, string animalName, Texture animalImage, float happinessRate, float heartsRate, int maxHearts, int breedingTime, int growthTime, int unlockLevel)
    {
        id = cellId;

        frontFishName.text = animalName;
        backFishName.text = animalName;

        backIcon.texture = animalImage;

        frontIcon.texture = animalImage;

        // The rate is rounded to two decimals: a rate of 1.237 with 10 max hearts shows 1.24/M and
        // 10 after their sprites.
        heartsInfo.text = string.Format("<sprite=4>{0}/M    <sprite=2>{1}", Math.Round(heartsRate, 2), maxHearts);

        happinessRateText.text = string.Format("<sprite=0>{0}", HourRateToText(happinessRate));

        breedingTimeText.text = string.Format("<sprite=1>{0}", MinutesToText(breedingTime));

        growthTimeText.text = string.Format("<sprite=3>{0}", MinutesToText(growthTime));

        unlockLevelText.text = unlockLevel.ToString();

        // The texts above change size. Disabling and re-enabling each fitter around explicit
        // SetLayoutVertical/Horizontal calls makes it resize now. The layout groups below are then
        // re-run so the back face matches the new text in this frame.
        ContentSizeFitter[] backContetn = back.GetComponentsInChildren<ContentSizeFitter>();
        foreach (ContentSizeFitter fitter in backContetn)
        {
            fitter.enabled = false;
            fitter.SetLayoutVertical();
            fitter.SetLayoutHorizontal();
            fitter.enabled = true;
        }

        VerticalLayoutGroup[] verticals = back.GetComponentsInChildren<VerticalLayoutGroup>();
        foreach (VerticalLayoutGroup vertical in verticals)
        {
            vertical.SetLayoutVertical();

        }

        HorizontalLayoutGroup[] hor = back.GetComponentsInChildren<HorizontalLayoutGroup>();
        foreach (HorizontalLayoutGroup horizontal in hor)
        {
            horizontal.SetLayoutHorizontal();

        }

        
    }
    public void Click()
    {


        flipped = !flipped;
        front.SetActive(!flipped);
        back.SetActive(flipped);
    }

    /// <summary>
    /// Rates below 0.01 are negated, scaled by 24*100 and given a /D suffix, so -0.005 becomes
    /// 12/D. Other rates are negated and rounded to two places with /H.
    /// </summary>
    string HourRateToText (float hourRate)
    {
        if (hourRate < 0.01)
        {
            return Math.Round( (-hourRate) * 24f * 100f ,2).ToString() + "/D";
        }

        return Math.Round(-hourRate, 2).ToString() + "/H";
        
    }

    /// <summary>
    /// Splits minutes into whole hours and the remainder: 45 gives 45M, 120 gives 2H, and 135 gives
    /// 2H 15M.
    /// </summary>
    string MinutesToText (int minutes_ammount)
    {
        if (minutes_ammount<60)
        {
            return minutes_ammount.ToString() + "M";
        }
        else
        {
            int leftoverMinutes = minutes_ammount % 60;
            int hours = (minutes_ammount -leftoverMinutes) /60;

            return (leftoverMinutes == 0) ? hours.ToString() + "H" : hours.ToString() + "H " + leftoverMinutes.ToString() + "M";

        }
    }

}

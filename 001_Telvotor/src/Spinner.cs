/*
 * Builds and runs a prize wheel. Each reward type allowed at the player's level gets as many equal
 * slices as its possiblity weight, shuffled into random order, with a divider line and a pointer
 * copy per slice. The player drags the wheel, and on release SetTargetResult sets a random target
 * far past the current angle. Update then eases the wheel there, tilting the pointer and clicking
 * near each slice border. GetResult maps the final angle to a slice, shows its reward through
 * UIDailyRewardController and sets locked, which halts Update until the next SetTargetResult.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class Spinner : MonoBehaviour, IPointerDownHandler
{
    public delegate void Spinned();
    public static event Spinned OnSpinned;

    public SpinnerPart partPrefab;
    public RectTransform partPrefabLine;
    public List<SpinnerPart> spinnerParts;
    public List<int> rewardID;
    public RectTransform trans, pointTrans;
    public SpinnerPointer pointer;
    bool animated = false;
    float target, rotZ;
    float optionSize;
    int optionsCount;
    public GameData.RewardType[] rewards;

    void Start()
    {
        // maxLevel -1 means no upper limit; e.g. at level 5, a type with minLevel 3 and maxLevel
        // -1 is kept, while minLevel 6 or maxLevel 4 drops it.
        rewards = Master.data.gameData.rewardTypes.FindAll(obj => (obj.maxLevel == -1 || obj.maxLevel >= Master.player.data.level) && (!(obj.minLevel > Master.player.data.level))).ToArray();
        GenerateSpinnerData();
    }
    public void GenerateSpinnerData()
    {
        trans.parent.transform.SetAsFirstSibling();
        ClearSpinner();
        int n = 0;
        int i = 0;
        for (; n < rewards.Length; n++)
        {
            // A weight of 0 adds no slice for that type, and heavier types get more slices, so
            // they are more likely to win.
            for (int j = 0; j < rewards[n].possiblity; j++)
            {
                GenerateSpinnerPart(rewards[n]);
                i++;
            }
        }

        optionsCount = i;
        // E.g. weights 2, 1 and 3 give 6 slices of 60°. With no slices at all, the float division
        // yields infinity rather than throwing.
        optionSize = 360f / i;
        for (n = 0; n < spinnerParts.Count; n++)
        {
            spinnerParts[n].SetRotationForCount(i, optionSize, n);
            RectTransform partLine = Instantiate(partPrefabLine.transform.gameObject, partPrefabLine.transform.position, Quaternion.identity).GetComponent<RectTransform>();

            
            SpinnerPointer cPointer = Instantiate(pointer.gameObject, pointer.transform.position, Quaternion.identity).GetComponent<SpinnerPointer>();
            cPointer.gameObject.SetActive(true);
            partLine.gameObject.SetActive(true);
            cPointer.rect.pivot = pointer.rect.pivot;
            cPointer.rect.SetParent(pointer.rect.parent);
            partLine.pivot = partPrefabLine.pivot;
            partLine.SetParent(partPrefabLine.parent);
              cPointer.rect.transform.localScale = pointer.transform.localScale;
            cPointer.rect.anchorMin = pointer.rect.anchorMin;
            cPointer.rect.anchorMax = pointer.rect.anchorMax;
            cPointer.rect.offsetMax = pointer.rect.offsetMax;
            cPointer.rect.offsetMin = pointer.rect.offsetMin;
            
            
            partLine.transform.localScale = pointer.transform.localScale;
            partLine.anchorMin = partPrefabLine.anchorMin;
            partLine.anchorMax = partPrefabLine.anchorMax;
            partLine.offsetMax = partPrefabLine.offsetMax;
            partLine.offsetMin = partPrefabLine.offsetMin;
            
            cPointer.graphicRect.pivot = pointer.graphicRect.pivot;
            cPointer.graphicRect.transform.localScale = pointer.transform.localScale;
            cPointer.graphicRect.anchorMin = pointer.graphicRect.anchorMin;
            cPointer.graphicRect.anchorMax = pointer.graphicRect.anchorMax;
            cPointer.graphicRect.offsetMax = pointer.graphicRect.offsetMax;
            cPointer.graphicRect.offsetMin = pointer.graphicRect.offsetMin;
            // Each divider and pointer sits half a slice before that slice's angle of 450 −
            // optionSize·n, which puts it on a slice border; with 60° slices, slice 1 is at 390°
            // and its line at 360°.
            float zero = 450 - optionSize / 2;
            Dev.Log(zero);
            cPointer.rect.localEulerAngles = new Vector3(0, 0, zero - (optionSize * n));
            partLine.localEulerAngles = new Vector3(0, 0, zero - (optionSize * n));

            cPointer.gameObject.transform.SetAsLastSibling();
        }
        canPlay = true;
    }
    void GenerateSpinner(int count)
    {

    }

    void GenerateSpinnerPart(GameData.RewardType reward)
    {


        SpinnerPart part = Instantiate(partPrefab.gameObject,
                                      partPrefab.trans.anchoredPosition3D,
                                            Quaternion.identity).GetComponent<SpinnerPart>();
        part.trans.SetParent(trans, false);
        part.trans.offsetMax = Vector2.zero;
        part.trans.offsetMin = Vector2.zero;
        part.gameObject.SetActive(true);

        part.fill.color = reward.partColor;
        part.text.text = reward.name;
        part.rewardID = reward.id;
        part.transform.SetAsFirstSibling();
        // Int Random.Range excludes its upper bound, so the index runs from 0 to Count and a part
        // can land at either end; list order is the slice order used for the angles and in
        // GetResult.
        spinnerParts.Insert(Random.Range(0, spinnerParts.Count + 1), part);
    }
    void ClearSpinner()
    {
        foreach (SpinnerPart part in spinnerParts)
            Destroy(part);
        spinnerParts.Clear();
    }
    void GetResult()
    {
        // The angle reads back between 0 and 360, and slices are centred on multiples of
        // optionSize, so rounding picks the nearest slice; e.g. with 60° slices, 170° gives 3, and
        // 340° rounds to 6, which wraps to 0. rewardID indexes rewardTypes, so each type's id must
        // match its position there.
        result = Mathf.RoundToInt(trans.localEulerAngles.z / optionSize);
        if (result == optionsCount)
            result = 0;
        locked = true;
        UIDailyRewardController.instance.ShowPopUp(Master.data.gameData.rewardTypes[spinnerParts[result].rewardID].result(), Master.data.gameData.rewardTypes[spinnerParts[result].rewardID].valueType);
    }
    public void SetTargetResult()
    {
        // Int Random.Range gives −1400 to −3210 degrees, so the wheel turns backward about 3.9 to
        // 8.9 full turns plus its current angle.
        target = -Random.Range(1400, 3211);
        rotZ = trans.localEulerAngles.z;
        animated = true;
        locked = false;
        canPlay = true;
        UIDailyRewardController.instance.isSpinning = true;
        Master.player.data.stats.total_spins_count++;
        if (OnSpinned != null)
            OnSpinned();
    }
    /// <summary>
    /// Raises OnSpinned without moving the wheel or counting a spin.
    /// </summary>
    public static void Spinnedd()
    {
        if (OnSpinned != null)
            OnSpinned();
    }
    public void LogLocked(int number)
    {
        Debug.Log(number + " " + locked);
    }
    public bool locked;
    bool moving = false;
    public void OnPointerDown(PointerEventData eventData)
    {
        // Dragging can begin only while no result is showing.
        if (!locked)
            moving = true;
    }
    float pointRot = 0;
    int result;
    bool canPlay = false;
    // Update is called once per frame
    void Update()
    {
        if (!locked)
        {
            pointTrans.localEulerAngles = new Vector3(0, 0, pointRot);
            pointRot = Mathf.Lerp(pointRot, 0, 100f / 100 * Time.deltaTime);

            // rZ is an integer exactly on a slice border, so preDif is the distance to the nearest
            // border in slice widths, set to 0.4 once it passes 0.2.
            float rZ = ((this.trans.localEulerAngles.z) + ((optionSize / 2))) / (360f / optionsCount);
            float diff = Mathf.RoundToInt(rZ) - rZ;
            float preDif = Mathf.Abs(diff);
            if (preDif > 0.2f)
                preDif = 0.4f;

            // Maps that distance to a pointer tilt of 60° on a border, falling to 0° at a distance
            // of 0.4. The click plays above 40°, within about 0.13 slice of a border, and only
            // during the animated spin. It plays once per crossing, because canPlay returns only
            // after the tilt drops to 40° or less.
            pointRot = -150 * (preDif) + 60;
            if (pointRot > 40)
            {
                if (canPlay == true && animated == true)
                {
                    Audio.instance.PlayClip(GameResources.SoundsResources.click);
                    canPlay = false;
                }
            }
            else
            {
                canPlay = true;
            }


            if (!animated)
            {
                if (moving)
                {
                    // While dragging, the frame's pointer movement in x plus y is added as
                    // degrees; releasing starts the spin.
                    trans.localEulerAngles += new Vector3(0, 0, Master.input.actualControllers.Single.deltaPosition.y + Master.input.actualControllers.Single.deltaPosition.x);
                    if (Master.input.actualControllers.Single.phase == Phases.ended)
                    {
                        moving = false;
                        SetTargetResult();
                    }
                }
            }
            else
            {
                trans.localEulerAngles = new Vector3(0, 0, rotZ);
                // Each frame closes 0.7·deltaTime of the remaining gap, so the spin slows near the
                // end; it stops within 2° of target.
                rotZ = Mathf.Lerp(rotZ, target, 0.7f * Time.deltaTime);
                if (Mathf.Abs(rotZ - target) < 2)
                {
                    GetResult();
                    animated = false;
                    UIDailyRewardController.instance.Spinned();
                    UIDailyRewardController.instance.isSpinning = false;
                }
            }
        }
    }
}

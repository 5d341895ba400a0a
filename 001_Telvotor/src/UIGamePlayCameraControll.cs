/*
 * Drives the gameplay camera menu. It opens and closes the camera choice panel, and it switches
 * the game camera between the free, gyro-driven and orbit setups. It also moves the follow target
 * through the shared sorted fish list that UIGamePlayOther owns. Choosing a mode stores it,
 * reconfigures GameMaster.gameplay.gameCamera, swaps the button sprite and closes the panel
 * through cameraChoiceOn. Back leaves follow mode or resets the camera, and Prev and Next step
 * through the list with wraparound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGamePlayCameraControll : MonoBehaviour
{
    public int currentCameraMode;
    public Image cameraImage;
    public List<Sprite> cameraModePictures = new List<Sprite>();
    [SerializeField] GameObject[] restrictedButtons;
    public GameObject cameraChoiceObj;
    void Start()
    {
        Debug.Log("ELO");
        // At startup the Ar and Vr entries are removed from the panel's content when present, and
        // the panel is shifted 120 units down in world space. Find returns null for a missing
        // child, which is why each child is checked.
        Transform content = cameraChoiceObj.transform.Find("content");
        Transform ar = content.Find("Ar");
        if (ar != null) Destroy(ar.gameObject);
        Transform vr = content.Find("Vr");
        if (vr != null) Destroy(vr.gameObject);
        RectTransform rt = cameraChoiceObj.GetComponent<RectTransform>();
        rt.transform.position -= Vector3.up * 120f;
    }
    bool _cameraChoiceOn;
    /// <summary>
    /// This setter is the one place that opens or closes the panel, so the field, the panel's
    /// active state and the reddish (1, 0.5, 0.5) button tint always agree; read this property
    /// rather than the panel itself.
    /// </summary>
    public bool cameraChoiceOn
    {
        get { return _cameraChoiceOn; }
        set
        {
            _cameraChoiceOn = value;
            cameraChoiceObj.SetActive(value);
            cameraImage.color = value ? new Color(1f, 0.5f, 0.5f) : Color.white;
        }
    }
    /// <summary>
    /// Flips the panel and returns the new state, which UIGamePlayOther uses to close the fish list
    /// when the panel has just opened.
    /// </summary>
    public bool CameraChoiceToggle()
    {
        cameraChoiceOn = !cameraChoiceOn;
        return cameraChoiceOn;
    }
    /// <summary>
    /// cameraType also indexes cameraModePictures, so the list needs a sprite for every mode passed
    /// in, or the sprite lookup at the end throws.
    /// </summary>
    public void ChangeCamera(int cameraType)
    {
        currentCameraMode = cameraType;
        switch (cameraType)
        {
            case 0://FREE
                GameMaster.gameplay.gameCamera.SetFreeMode();
                WorldCamera.gyroEnabled = false;
                GameMaster.gameplay.gameCamera.VrMode(false);
                GameMaster.gameplay.gameCamera.SetAqariumMode(false);
                break;
            case 1://AR
                GameMaster.gameplay.gameCamera.SetFreeMode();
                Master.input.CalibrateGyroRotation( 0);
                WorldCamera.gyroEnabled = true;
                break;
            case 2://VR
                GameMaster.gameplay.gameCamera.SetOrbitMode();
                GameMaster.gameplay.gameCamera.VrMode(false);
                GameMaster.gameplay.gameCamera.SetAqariumMode(false);
                break;
        }
        cameraImage.sprite = cameraModePictures[currentCameraMode];
        cameraChoiceOn = false;
    }
    public void BackCamera()
    {
        // Any looped sound is destroyed first. The camera then leaves follow mode or, when it is
        // not following, moves back to its initial position, and followedFish is cleared in both
        // cases.
        if (Audio.instance.loopedSound != null)
        {
            Destroy(Audio.instance.loopedSound.gameObject);
        }
        if (GameMaster.gameplay.gameCamera.actualMode == WorldCamera.Modes.Follow)
        {
            GameMaster.gameplay.gameCamera.BackFromFollowCamera();
            UIGameFishDetailsViewController.instance.HideMenu();
            if (UIFishesInSelectionViewController.instance.isShown)
            {
                // -1 means that no list cell is followed any more.
                UIFishesInSelectionViewController.instance.ChangeFollowed(-1, true);
            }
        }
        else {
            GameMaster.gameplay.gameCamera.MoveActualToInitPosition();
        }
        GameMaster.gameplay.followedFish = null;
    }
    public void PrevButton()
    {
        int listCount = UIGamePlayOther.sortedFishWorldIdList.Count;
        // Lists with fewer than two fish are ignored, so a single fish stays followed.
        if (listCount > 1)
        {
            int currentIndex = (UIGamePlayOther.sortedFishWorldIdList)
                .FindIndex(x => x.worldId == GameMaster.gameplay.actualyFollowedID);

            // Wraps backwards: with three fish, index 0 goes to index 2 and index 2 goes to 1. If
            // the followed ID is not in the list (-1), the first fish is followed.
            if (currentIndex == -1)
                GameMaster.gameplay.FolowFishWithWorldID((UIGamePlayOther.sortedFishWorldIdList)[0].worldId, true);
            else if (currentIndex == 0)
                GameMaster.gameplay.FolowFishWithWorldID((UIGamePlayOther.sortedFishWorldIdList)[(UIGamePlayOther.sortedFishWorldIdList).Count - 1].worldId, true);
            else
                GameMaster.gameplay.FolowFishWithWorldID((UIGamePlayOther.sortedFishWorldIdList)[currentIndex - 1].worldId, true);
        }

    }
    public void NextButton()
    {
        int listCount = UIGamePlayOther.sortedFishWorldIdList.Count;
        if (listCount > 1)
        {
            int currentIndex = (UIGamePlayOther.sortedFishWorldIdList)
                .FindIndex(x => x.worldId == GameMaster.gameplay.actualyFollowedID);

            // Wraps forwards: with three fish, index 2 returns to index 0. A followed ID that is
            // not listed also starts from index 0.
            if (currentIndex == -1)
                GameMaster.gameplay.FolowFishWithWorldID((UIGamePlayOther.sortedFishWorldIdList)[0].worldId, true);
            else if (currentIndex == (UIGamePlayOther.sortedFishWorldIdList).Count - 1)
                GameMaster.gameplay.FolowFishWithWorldID((UIGamePlayOther.sortedFishWorldIdList)[0].worldId, true);
            else
                GameMaster.gameplay.FolowFishWithWorldID((UIGamePlayOther.sortedFishWorldIdList)[currentIndex + 1].worldId, true);
        }
    }
}

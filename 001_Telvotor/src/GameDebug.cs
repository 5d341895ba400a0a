/*
 * A developer panel and world visualizers. Start clones a template button once per animal in game
 * data, labels each clone with the animal's name, spaces them 65 units apart vertically and hides
 * the template. While the Debugger console is closed, OnGUI draws buttons that toggle Debugger
 * flags, open the goal list, add currency or experience, show the console, and spawn world-bounds
 * and per-species pivot markers. Every OnGUI call reads Debugger.instance, so a Debugger must have
 * run Start first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameDebug : MonoBehaviour
{
    public bool showLimits;
    public List<GameObject> limits;
    public Object limitPrefab;
    public RectTransform button;
    public Texture2D testPicture;
    public Object debugCube;
    public Object debugWorld;
    public Object pivotCube;

    public List<string> species = new List<string>();

    void Start()
    {
        // Clone i is named by its index and offset 65*i from the template, so animal 3 sits 195
        // units higher in y.
        for (int i = 0; i < MasterData.game.animals.Length; i++)
        {
            RectTransform b = Instantiate(button.gameObject, Vector3.zero, Quaternion.identity).GetComponent<RectTransform>();
            // The clones share the template's parent so they sit in the same UI layout; the
            // template itself is hidden afterwards.
            b.parent = button.parent;
            b.anchoredPosition = button.anchoredPosition;
            Text t = b.gameObject.GetComponentInChildren<Text>();
            t.text = MasterData.game.animals[i].name;
            b.gameObject.name = i.ToString();
            b.anchoredPosition += new Vector2(0, 65 * i);
        }

        if(button != null) button.gameObject.SetActive(false);
    }

    public void ShowLimits()
    {

        // Clearing first means markers are made once per species on each call, and every further
        // call spawns a new set.
        species.Clear();

        foreach (GameFish fish in GamePlay.world.fishes)
        {
            if (!species.Contains(fish.data.speciesData.name))
            {
                // Markers use the first fish found for each species. Both the pivot and its
                // swim-space cube (twice spaceRadius, parented to the pivot) are created inactive,
                // so they exist in the hierarchy but stay hidden until enabled.
                GameObject p = Instantiate(pivotCube, fish.worldPivot.position, Quaternion.identity) as GameObject;
                species.Add(fish.data.speciesData.name);
                p.name = "DEBUG:PIVOT:" + fish.data.speciesData.name;
                GameObject d = Instantiate(debugCube, fish.worldPivot.position, Quaternion.identity) as GameObject;
                d.transform.position = p.transform.position;
                d.transform.localScale = fish.data.speciesData.game.spaceRadius * 2;
                d.transform.SetParent(p.transform);
                d.name = "Swim Space";
                d.SetActive(false);
                p.SetActive(false);

            }
        }

        // The world box is placed at pivot 0 with x and z doubled but y left as is: limits (10, 5,
        // 20) give a scale of (20, 5, 40). Unlike the World LIMIT button, this method does not
        // call SetActive, so the box's visibility follows the prefab.
        GameObject b = Instantiate(debugWorld, GamePlay.world.pivots[0].transform.position, Quaternion.identity) as GameObject;
        b.transform.localScale = new Vector3(GamePlay.world.limits.x * 2, GamePlay.world.limits.y, GamePlay.world.limits.z * 2);
        b.gameObject.name = "DEBUG:WORLD";
    }


    void OnGUI()
    {
        // The panel and the console take turns: Console hides this panel by setting showDebug, and
        // Hide in the Debugger brings it back.
        if (!Debugger.instance.showDebug)
        {
            GUI.skin.textArea.normal.textColor = Color.gray;
            if (GUI.Button(new Rect(400, 400f, 100, 100), "Hide Buttons"))
            {
                // Flips the static flag that hides the Debugger's Send Log button.
                Debugger.hide = !Debugger.hide;
            }

            if (GUI.Button(new Rect(200, 300, 200, 100), "Notifications Register"))
            {
            }


            if (GUI.Button(new Rect(0, 200, 100, 100), "Reset Adware"))
            {
                // Sets the player's viewdAdverts counter to zero.
                Master.player.data.viewdAdverts = 0;
            }

            if (GUI.Button(new Rect(0, 300, 100, 100), "Console"))
            {
                Debugger.instance.showDebug = true;
            }


            if (GUI.Button(new Rect(500, 300, 100, 100), "AOB Test"))
            {
                AdLauncher.instance.Test();
            }

            if (GUI.Button(new Rect(0, 400, 100, 100), "Goals Debug"))
            {
                // Setting true runs the setter, which builds the goal snapshot the list needs.
                Debugger.instance.showGoals = true;
            }

            // The label includes the current flag, for example "World DebugFalse".
            if (GUI.Button(new Rect(0, 500, 200, 100), "World Debug" + Debugger.instance.world))
            {
                Debugger.instance.world = !Debugger.instance.world;
            }

            if (GUI.Button(new Rect(0, 600, 200, 100), "World LIMIT"))
            {
                GameObject b = Instantiate(debugWorld, GamePlay.world.pivots[0].transform.position, Quaternion.identity) as GameObject;
                b.transform.localScale = new Vector3(GamePlay.world.limits.x * 2, GamePlay.world.limits.y, GamePlay.world.limits.z * 2);
                b.gameObject.name = "DEBUG:WORLD";

                b.SetActive(true);
            }

            if (GUI.Button(new Rect(0, 700, 200, 100), "REVIEW"))
            {
                Master.device.AskForReview();
            }

            if (GUI.Button(new Rect(Screen.width - 100, Screen.height - 200, 100, 50), "DEBUG"))
            {
            }

            if (GUI.Button(new Rect(Screen.width - 100, Screen.height - 100, 100, 50), "Add Hearts"))
            {
                // These buttons write straight into player data fields: 100000 hearts, 1000
                // pearls, 100 experience.
                Master.player.data.heartsCount += 100000;
            }

            if (GUI.Button(new Rect(Screen.width - 200, Screen.height - 100, 100, 50), "Add Pears"))
            {
                Master.player.data.pearlsCount += 1000;
            }

            if (GUI.Button(new Rect(Screen.width - 300, Screen.height - 100, 100, 50), "Add Experience"))
            {
                Master.player.data.experience += 100;
            }

            if (GUI.Button(new Rect(Screen.width - 400, Screen.height - 100, 100, 50), "Limits"))
            {
                ShowLimits();
            }
        }
    }
}

/*
 * A hidden clam placed at a random spot within a third of the reef limits, 10 units up. It stays
 * invisible until its first collision enables its renderers and marks it ready. Collect starts the
 * opening animation, and three seconds later DeleteAfter grants a random pearl reward, shows a
 * popup, particles and sound, then destroys the pearl object. The static instance points at the
 * clam whose Start ran last.
 */
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;
using static GameResources;
using UnityEngine;

public class SecrectClam : MonoBehaviour
{

    public static SecrectClam instance;
    public GameObject placedGO;
    public Animator animator;
    public GameObject pearl;
    public MeshRenderer[] renders;
    public bool clamReady;

    void Start()
    {
        if (GamePlay.world != null)
        {
            float limits = Master.player.data.GetReefExpand(false).limits;
            transform.position = new Vector3(Random.Range(-limits / 3, limits / 3), 10, Random.Range(-limits / 3, limits / 3));
        }
        else Dev.Log("e");
        instance = this;
    }

    public GameObject test_arrow_prefab;
    GameObject test_arrow;
    


    bool show_clam_arrow;

    int clamButtonPresses;
    /// <summary>
    /// In developer mode, a ready clam gets an on-screen button that toggles a marker arrow,
    /// created on the first press; after five presses the button is no longer drawn.
    /// </summary>
    private void OnGUI()
    {
        bool debug = false;
        if (clamReady)
        {



            if (!Debugger.hide)
            {
                if (clamButtonPresses != 5)
                {
                    if (debug  || Master.player.data.meta.developer_mode > 0)
                    {
                        if (GUI.Button(new Rect(0, Screen.height * 0.7f, Screen.width * 0.1f, Screen.height * 0.1f), "Clam"))
                        {
                            if (test_arrow == null) test_arrow = Instantiate(test_arrow_prefab, transform);
                            show_clam_arrow = !show_clam_arrow;
                            test_arrow.SetActive(!test_arrow.activeSelf); clamButtonPresses++;
                        }
                    }
                } 
            }
            
        }
    }

    public void Collect()
    {
        // The animator state serves as a once-only guard, so repeated taps do not start a second
        // reward.
        if (!animator.enabled)
        {
            Master.player.data.lastClamShow = System.DateTime.UtcNow;
            animator.enabled = true;
            StartCoroutine(DeleteAfter());
        }

    }

    public void ShowPopup(int pearlsAmmount)
    {


        UIMessageBox.Details.CurrencyData[] currencyDataArray = new UIMessageBox.Details.CurrencyData[] {new UIMessageBox.Details.CurrencyData(pearlsAmmount, Master.game.currency[(int)GameMaster.GameCurrencies.pearls]) };
        UIMessageBox.instance.CurrencyChange(GameDictionary.GetText("clam_found_popup_header"), currencyDataArray);
    }

    void OnCollisionEnter(Collision collision)
    {
        foreach (var rend in renders)
        {
            rend.enabled = true;
        }
        clamReady = true;
    }

    public IEnumerator DeleteAfter()
    {
        yield return new WaitForSeconds(3);
        // The int overload of Random.Range excludes the upper bound: with rewards 5 and 10 the
        // player gets 5 to 9 pearls.
        int reward = Random.Range(MasterData.appConfig.clam_rewards[0], MasterData.appConfig.clam_rewards[1]);
        ShowPopup(reward);
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "pearls", reward, "reward", "clam");
        UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, reward, UIGamePlayViewController.instance.rectTransform.position);
        Master.player.data.pearlsCount += reward;
        Audio.instance.PlayClip(SoundsResources.addPearlsSound);
        Destroy(pearl);
    }

}

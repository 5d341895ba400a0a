/*
 * Renders the rewarded-ad button from AdLauncher.actualReward. While a cooldown runs, it shows a
 * compact countdown and a draining fill. When the reward is ready, it shows the amount with a
 * currency sprite and colour, plus a wiggle for pearl rewards. UpdateDemoTimer keeps no timer of
 * its own, so the display only changes when it is called. PlayDailyDemo asks for confirmation,
 * then runs the ad through AdLauncher.ShowWaterfall with callbacks that toggle gameplay input and
 * play the currency effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;



public class UIGamePlayAdCounter : MonoBehaviour
{


    public Text nextDailyDemoText;
    public Image nextDailyDemoImage;
	public TextMeshProUGUI nextDailyDemoAmmountText;
    public GameObject nextDailyDemoReadyObj;
    public RectTransform dailyDemoRect;

    public void UpdateDemoTimer()
    {
        // With no current reward, nothing is updated.
        if (AdLauncher.actualReward == null)
            return;

        if (AdLauncher.actualReward.showTimer)
        {


            TimeSpan timeSpan = AdLauncher.actualReward.rewardTimeLeft();

            string textTimer;

            // Picks the two largest units that apply: 1.5 days reads "1D 12H", 90 minutes reads
            // "1H 30M", 45 seconds reads "45S".
            if (timeSpan.TotalDays > 1)
            {
                textTimer = string.Format("{0:D}D {1:D}H", timeSpan.Days, timeSpan.Hours);
            }
            else if (timeSpan.TotalHours > 1)
            {
                textTimer = string.Format("{0:D}H {1:D}M", timeSpan.Hours, timeSpan.Minutes);
            }
            else if (timeSpan.TotalMinutes > 1)
            {
                textTimer = string.Format("{0:D}M {1:D}S", timeSpan.Minutes, timeSpan.Seconds);
            }
            else
            {
                textTimer = string.Format("{0:D}S", timeSpan.Seconds);
            }

            nextDailyDemoText.text = textTimer;
            // Fill is the remaining minutes divided by ad_freereward_time: with 30 configured and
            // 15 left, it is 0.5.
            nextDailyDemoImage.fillAmount = (float)timeSpan.TotalMinutes / MasterData.appConfig.ad_freereward_time;


            if (!nextDailyDemoText.gameObject.activeSelf)
            {
                nextDailyDemoText.gameObject.SetActive(true);
                // Entering the countdown state resets the wiggle size set by the ready state.
                dailyDemoRect.sizeDelta = Vector2.zero;
            }


            if (nextDailyDemoReadyObj.activeSelf)
                nextDailyDemoReadyObj.SetActive(false);




        }
        else
        {

            if (AdLauncher.actualReward.currency == GameMaster.GameCurrencies.pearls)
            {
                // Pearl rewards wiggle horizontally: the width eases between 0 and 10 on the same
                // quadratic curve used for the heart pulse.
                dailyDemoRect.sizeDelta = UIMasterGamePlay.InOutQuadBlend(Mathf.PingPong(Time.time * 3, 1)) * 10 * Vector2.right;
            }
            else
            {
                dailyDemoRect.sizeDelta = Vector2.one;
            }





            if (nextDailyDemoAmmountText.text != AdLauncher.actualReward.amount.ToString())
            {
                // Sprite index 0 and red colour mark hearts; index 1 and white mark pearls.
                nextDailyDemoAmmountText.text = string.Format("+<sprite={1}>{0}", AdLauncher.actualReward.amount, (AdLauncher.actualReward.currency == GameMaster.GameCurrencies.hearts ? 0 : 1));
                nextDailyDemoAmmountText.color = AdLauncher.actualReward.currency == GameMaster.GameCurrencies.hearts ? Color.red : Color.white;
            }

            if (nextDailyDemoText.gameObject.activeSelf)
            {
                nextDailyDemoText.gameObject.SetActive(false);
            }

            if (!nextDailyDemoReadyObj.activeSelf)
                nextDailyDemoReadyObj.SetActive(true);


            // A ready reward always shows a full ring.
            nextDailyDemoImage.fillAmount = 1;




        }
    }


    public void PlayDailyDemo()
    {
        // Runs only when the reward is ready, so taps during the countdown do nothing.
        if (!AdLauncher.actualReward.showTimer)
        {

            // Any currency other than pearls falls back to hearts.
            GameMaster.GameCurrency currency = AdLauncher.actualReward.currency == GameMaster.GameCurrencies.pearls ? Master.game.currency[(int)GameMaster.GameCurrencies.pearls] : Master.game.currency[(int)GameMaster.GameCurrencies.hearts];




            UIMessageBox.Details.CurrencyData[] currencyData = new UIMessageBox.Details.CurrencyData[]{


                         new UIMessageBox.Details.CurrencyData(AdLauncher.actualReward.amount, currency)

                    };

            Action yesAction = () =>
            {

                // While the ad shows, the gameplay canvas ignores input. Its end turns input back
                // on; an ad watched to the end plays the matching currency effect.
                AdLauncher.ShowWaterfall(Master.data.gameData.appConfig.aob_reeftop_zone_id, () =>
                {
                UIGamePlayViewController.instance.canvasGroup.interactable = true;
                UIGamePlayViewController.instance.canvasGroup.blocksRaycasts = true;
                }, () =>
                {
                // Shown after the ad reports a reward; the amount and currency come from the same
                // currencyData shown before the ad.
                UIMessageBox.instance.CurrencyChange(currency.currency == GameMaster.GameCurrencies.pearls ? GameDictionary.GetText("adreward_pearls_earned_message") : GameDictionary.GetText("adreward_hearts_earned_message"), currencyData);




                if (currency.currency == GameMaster.GameCurrencies.pearls)
                {
                    Audio.instance.PlayClip(GameResources.SoundsResources.addPearlsSound);
                    UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, AdLauncher.actualReward.amount, UIGamePlayViewController.instance.rectTransform.position);
                }
                else
                {
                    Audio.instance.PlayClip(GameResources.SoundsResources.heartsCollectFull);
                    UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.heartsParticle, AdLauncher.actualReward.amount, UIGamePlayViewController.instance.rectTransform.position);
                }

                }
                , () =>
                {
                    UIGamePlayViewController.instance.canvasGroup.interactable = false;
                    UIGamePlayViewController.instance.canvasGroup.blocksRaycasts = false;
                }, AdLauncher.actualReward);

  
            };


            // The confirmation dialog shows the reward before the ad; yesAction, and with it the
            // ad, runs only if the player accepts.
            UIMessageBox.instance.CurrencyChange(GameDictionary.GetText("adreward_before_message"), currencyData, yesAction, true);





        }
    }
}

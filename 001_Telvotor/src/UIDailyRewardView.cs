/*
 * Draws the bonus-wheel screen for UIDailyRewardController: localized labels, the countdown ring,
 * the header for free or paid spins, and the rewarded-ad cell. UpdateSpinInfo is called every
 * frame with the remaining time, the bought-spin flag and the controller's canSpin. Its texts
 * change only when the mode flips, while the countdown and fill refresh constantly. The nested
 * RewardPopUp shows the wheel's result; it also credits the reward to the player, reports it to
 * analytics and clears the controller's isSpinning.
 */
using System;
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyRewardView : MonoBehaviour
{
    public Image nextDailyRewardImage;
    public Text spinHeader;
    public Text nextDailyRewardText;
    public Text reefKingTip;
    public Text paidSpinPriceText;

    public Text tutorialHeader;
    public Text tutorialPlayDemoText;
    public Text tutorialsLeftText;
    public Text noToturialsleftText;
    public Button demoButton;
    public TextMeshProUGUI tutorialAmmountText;
    public GameObject allDemosUsed;
    public GameObject demosAvilable;

    public RectTransform calmInfoTransform;
    public Text clamHeader;
    public Text clamLabelText;

    public Text mainMenuLabel;
    public Text backToReefLabel;

    public RewardPopUp popUp;

    public void SetUp()
    {
        popUp.headerText.text = GameDictionary.GetText("bonus_reward_spin_reward");
        clamHeader.text = GameDictionary.GetText("bonus_reward_clam_header");
        clamLabelText.text = GameDictionary.GetText("bonus_reward_clam_description");
        tutorialHeader.text = GameDictionary.GetText("store_play_demo_header_pearls");
        tutorialPlayDemoText.text = GameDictionary.GetText("store_play_demo_play_demo");
        mainMenuLabel.text = GameDictionary.GetText("back_to_menu_label");
        backToReefLabel.text = GameDictionary.GetText("back_to_reef_label");
        // Tightens the line spacing of the multi-line headers.
        spinHeader.lineSpacing = 0.7f;
        tutorialHeader.lineSpacing = 0.7f;
        clamHeader.lineSpacing = 0.7f;
    }

    public void OnShow()
    {
        paidSpinPriceText.text = Master.player.data.rewardPrice.ToString();
    }

    public void UpdateSpinInfo(TimeSpan difference, bool boughtPaidSpin, bool canSpin)
    {
        if (difference.TotalSeconds <= 0 || boughtPaidSpin)
        {
            // Shown whenever a spin is possible now, free or bought.
            nextDailyRewardText.text = "READY!";
            if (!canSpin && !boughtPaidSpin)
            {
                spinHeader.text = GameDictionary.GetText("bonus_reward_header");
                reefKingTip.text = GameDictionary.GetText("bonus_reward_reef_king_spin");
                reefKingTip.text = "It's time to see what\nyou get from the\nbonus wheel";
                spinHeader.text = "SPIN\nWHEEL!";
                canSpin = true;
            }
        }
        else
        {
            // The fill grows with the time since the last free spin, divided by the break times
            // 60. For example, 60 minutes into a break of 4 gives 60 / 240 = 0.25.
            float ratio = (float)(System.DateTime.UtcNow - Master.player.data.lastReward).TotalMinutes / (MasterData.appConfig.reward_time_break * 60);
            nextDailyRewardImage.fillAmount = ratio;
            // Shows the hours and minutes of the remaining time, for example 2 h 5 min as "02:05";
            // whole days are not included.
            nextDailyRewardText.text = string.Format("{0:D2}:{1:D2}", difference.Hours, difference.Minutes);
            if (canSpin)
            {
                spinHeader.text = GameDictionary.GetText("bonus_reward_buy_header");
                reefKingTip.text = GameDictionary.GetText("bonus_reward_reef_king_buy");
                spinHeader.text = "BUY\nSPIN!";
                reefKingTip.text = "You must wait for your free spin or buy a spin with Pearls.";
                canSpin = false;
            }
        }
    }

    public void SetPurchasedSpin()
    {
        // A bought spin shows the ring full.
        nextDailyRewardImage.fillAmount = 1;
        spinHeader.text = GameDictionary.GetText("bonus_reward_header");
        spinHeader.text = "SPIN\nWHEEL!";
        reefKingTip.text = GameDictionary.GetText("bonus_reward_reek_king_bought");
        reefKingTip.text = "Thanks for the Pearls! You may spin one more.";
    }

    public void RefreshTutorialCell()
    {
        // While the ad timer is shown, the demo button is disabled and the used-up panel replaces
        // the offer.
        demoButton.interactable = AdLauncher.actualReward.showTimer ? false : true;
        if(AdLauncher.actualReward.showTimer)
        {
            demosAvilable.SetActive(false);
            allDemosUsed.SetActive(true);
        }
        else
        {
            demosAvilable.SetActive(true);
            allDemosUsed.SetActive(false);

            switch (AdLauncher.actualReward.currency)
            {
                case GameMaster.GameCurrencies.pearls:
                    tutorialHeader.text = "EARN\nPEARL";
                    tutorialHeader.text = GameDictionary.GetText("store_play_demo_header_pearls");
                    tutorialAmmountText.color = Color.white;
                    tutorialsLeftText.gameObject.SetActive(true);
                    // Only the pearl offer shows how many ads are left today.
                    tutorialsLeftText.text = "DAILY LIMIT: " + AdLauncher.actualReward.countLeft.ToString();
                    tutorialsLeftText.text = GameDictionary.GetText("store_play_demo_demos_left", AdLauncher.actualReward.countLeft.ToString());
                    break;
                case GameMaster.GameCurrencies.hearts:
                    // A hearts offer with nothing left keeps the header, color and left-count line
                    // as they were.
                    if (AdLauncher.actualReward.countLeft > 0)
                    {
                        tutorialHeader.text = "EARN\nHEARTS";
                        tutorialHeader.text = GameDictionary.GetText("store_play_demo_header_hearts");
                        tutorialAmmountText.color = Color.red;
                        tutorialsLeftText.gameObject.SetActive(false);
                    }
                    break;
            }

            // The arguments are used out of order: first the localized "free" word, then sprite 0
            // for hearts or 1 for pearls, then the amount. The popup uses the same sprite indexes.
            tutorialAmmountText.text = string.Format("{2} <sprite={1}> {0}", AdLauncher.actualReward.amount, AdLauncher.actualReward.currency == GameMaster.GameCurrencies.hearts ? "0" : "1", GameDictionary.GetText("store_play_demo_free"));
        }
    }


    /// <summary>
    /// Serializable so its fields can be set in the Inspector as part of the view.
    /// </summary>
    [Serializable]
    public class RewardPopUp
    {
        public GameObject popUpObject;
        public TextMeshProUGUI rewardText;
        public Text headerText;

        public void Show(int count, GameData.RewardType.Types type)
        {
            popUpObject.SetActive(true);
            // Moved last among its siblings so it draws above the wheel.
            popUpObject.transform.SetAsLastSibling();

            headerText.text = GameDictionary.GetText("bonus_reward_spin_reward");

            // Ends the spin that Spinned marked, so SpinButton and BuySpinButton work again.
            UIDailyRewardController.instance.isSpinning = false;

            switch (type)
            {
                // Each case displays the amount with its sprite and color, plays a sound, adds to
                // the player's balance, reports a source event to GameAnalytics and spawns
                // particles at the controller.
                case GameData.RewardType.Types.hearts:
                    rewardText.text = string.Format("<sprite=0><color=#ff0000>{0}</color>", count);
                    Audio.instance.PlayClip(GameResources.SoundsResources.heartsCollectFull);
                    Master.player.data.heartsCount += count;
                    Master.player.data.stats.total_free_hearts += count;
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "hearts", count, "reward", "spinner");
                    UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.heartsParticle, count, UIDailyRewardController.instance.rectTransform.position);
                    break;
                case GameData.RewardType.Types.pearls:
                    rewardText.text = string.Format("<sprite=1><color=#ffffff>{0}</color>", count);
                    Master.player.data.stats.total_free_pearls += count;
                    Audio.instance.PlayClip(GameResources.SoundsResources.addPearlsSound);
                    Master.player.data.pearlsCount += count;
                    UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, count, UIDailyRewardController.instance.rectTransform.position);
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "pearls", count, "reward", "spinner");
                    break;
                // XP adds only to experience; no stats counter is raised for it.
                case GameData.RewardType.Types.xp:
                    rewardText.text = string.Format("<sprite=2><color=#F8398FFF>{0}</color>", count);
                    Audio.instance.PlayClip(GameResources.SoundsResources.levelUpSound);
                    Master.player.data.experience += count;
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "xp", count, "reward", "spinner");
                    UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsXP, count, UIDailyRewardController.instance.rectTransform.position);
                    break;
            }
        }

        public void Hide()
        {
            popUpObject.SetActive(false);
        }
    }

}

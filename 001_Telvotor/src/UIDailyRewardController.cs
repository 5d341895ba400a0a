/*
 * Runs the bonus-wheel screen: a free spin once the daily reward timer runs out, extra spins
 * bought with pearls at a doubling price, and a rewarded-ad offer. Update polls the reward timer
 * every frame through UpdateSpinInfo, which switches the wheel between free and paid mode only on
 * a change, tracked by canSpin. Spinned marks isSpinning and charges the free or bought spin, and
 * RewardPopUp.Show clears isSpinning when the reward is paid out. A bought spin is kept in
 * ZPlayerPrefs, so Start restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class UIDailyRewardController : UIViewController
{
    private const string prefabName = "UIDailyRewardViewController";
    /// <summary>
    /// Lazily created singleton, built from the prefab on first access to instance.
    /// </summary>
    static UIDailyRewardController _instance;

    public UIDailyRewardView view;
    public AnimatedReefking reefKing;

    [HideInInspector]
    public Spinner spinner;
    /// <summary>
    /// The wheel prefab, cloned once by Show under this screen's rect.
    /// </summary>
    public UnityEngine.Object spinerPrefab;
    public CanvasGroup spinnerCanvas;
    [HideInInspector]
    public bool isSpinning;
    /// <summary>
    /// Records the wheel mode last applied by UpdateSpinInfo; it is set to the opposite of the
    /// current state whenever a fresh apply is wanted.
    /// </summary>
    bool canSpin;
    bool boughtPaidSpin;

    /// <summary>
    /// Set by SpinAvailable so that SpinButton either spins for free or opens the purchase prompt.
    /// </summary>
    bool freeButton;
    bool payButton;

    public static UIDailyRewardController instance
    {
        get
        {
            if (_instance == null)
            {
                UIDailyRewardController prefab = Resources.Load<UIDailyRewardController> (UIMasterGamePlay.uiPrefabsPath + prefabName);
                _instance = Instantiate<UIDailyRewardController> (prefab, UIMasterGamePlay.instance.menusLoadedParentTransform);
                _instance.master = FindObjectOfType<UIMaster>();
            }
            return _instance;
        }

        set
        {
            _instance = value;
        }
    }

    public override void ScreenDestroy()
    {
        // A spin still waiting for its reward popup is run through Spinned again before the base
        // teardown.
        if (isSpinning)
            Spinned();
        base.ScreenDestroy();
    }

    public void Exit()
    {
        reefKing.Hide();
        ScreenDestroy();
    }

    public void RefreshTutorialCell()
    {
        view.RefreshTutorialCell();
    }

    public void DailyClamButton()
    {
        AdLauncher.instance.ShowAPPTutorial2();
    }

    public override void Start()
    {
        SetPurchasedSpin(ZPlayerPrefs.GetInt("boughtPaidSpin") == 1);
        // This is true while the timer still runs, the opposite of the wanted mode, so the first
        // UpdateSpinInfo always switches and applies SpinAvailable.
        canSpin = GameMaster.gameplay.DailyRewardTime().TotalMinutes <= 0 ? false : true;
        view.SetUp();
    }

    void Update()
    {
        UpdateSpinInfo();
    }

    public override void Show()
    {
        base.Show();
        if (spinner == null)
        {
            GameObject spinnerObject = Instantiate(spinerPrefab, rectTransform.position, rectTransform.rotation, rectTransform) as GameObject;
            spinner = spinnerObject.GetComponentInChildren<Spinner>();
            // Zero offsets stretch the cloned wheel to fill this screen's rect.
            spinnerObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            spinnerObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            spinnerCanvas = spinnerObject.GetComponent<CanvasGroup>();
        }
        view.OnShow();
        UpdateSpinInfo();
        reefKing.Show();

        view.RefreshTutorialCell();
    }

    public void UpdateSpinInfo()
    {
        TimeSpan difference = GameMaster.gameplay.DailyRewardTime();

        view.UpdateSpinInfo(difference, boughtPaidSpin, canSpin);

        // A zero or negative remaining time, or a bought spin, counts as ready.
        if (difference.TotalSeconds <= 0 || boughtPaidSpin)
        {
            // A bought spin skips this step because SetPurchasedSpin already enabled the wheel.
            if (!canSpin && !boughtPaidSpin)
            {
                SpinAvailable(true);

                canSpin = true;
            }
        }
        else
        {
            // While waiting, the wheel is drawn at half alpha (full while a spin is in progress);
            // from the next frame this replaces the 0 set by SpinAvailable(false).
            spinnerCanvas.alpha = isSpinning ? 1 : 0.5f;
            if (canSpin)
            {
                SpinAvailable(false);

                canSpin = false;
            }
        }
    }

    private void SpinAvailable(bool value)
    {
        freeButton = value;
        payButton = !value;
        // The canvas also stops taking input while the wheel is locked.
        spinnerCanvas.alpha = value ? 1 : 0;
        spinnerCanvas.interactable = value;
        spinner.locked = !value;
    }

    public void Spin()
    {
        spinner.SetTargetResult();
    }

    public void Spinned()
    {
        isSpinning = true;
        if (boughtPaidSpin)
        {
            SetPurchasedSpin(false);
            // After a bought spin the mode is reapplied from the timer, and canSpin is again set
            // opposite to it so the next UpdateSpinInfo applies the same mode once more.
            SpinAvailable(GameMaster.gameplay.DailyRewardTime().TotalMinutes <= 0 ? true : false);
            canSpin = GameMaster.gameplay.DailyRewardTime().TotalMinutes <= 0 ? false : true;
        }
        else if (GameMaster.gameplay.DailyRewardTime().TotalMinutes <= 0)
        {
            // A free spin resets the extra-spin price to 1 pearl and restarts the daily timer from
            // now.
            Master.player.data.rewardPrice = 1;
            Master.player.data.lastReward = System.DateTime.UtcNow;
            Master.notifications.RewardNotification();
            Master.player.data.actionsCount++;
        }
    }

    public void SpinButton()
    {
        if (freeButton)
        {
            if (!isSpinning)
            {
                // freeButton alone is not enough: the timer or a bought spin is checked again
                // before spinning.
                if (boughtPaidSpin || GameMaster.gameplay.DailyRewardTime().TotalMinutes <= 0)
                    Spin();
            }
        }
        else if(payButton)
            BuySpinButton();
    }
        

    public void BuySpinButton()
    {
        if (!isSpinning)
        {
            // Runs only if the player confirms, and the price and balance are read at that moment.
            Action buy = new Action(() =>
                {
                    if (Master.player.data.pearlsCount >= Master.player.data.rewardPrice)
                    {
                        Master.player.data.pearlsCount -= Master.player.data.rewardPrice;
                        UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, -Master.player.data.rewardPrice, UIDailyRewardController.instance.rectTransform.position);
                        Audio.instance.PlayClip(GameResources.SoundsResources.spendPearlsSound);

                        Master.player.data.stats.total_spins_bonus_count++;

                        SetPurchasedSpin(true);

                        // Each bought spin doubles the next price (1, 2, 4, 8 pearls) until a free
                        // spin resets it.
                        Master.player.data.rewardPrice *= 2;
                        view.paidSpinPriceText.text = Master.player.data.rewardPrice.ToString();
                    }
                    else
                        StartCoroutine(ShowNotEnough(Master.player.data.rewardPrice));
                });

            UIMessageBox.instance.YesOrNo(new UIMessageBox.Details(GameDictionary.GetText("message_box_extra_spin"), new UIMessageBox.Details.CurrencyData[1] { new UIMessageBox.Details.CurrencyData(Master.player.data.rewardPrice, Master.game.currency[(int)GameMaster.GameCurrencies.pearls]) }), buy);
        }
    }

    IEnumerator ShowNotEnough(int count)
    {
        // Waits 0.3 seconds of scaled game time before opening the not-enough box.
        yield return new WaitForSeconds(0.3f);

        // Confirming leaves this screen for the main menu and opens the pearl store.
        UIMessageBox.instance.NotEnough(Master.game.currency[(int)GameMaster.GameCurrencies.pearls], Master.player.data.rewardPrice, () =>
            {
                AlphaAnimationHide();
                UIGamePlayViewController.instance.GoToMenu();
                UIMasterGamePlay.instance.LaunchAppPurchaseViewController();
            });
    }

    public void SetPurchasedSpin(bool value)
    {
        boughtPaidSpin = value;
        if (value)
        {
            // Saved so that a bought but unused spin is restored by Start.
            ZPlayerPrefs.SetInt("boughtPaidSpin", 1);
            SpinAvailable(true);
            view.SetPurchasedSpin();
        }
        else
            ZPlayerPrefs.SetInt("boughtPaidSpin", 0);
    }

    public void HidePopUp()
    {
        view.popUp.Hide();
    }

    public void ShowPopUp(int count, GameData.RewardType.Types type)
    {
        view.popUp.Show(count, type);
    }

    /// <summary>
    /// Shows the ad reward offer; the game screen's input is blocked while the ad runs and given
    /// back when it ends.
    /// </summary>
    public void TutorialClicked()
    {
        // Uses pearls when the offered reward is pearls, and hearts for every other currency.
        GameMaster.GameCurrency currency = AdLauncher.actualReward.currency == GameMaster.GameCurrencies.pearls ? Master.game.currency[(int)GameMaster.GameCurrencies.pearls] : Master.game.currency[(int)GameMaster.GameCurrencies.hearts];

        UIMessageBox.Details.CurrencyData[] currencyData = new UIMessageBox.Details.CurrencyData[1] { new UIMessageBox.Details.CurrencyData(AdLauncher.actualReward.amount, currency) };

        Action call = new Action(() => {
            AdLauncher.ShowWaterfall(Master.data.gameData.appConfig.aob_reeftop_zone_id, () =>
            {
                UIGamePlayViewController.instance.canvasGroup.interactable = true;
                UIGamePlayViewController.instance.canvasGroup.blocksRaycasts = true;
            }, () =>
            {
                // Successful view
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
                // Redraws the ad cell from AdLauncher.actualReward after the payout.
                view.RefreshTutorialCell();
            }, () =>
            {
                UIGamePlayViewController.instance.canvasGroup.interactable = false;
                UIGamePlayViewController.instance.canvasGroup.blocksRaycasts = false;
            }, AdLauncher.actualReward);
        });

        UIMessageBox.instance.CurrencyChange(GameDictionary.GetText("adreward_before_message"), currencyData, call, true);
    }
}

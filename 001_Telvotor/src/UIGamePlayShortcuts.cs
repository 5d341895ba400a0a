/*
 * Manages the shortcut bar: badge counts for the shop, e-market, food and challenges, plus a
 * slide-in and slide-out animation of the bar container. SetUp fills the shop and challenge badges
 * and subscribes the badge refreshers to server, player, level and goal events. Dealloc removes
 * those subscriptions and also runs from OnDestroy. The badge setters return early in snooping
 * mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGamePlayShortcuts : MonoBehaviour
{
    public Text shopBadgeText;
    public GameObject shopBadgeObject;
    public Text eMarketBadgeText;
    public GameObject eMarketBadgeObject;
    public GameObject foodBadgeObject;
    [SerializeField] RectTransform shortcutsContainerRect;
    public GameObject chellangesCountBackground;
    public Text chellangesCountText;

    Coroutine shortcutsCoroutine;
    const string animationCoroutineName = "Animate";
    bool shortcutsShown = true;

    /// <summary>
    /// Counts species at or below the player's level that are not yet in discoveredSpeciesID. Test
    /// species (test not 0) count only in developer mode.
    /// </summary>
    public void SetShopBadge()
    {
        if (Master.snoopingMode) return;
        int counter = 0;
        foreach (Animals animal in MasterData.game.animals)
        {
            if (animal.game.test == 0 || Master.player.data.meta.developer_mode > 0)
            {
                if (animal.level <= Player.Data.level)
                    if (!Master.player.data.stats.discoveredSpeciesID.Contains(animal.id))
                        counter++;
            }
        }
        shopBadgeObject.SetActive(counter > 0);
        shopBadgeText.text = counter.ToString();
    }
    public void SetEMarketBadge(int count)
    {
        if (Master.snoopingMode) return;
        // Example: a count of 1500 shows "999+", and 0 hides the badge.
        eMarketBadgeText.text = count > 999 ? "999+" : count.ToString();
        eMarketBadgeObject.SetActive(count > 0);
    }
    public void SetFoodBadge(bool badgeActive) {
        if (Master.snoopingMode || foodBadgeObject == null) return;
        if (foodBadgeObject != null)
        {
            foodBadgeObject.SetActive(badgeActive);
        }
    }
    public void ShotrcutsToggle()
    {
        shortcutsShown = !shortcutsShown;
        // A running animation is stopped, so only the latest toggle moves the container.
        if (shortcutsCoroutine != null)
            StopCoroutine(animationCoroutineName);
        // The container is activated before animating so that a slide-out is visible; Animate
        // deactivates it at the end when sliding out.
        shortcutsContainerRect.gameObject.SetActive(true);
        shortcutsCoroutine = StartCoroutine(animationCoroutineName, shortcutsShown);
    }
    public void SetChellangesCount()
    {
        if (Master.snoopingMode) return;
        int count = GameMaster.goals.availableGoals.Length;
        if (count == 0)
        {
            chellangesCountBackground.SetActive(false);
        }
        else
        {
            chellangesCountText.text = count.ToString();
            chellangesCountBackground.SetActive(true);
        }
    }
    IEnumerator Animate(bool animateIn)
    {
        float speed = 10;
        // Sliding in starts one container width to the right and ends at x = 0, and sliding out
        // reverses this. Progress rises 0.1 per step, so there are about ten steps with a wait of
        // at least 0.01 seconds each. The end position is then set exactly.
        Vector3 startVector = animateIn ? new Vector3(shortcutsContainerRect.rect.width, 0, 0) : Vector3.zero;
        Vector3 endVector = animateIn ? Vector3.zero : new Vector3(shortcutsContainerRect.rect.width, 0, 0);
        float progress = 0;
        while (progress < 1)
        {
            shortcutsContainerRect.anchoredPosition = Vector3.Lerp(startVector, endVector, progress);
            progress += 0.01f * speed;
            yield return new WaitForSeconds(0.01f);
        }
        shortcutsContainerRect.anchoredPosition = endVector;
        shortcutsContainerRect.gameObject.SetActive(animateIn);
        yield return true;
    }

    public void ShowEMarket()
    {
        UIGamePlayViewController.instance.GoToMenu();
        UIEMarketController.instance.AlphaAnimationShow();
    }
    public void ShowShop()
    {
        UIGamePlayViewController.instance.GoToMenu();
        UIShopController.instance.AlphaAnimationShow();
    }
    public void ShowFoodShop()
    {
        // Opens only while reef health is below 1; with a full reef the tap does nothing.
        if (Master.player.data.health.reefHealth < 1f)
        {
            UIFoodShopViewController.instance.AlphaAnimationShow();
            UIGamePlayViewController.instance.GoToMenu();
        }
    }

    /// <summary>
    /// Each call adds another set of subscriptions, which one Dealloc balances. Removing a handler
    /// that is not attached does nothing in C#, so Dealloc can run from both
    /// UIGamePlayOther.Dealloc and OnDestroy.
    /// </summary>
    public void SetUp() {
        SetChellangesCount();
        SetShopBadge();
        Server.OnEShopUpdated += SetEMarketBadge;
        Master.player.OnFishAdded += SetShopBadge;
        Master.player.data.OnLevelUpdated += SetShopBadge;
        GoalsController.OnGoalCollected += SetChellangesCount;
    }
    public void Dealloc() {
        Server.OnEShopUpdated -= SetEMarketBadge;
        Master.player.OnFishAdded -= SetShopBadge;
        Master.player.data.OnLevelUpdated -= SetShopBadge;
        GoalsController.OnGoalCollected -= SetChellangesCount;
    }
    void OnDestroy()
    {
        Dealloc();
    }
}

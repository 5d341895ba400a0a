/*
 * Drives the side panel that shows the details of one fish. Start registers the static instance
 * and hides the panel. ShowMenu must run with fish set: it picks one of four sub-menus from the
 * fish's growth, market and pregnancy state. It then fills in name, species, icon, rarity and
 * level from the species data indexed by speciesID. The button handlers collect hearts, start
 * breeding within reef capacity, open the sell menu, or pass speed-ups to GameShop. In snooping
 * mode the sub-menu buttons are left as they are.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using static Animals.ShopDetails;
using System.Linq;
public class UIGameFishDetailsViewController  :  UIViewController
{
    public static UIGameFishDetailsViewController instance;

    public RawImage fishImage;
    public UnityEngine.UI.Text fishNameText;
    public UnityEngine.UI.Text speciesNameText;
    public UnityEngine.UI.Text level;
    public Image rareInfoImage;
    public Sprite starRareSprite;
    public Sprite diamondRareSprite;

    public GameObject infantMenu;
    public GameObject breedingMenu;
    public GameObject adultMenu;
    public GameObject onSaleMenu;

    public GameFish fish;

    public enum RareTypes
    {
        popular = 0,
        star = 1,
        diamond = 2,
    }

    public void HideMenu()
    {
        Animate(UIViewController.TweenTypes.leftOUT, 1.5f, false);
    }

    public void ShowMenu()
    {
        // All four sub-menus are switched off first, so that after the chain below just one of
        // them is on.
        adultMenu.SetActive(false);
        infantMenu.SetActive(false);
        breedingMenu.SetActive(false);
        onSaleMenu.SetActive(false);
        SpeedUpBreedButtonInteractable(true);
        SpeedUpInfantButtonInteractable(true);

        // The order of checks decides priority: an ungrown fish always gets the infant menu, even
        // if it is stocked or pregnant.
        if(!fish.data.isGrown)
        {
            infantMenu.SetActive(true);
        }

        // Checks if the fish is stocked on the data and not in snooping mode. If true the menu is set to "On sale" and loads the information from the order inside the menu. Here we take into account that the
        //fish cannot be in mating mode despite it being in the market as a stock.

        else if (fish.data.stockedProductID != -1 && !Master.snoopingMode) 
        {
            onSaleMenu.SetActive(true);
            Master.server.Market_GetUserStockedFishDetails(fish.data, product => 
            {
                UIFishOnSale.end_time = product.endTime;
                UIFishOnSale.fish_price = product.price;

            });
        }
        else if(fish.data.isPregnant)
        {
            breedingMenu.SetActive(true);
        }
        else 
        {
            adultMenu.SetActive(true);
        }

        fishNameText.text = fish.data.name;
        // speciesID indexes MasterData.game.animals; the same entry supplies the species name,
        // icon, special mark and level.
        speciesNameText.text = MasterData.game.animals[fish.data.speciesID].name;
        fishImage.texture = GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals[fish.data.speciesID].shop.icon);
        SetRareInfo(MasterData.game.animals[fish.data.speciesID].shop.special);
        level.text = MasterData.game.animals[fish.data.speciesID].level.ToString();
        // In snooping mode the breed button keeps whatever state it had; otherwise it is both
        // shown and enabled exactly when canBreed() holds.
        if (!Master.snoopingMode)
        {
            adultMenu.GetComponent<UIAdultMenu>().breedButton.SetActive(fish.data.canBreed());
            adultMenu.GetComponent<UIAdultMenu>().breedButton.GetComponent<UnityEngine.UI.Button>().interactable = (fish.data.canBreed());
        }
    }

    /// <summary>
    /// The rare mark uses the diamond sprite, the star mark uses the star sprite, and none hides
    /// the image. A value matching none of these leaves the image unchanged.
    /// </summary>
    public void SetRareInfo(Animals.ShopDetails.SpecialMark rareType)
    {
        switch (rareType)
        {
            case SpecialMark.none:
                rareInfoImage.gameObject.SetActive(false);
                break;
            case SpecialMark.rare:
                rareInfoImage.gameObject.SetActive(true);
                rareInfoImage.sprite = diamondRareSprite;
                break;
            case SpecialMark.star:
                rareInfoImage.gameObject.SetActive(true);
                rareInfoImage.sprite = starRareSprite;
                break;
        }
    }

    public override void Start()
    {
        // The instance is registered before base.Start and the panel is then switched off, so the
        // reference exists from scene start while the panel stays hidden until shown.
        instance = this;
        base.Start();
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        // The panel starts one full width to the left and tweens to x = 0 over 1.5 seconds. For
        // example, a width of 400 starts it at x = -400.
        rectTransform.anchoredPosition = new Vector2(-rectTransform.rect.width, rectTransform.anchoredPosition.y);

        master.animator.AddTween(rectTransform, new Vector2(0, rectTransform.anchoredPosition.y), UITween.TweenType.position, 1.5f, null, true);
    }

    public void CollectButton_Click()
    {
        // A full pool (count equal to the species' heartMaxCount) destroys the looped sound object
        // and plays the full clip. Any other positive count plays the normal clip, and zero plays
        // nothing. Collection is requested in every case.
        int count = fish.data.generatedHeartsCount();
        if (count == MasterData.game.animals[fish.data.speciesID].game.heartMaxCount)
        {
            //Heart pools full when clicked

            Destroy(Audio.instance.loopedSound.gameObject);
            Audio.instance.PlayClip(GameResources.SoundsResources.heartsCollectFull);
        }
        else if (count > 0)
        {
            //Normal Heart collection
            Audio.instance.PlayClip(GameResources.SoundsResources.heartsCollect);
        }
        Master.game.CollectHeartsFromFish(fish.data, true);
    }

    public void BreedButton_Click()
    {
        // Fish plus breeding entries must stay below the reef capacity. For example, with a
        // capacity of 20, 18 fish and 2 breeding give 20, which opens the capacity-full popup. A
        // pregnant fish under capacity does nothing.
        if(Player.Data.fishes.Count + Player.Data.breeding.Count < Player.Data.GetReefExpand(false).capacity)
        {
            if (!fish.data.isPregnant)
            {
                UIGameBreedingViewController.instance.ShowBreeding(fish);
                Hide();
            }
        }
        else
        {
            UICapityFullPopUpViewController.instance.AlphaAnimationShow();
            // When the capacity popup exits, the game is marked as showing and the gameplay view
            // becomes the current UI object.
            UICapityFullPopUpViewController.instance.OnExitSet(() =>
            {
                UIMasterGamePlay.showingGame = true;
                UIMasterGamePlay.instance.uICurrentlyOn = UIGamePlayViewController.instance.gameObject;
            });
        }
    }

    public void SellFishMenu()
    {
        // Only a fish whose childID is -1 opens the sell menu; any other value shows the
        // sell-parent message box instead.
        if (fish.data.childID == -1)
        {
            UISellFishViewController.instance.ShowSellMenu(fish.data);
            UIGamePlayViewController.instance.GoToMenu();
        }
        else
        {
            UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_sell_parent_header"), null, default, default, string.Empty), null, GameDictionary.GetText("message_box_sell_parent_label"));
        }
    }

    public void SpeedUPGrowth()
    {
        GameShop.GrowthSpeededUp(fish.data);
    }

    public void SpeedUpBreed()
    {
        GameShop.BirdthSpeededUp(fish.data);
    }

    public void SpeedUpInfantButtonInteractable(bool interactable)
    {
        // The sub-menu components are not touched in snooping mode.
        if (!Master.snoopingMode)
        {
            infantMenu.GetComponent<UIInfantMenu>().speedUpButton.interactable = interactable;
        }
    }

    public void SpeedUpBreedButtonInteractable(bool interactable)
    {
        if (!Master.snoopingMode)
        {
            breedingMenu.GetComponent<UIPregnantMenu>().speedUpButton.interactable = interactable;
        }
    }

    public void SpeedUpSale()
    {
    }

    public void TakeOffTheMarket()
    {
    }
}

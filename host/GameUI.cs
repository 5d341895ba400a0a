// The Game scene's UI prefab ("UI/GameUI", which GamePlay loads for the scene): the HUD and the views
// it holds, and the particle prefab its rewards fly with; and the UI of a visit ("UI/SnoopingUI").
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    static void BuildGameUIPrefab()
    {
        UIParticle particle = StandIn.Prefab<UIParticle>("Prefabs/UIParticle");
        particle.transform.Find("elementRect").gameObject.AddComponent<Image>();

        UIMasterGamePlay ui = Unwire(StandIn.Prefab<UIMasterGamePlay>("UI/GameUI"), "uICurrentlyOn");
        ui.particles.heartsParticle = ui.particles.pearlsParticle = ui.particles.pearlsXP = particle.gameObject;
        Transform canvas = ui.transform;

        StandIn.Build<UIGamePlayViewController>("GamePlayViewController", canvas).gameObject.AddComponent<CanvasGroup>();
        UIGamePlayOther other = StandIn.Build<UIGamePlayOther>("UIGamePlayOther", canvas, 2);
        other.gameObject.AddComponent<CanvasGroup>();
        other.cameraControll.cameraModePictures.AddRange(new Sprite[3]);
        new GameObject("content").transform.SetParent(other.cameraControll.cameraChoiceObj.transform);
        UIChellangesPopUp goals = StandIn.Build<UIChellangesPopUp>("UIChellangesPopUp", other.goalsPopUpContainerRect);
        foreach (Button b in new[] { goals.prevButton, goals.nextButton, goals.collectButton }) b.gameObject.AddComponent<Image>();

        UIFishesInSelectionViewController list = StandIn.Build<UIFishesInSelectionViewController>("UIFishesInSelectionViewController", canvas, 2);
        list.cellPrefab.gameObject.SetActive(false);

        FishDetails(canvas);
        UIEMarketController market = StandIn.Build<UIEMarketController>("UIEMarketController", ui.menusLoadedParentTransform, 2);
        market.gameObject.AddComponent<CanvasGroup>();
        market.cellPrefab.gameObject.SetActive(false);
        foreach (UIViewController view in ui.gameObject.GetComponentsInChildren<UIViewController>(true)) view.master = ui;

        // The UI of a visit to another player's reef: the visited player's view and the fish details.
        SnoopingUIMaster snooping = StandIn.Prefab<SnoopingUIMaster>("UI/SnoopingUI");
        FishDetails(snooping.transform);
        StandIn.Build<UIOtherPlayerVewController>("UIOtherPlayerVewController", snooping.transform).cameraModePictures.AddRange(new Sprite[4]);
        foreach (UIViewController view in snooping.gameObject.GetComponentsInChildren<UIViewController>(true)) view.master = snooping;
    }

    // The fish details view with the menus it switches between, each holding its script.
    static void FishDetails(Transform canvas)
    {
        UIAdultMenu adult = null;
        UIGameFishDetailsViewController details = Unwire(StandIn.Build<UIGameFishDetailsViewController>("UIGameFishDetailsViewController", canvas, 1, d =>
        {
            d.adultMenu = (adult = StandIn.Build<UIAdultMenu>("adultMenu", d.transform)).gameObject;
            d.infantMenu = StandIn.Build<UIInfantMenu>("infantMenu", d.transform).gameObject;
            d.breedingMenu = StandIn.Build<UIPregnantMenu>("breedingMenu", d.transform).gameObject;
            d.onSaleMenu = StandIn.Build<UIFishOnSale>("onSaleMenu", d.transform).gameObject;
        }), "fish");
        details.gameObject.AddComponent<CanvasGroup>();
        adult.breedButton.AddComponent<Button>();
        adult.happinessImages = new[] { new UIAdultMenu.HappinessImage { bottomValue = 0, topValue = 100 } };
    }
}

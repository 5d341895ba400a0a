// The screens of the Game scene's UI that their getters load by name from UIMasterGamePlay.uiPrefabsPath,
// each with the cells, pop-ups and child views that its script reads.
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// The prefab's path is uiPrefabsPath plus the name passed in, so each name below keeps its
    /// spelling letter for letter, odd ones such as "UIMainMenuViewCotroller" included. Every
    /// screen made here also gets a CanvasGroup.
    /// </summary>
    static T Screen<T>(string prefab, int depth = 1) where T : UIViewController
    {
        T screen = StandIn.Prefab<T>(UIMasterGamePlay.uiPrefabsPath + prefab, depth);
        screen.gameObject.AddComponent<CanvasGroup>();
        return screen;
    }

    /// <summary>
    /// BuildGameScene calls this only while Resources has no Prefabs/Step, so the screen prefabs
    /// are made on the first pass and not again when the Game scene is built later.
    /// </summary>
    static void BuildScreenPrefabs()
    {
        UIMessageBox box = Screen<UIMessageBox>("UIMessageBoxViewController", 2);
        // Both level-up windows share one cell prefab, built as a child of the message box.
        box.bigLvlWindow.cellPrefab = box.smallLvlWindow.cellPrefab = StandIn.Build<UILvlUpCell>("UILvlUpCell", box.transform);
        Screen<UIMenuViewController>("UIMainMenuViewCotroller");
        Screen<UIShopController>("UIShopViewController", 3);
        Screen<UIFoodShopViewController>("UIFishFoodShop", 2);
        // Find gives null if the breeding prefab has no child named "cell", and AddComponent then
        // throws, which ends the whole build.
        Screen<UIGameBreedingViewController>("UIGameBreedingVIewController", 2).transform.Find("cell").gameObject.AddComponent<Button>();
        Screen<UISellFishViewController>("UISellFishViewController");
        Screen<UICapityFullPopUpViewController>("UICapityFullPopUpViewController");

        UIChallengesController goals = Screen<UIChallengesController>("UIChallengesViewController", 2);
        goals.challengeButtonPrefab = StandIn.Build<UIChallengeButton>("challengeButtonPrefab", goals.transform).gameObject;
        goals.challengeButtonPrefab.AddComponent<Button>();
        // Left inactive, like the cell prefabs below, so the button does not show as part of the
        // challenges screen itself.
        goals.challengeButtonPrefab.SetActive(false);

        // The daily reward's wheel: a canvas group holding the Spinner with its slice and pointer prefabs.
        UIDailyRewardController wheel = Unwire(Screen<UIDailyRewardController>("UIDailyRewardViewController", 2), "spinner");
        CanvasGroup spinner = StandIn.Prefab<CanvasGroup>("Prefabs/Spinner");
        StandIn.Build<Spinner>("Spinner", spinner.transform, 2);
        // The wheel holds only the Spinner prefab, because its own "spinner" reference was unwired
        // above.
        wheel.spinerPrefab = spinner.gameObject;

        UIFishCollectionsViewController collection = Screen<UIFishCollectionsViewController>("UIFishCollectionsViewController", 3);
        collection.cellPrefab.gameObject.SetActive(false);
        collection.toDiscoverPrefab.SetActive(false);
        Unwire(Screen<UIAppPurchaseStoreController>("UIAppPurhaseController", 2), "waitingBox");
        Screen<UIAppNotificationViewController>("UIAppNotifyViewController").gameObject.SetActive(false);
        Screen<UISettingsViewCotroller>("UISettingsViewCotroller");
        UIUserProfileController profile = Screen<UIUserProfileController>("UIUserProfileViewController", 2);
        profile.qrApi = api + "create-qr-code/";
        StandIn.Build<UIUsernameChangeViewController>("UIUsernameChangeViewController", profile.transform);
        Screen<UILeaderBoardViewController>("UILeaderBoardViewController", 2).cellPrefab.gameObject.SetActive(false);
        Screen<UILeaderboardPopUp>("UILeaderboardPopUp");
        Screen<UIEshopPopUp>("UIEshopPopUp");
        Screen<UIScreenShotViewController>("UIScreenShotViewController");
        Screen<UITipsViewController>("UITipsViewController", 2);
        // One frame, left null.
        Screen<UIWaitingBox>("UIWaitingBox").animationFrame = new Sprite[1];
        Screen<UIWikiDotViewController>("UIWikiDotViewController");
    }
}

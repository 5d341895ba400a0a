using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Account and server jobs (7-16): the Master object of a booted game (Master, its Server, the
// Debugger) against the server stand-in; accounts are made with the game's own Server.CreateUser
// (loaduser.php) and uploaded with Server.StreamUserData (user.php).
public class AccountTest : GameTest
{
    protected readonly Master master;
    readonly Debugger debugger;
    protected int logins, failedLogins;
    readonly Server.LogedIn onLogin;
    readonly Server.LogedInFail onFail;

    public AccountTest()
    {
        LoadGameData(StartServer().BaseAddress);
        Master.data.GetFilePath();
        Master.player = new Player();
        master = StandIn.Build<Master>("Master");
        master.enabled = false; // Master.Start is the boot (jobs 1-6): here the game has booted
        master.initalizer.enabled = false;
        master.loadingScreen.enabled = false;
        master.leaderboardUsersID = new List<int>();
        Master.instance = master;
        master.gameObject.AddComponent<Server>().avatarApi = server.BaseAddress + "avatars/";
        debugger = master.gameObject.AddComponent<Debugger>();
        StandIn.Step(0.1f);
        Server.OnLogedIn += onLogin = () => logins++;
        Server.OnFailedLogedIn += onFail = () => failedLogins++;
    }

    public override void Dispose()
    {
        Server.OnLogedIn -= onLogin;
        Server.OnFailedLogedIn -= onFail;
        // The boot scene's Debugger lives as long as the game: this one leaves Dev's events.
        Dev.LogCallbackReceived -= (Dev.LogCallback)Delegate.CreateDelegate(typeof(Dev.LogCallback), debugger, "Dev_LogCallbackReceived");
        Dev.ErrorCallbackReceived -= (Dev.ErrorCallback)Delegate.CreateDelegate(typeof(Dev.ErrorCallback), debugger, "Dev_ErrorCallbackReceived");
        GameMaster.loaded = false;
        base.Dispose();
    }

    // A new account as the first start makes it (a new user's starter reef, GameInitalizer's part),
    // uploaded; returns its password. The player stays logged in on this device.
    protected string NewAccount(float experience = 0)
    {
        string password = null;
        Server.NewUser made = stream =>
        {
            Master.data.CreateNewUserWithDataValues();
            Player.Data.user_id = stream.id;
            Player.Data.user_name = stream.username;
            password = stream.password;
        };
        Server.OnNewUserCreation += made;
        try { Run(Master.server.CreateUser(true)); }
        finally { Server.OnNewUserCreation -= made; }
        Player.Data.experience = experience;
        Run(Master.server.StreamUserData());
        return password;
    }

    protected string ServerUser(int id)
    {
        return Path.Combine(server.DataFolder, "users", id + ".json");
    }

    // The Game scene's UI: UIMasterGamePlay and the gameplay screen under it.
    protected UIMasterGamePlay GameUI()
    {
        UIMasterGamePlay ui = StandIn.Build<UIMasterGamePlay>("GameUI");
        StandIn.Build<UIGamePlayViewController>(parent: ui.transform);
        UIWaitingBox box = StandIn.Prefab<UIWaitingBox>(UIMasterGamePlay.uiPrefabsPath + "UIWaitingBox");
        box.animationFrame = new Sprite[1];
        StandIn.Step(0.1f);
        return ui;
    }

    // Another device: no saved session, no player.
    protected void NewDevice()
    {
        PlayerPrefs.DeleteAll();
        Master.player = new Player();
        Master.server.ssid = "";
        logins = failedLogins = 0;
    }
}

public class AccountTests : AccountTest
{
    // Job 7: the login screen's username and password load the account's saved reef; a wrong
    // password leaves the device logged out.
    [Fact]
    public void LoginByUsernameAndPassword()
    {
        string password = NewAccount();
        UserData saved = Player.Data;
        NewDevice();
        UILogin screen = StandIn.Build<UILogin>(depth: 2);
        screen.login.text = saved.user_name;
        screen.password.text = "wrong";
        screen.TryToLogin();
        RunUntil(() => failedLogins == 1);
        Assert.Null(Player.Data);

        screen.password.text = password;
        screen.TryToLogin();
        RunUntil(() => logins == 1);
        Assert.Equal(saved.user_id, Player.Data.user_id);
        Assert.Equal(2, Player.Data.fishes.Count);
        Assert.Equal(Master.server.ssid, ZPlayerPrefs.GetString("ssid"));
    }

    // Job 8: a passcode made on the old device logs the new one in (UILogin.LoginViaPasscode, also
    // what UIRemindPassword's page hands on).
    [Fact]
    public void LoginByPasscode()
    {
        NewAccount();
        int id = Player.Data.user_id;
        string passcode = null;
        Run(Master.server.GetPasscode(p => passcode = p));
        NewDevice();

        StandIn.Build<UILogin>(depth: 2).LoginViaPasscode(passcode);

        RunUntil(() => logins == 1);
        Assert.Equal(id, Player.Data.user_id);
        Assert.NotEqual("", Master.server.ssid);
    }

    // Job 9: the profile screen asks the server for a passcode and shows it.
    [Fact]
    public void ProfileShowsTheTransferPasscode()
    {
        NewAccount();
        UIUserProfileController profile = StandIn.Build<UIUserProfileController>(depth: 2);
        UIUserProfileController.instance = profile;
        profile.qrApi = server.BaseAddress + "create-qr-code/";
        Text shown = profile.gameObject.GetComponentInChildren<UIUserProfileView>().passcodeText;

        profile.ShowMyPasscode();

        RunUntil(() => shown.text.Length == 8);
        Assert.Contains("\"passcode\": \"" + shown.text + "\"", File.ReadAllText(ServerUser(Player.Data.user_id)));
    }

    // Job 10: the confirmed new name is stored on the server and shown; a name another player has
    // is refused.
    [Fact]
    public void UsernameChange()
    {
        NewAccount();
        string taken = Player.Data.user_name;
        NewAccount();
        UIMasterGamePlay ui = GameUI();
        UIUsernameChangeViewController screen = StandIn.Build<UIUsernameChangeViewController>(parent: ui.transform);
        StandIn.Step(0.1f);

        screen.username.text = taken;
        screen.SetUsername();
        RunUntil(() => screen.usernameWrongText.activeSelf);
        Assert.NotEqual(taken, Player.Data.user_name);

        screen.username.text = "Nemo";
        screen.SetUsername();
        RunUntil(() => UIGamePlayViewController.instance.usernameText.text == "Nemo");
        Assert.Equal("Nemo", Player.Data.user_name);
        Assert.Contains("\"username\": \"Nemo\"", File.ReadAllText(ServerUser(Player.Data.user_id)));
    }

    // Job 11: the settings screen's bug report sends the log (debug.php) and opens a mail naming it.
    [Fact]
    public void BugReport()
    {
        NewAccount();
        UIMasterGamePlay ui = GameUI();
        UISettingsViewCotroller settings = StandIn.Build<UISettingsViewCotroller>(parent: ui.transform);
        UISettingsViewCotroller.instance = settings;
        Debug.Log("the reef looks odd");
        Application.lastOpenedURL = null;

        settings.ReportBug();

        RunUntil(() => Application.lastOpenedURL != null);
        string log = System.Text.RegularExpressions.Regex.Match(Application.lastOpenedURL, "log:(\\d+)").Groups[1].Value;
        Assert.Contains("the reef looks odd", File.ReadAllText(Path.Combine(server.DataFolder, "logs", log + ".txt")));
    }

    // Job 12: a photo sent to the server comes back as the profile picture.
    [Fact]
    public void ProfilePicture()
    {
        NewAccount();
        Run(Master.server.SendingPhoto(new Texture2D(3, 5).EncodeToPNG()));
        GameMaster.loaded = true;

        Run(Master.server.DownloadProfilePicture(true));

        Assert.Equal(5, Player.Data.profilePicture.height);
    }

    // Job 13: the leaderboard opens on the first page of the global ranking by experience, with the
    // player's own rank and row.
    [Fact]
    public void Leaderboard()
    {
        NewAccount(300);
        NewAccount(100);
        NewAccount(200);
        UILeaderBoardViewController board = OpenLeaderboard();

        RunUntil(() => myRank.text == "#2");
        UILeaderBoardCell[] cells = board.gameObject.GetComponentsInChildren<UILeaderBoardCell>();
        Assert.Equal(new[] { "Diver1", "Diver3", "Diver2" }, Array.ConvertAll(cells, c => c.userName.text));
        Assert.True(cells[1].isThisMe);
    }

    // The leaderboard's pages (Next, Preverious), the jump to the player's own rank and the filters.
    [Fact]
    public void LeaderboardPagesOwnRankAndFilters()
    {
        for (int i = 0; i < 11; i++) NewAccount(1100 - 100 * i);
        UILeaderBoardViewController board = OpenLeaderboard();
        RunUntil(() => myRank.text == "#11" && Names(board).Length == 10);
        Assert.True(board.rightArrow.activeSelf);

        board.Next();
        RunUntil(() => Names(board).Length == 1);
        Assert.Equal(new[] { "Diver11" }, Names(board));
        Assert.False(board.rightArrow.activeSelf);

        board.Preverious();
        RunUntil(() => Names(board).Length == 10);
        Assert.Equal("Diver1", Names(board)[0]);

        board.ToggleRank();
        RunUntil(() => Names(board).Length == 3);
        Assert.Equal(new[] { "Diver9", "Diver10", "Diver11" }, Names(board));

        UILeaderBoardView view = board.gameObject.GetComponentInChildren<UILeaderBoardView>();
        view.clicked = Color.white;
        board.SetFilter("Country");
        RunUntil(() => Names(board).Length == 10);
        Assert.Equal(Color.white, view.countryImage.color);
    }

    Text myRank;

    UILeaderBoardViewController OpenLeaderboard()
    {
        UIMasterGamePlay ui = GameUI();
        UILeaderBoardViewController board = StandIn.Build<UILeaderBoardViewController>(parent: ui.transform, depth: 2);
        board.cellPrefab.gameObject.SetActive(false);
        UILeaderBoardViewController.instance = board;
        myRank = board.gameObject.GetComponentInChildren<UILeaderBoardView>().myRankText;
        board.Show();
        return board;
    }

    static string[] Names(UILeaderBoardViewController board)
    {
        return Array.ConvertAll(board.gameObject.GetComponentsInChildren<UILeaderBoardCell>(), c => c.userName.text);
    }
}

// The jobs that run in the Game scene (14-16): issue 6's reef scene, with this player's account and
// other players' reefs on the server stand-in.
public class ReefAccountTests : ReefTest
{
    public ReefAccountTests()
    {
        LoadGameData(StartServer().BaseAddress);
        Master.server.avatarApi = server.BaseAddress + "avatars/";
        Master.data.GetFilePath();
        Master.instance.leaderboardUsersID = new List<int>();
        Master.assetsUpdater = Master.instance.gameObject.AddComponent<AssetsUpdater>();
        Server.NewUser mine = s => { data.user_id = s.id; data.user_name = s.username; };
        Server.OnNewUserCreation += mine;
        try { Run(Master.server.CreateUser(true)); }
        finally { Server.OnNewUserCreation -= mine; }
        Run(Master.server.StreamUserData());
    }

    public override void Dispose()
    {
        Master.snoopingMode = false;
        Master.snoopedPlayer = null;
        if (Master.player.data == null) Master.player.data = new UserData(); // reset: the reef's Dispose unhooks from a player
        base.Dispose();
    }

    // Another player's account with a starter reef of the given species, made and uploaded by the
    // game's own calls while this player stays logged in.
    JSONCreateUserStream Other(params int[] species)
    {
        Player me = Master.player;
        string ssid = Master.server.ssid;
        JSONCreateUserStream made = null;
        Server.NewUser other = s => made = s;
        Server.OnNewUserCreation += other;
        try { Run(Master.server.CreateUser(true)); }
        finally { Server.OnNewUserCreation -= other; }
        Master.player = new Player();
        Master.data.CreateNewUserWithDataValues();
        UserData them = Master.player.data;
        them.user_id = made.id;
        them.user_name = made.username;
        foreach (int s in species) Master.player.AddFishNEWUSER("Nemo", s);
        Master.server.ssid = made.ssid;
        bool sent = false;
        Master.instance.StartCoroutine(Then(Master.server.StreamUserData(), () => sent = true));
        Master.player = me;
        Master.server.ssid = ssid;
        RunUntil(() => sent);
        return made;
    }

    UIOtherPlayerVewController Visiting(JSONCreateUserStream them)
    {
        RunUntil(() => UIOtherPlayerVewController.instance != null && UIOtherPlayerVewController.instance.usernameText.text == them.username && GameMaster.loaded);
        return UIOtherPlayerVewController.instance;
    }

    // Job 14: visiting another player's reef shows their fish and profile; leaving brings the
    // player's own reef back.
    [Fact]
    public void VisitAnotherReef()
    {
        JSONCreateUserStream them = Other(2);
        StandIn.Build<UIOtherPlayerVewController>(parent: StandIn.Prefab<SnoopingUIMaster>("UI/SnoopingUI").transform);
        StandIn.Prefab<UIMasterGamePlay>("UI/GameUI");

        Master.instance.SnoopUser(them.id);

        UIOtherPlayerVewController view = Visiting(them);
        Assert.True(Master.snoopingMode);
        Assert.Equal(new[] { 0, 1, 2 }, world.fishes.ConvertAll(f => f.data.speciesID));
        Assert.Equal(them.id, Master.PlayerOnView().data.user_id);

        view.ExitView();
        RunUntil(() => GameMaster.loaded);
        Assert.False(Master.snoopingMode);
        Assert.Equal(new[] { 0, 1 }, world.fishes.ConvertAll(f => f.data.speciesID));
    }

    // From a visited reef, Next goes down the leaderboard's list (and stays at its end), Random
    // picks from it.
    [Fact]
    public void VisitNextAndRandomFromTheLeaderboardList()
    {
        JSONCreateUserStream first = Other(0), second = Other(1);
        StandIn.Build<UIOtherPlayerVewController>(parent: StandIn.Prefab<SnoopingUIMaster>("UI/SnoopingUI").transform);
        Master.instance.leaderboardUsersID.AddRange(new[] { first.id, second.id });
        Master.instance.SnoopUser(first.id);

        Visiting(first).NextUser();
        Visiting(second).NextUser();
        Run(0.5f);
        Assert.Equal(second.id, Master.PlayerOnView().data.user_id);
        Visiting(second).RandomUser();
        Visiting(second);
    }

    // Another player's client posting to the market: an encrypted part, as the game sends it.
    string Post(string path, string part, string text)
    {
        WWWForm form = new WWWForm();
        form.AddBinaryData(part, System.Text.Encoding.UTF8.GetBytes(text), part, "text");
        WWW www = new WWW(Master.data.gameData.appConfig.actual_domain_api + path, form);
        RunUntil(() => www.isDone);
        return www.text;
    }

    int SellAs(JSONCreateUserStream seller, int species, int price)
    {
        return int.Parse(Post("shop.php?i=1", "data", Encryption.market_encrypt(JsonUtility.ToJson(new JSONSellFishStream { ssid = seller.ssid, fishID = 2, speciesID = species, price = price }))));
    }

    void BuyAs(JSONCreateUserStream buyer, int product)
    {
        string key = Post("Shop/buyItem.php?ssid=" + buyer.ssid, "array", Encryption.userStream_encrypt(JsonUtility.ToJson(new JSONUserStream { statement = 1000, purchase = product.ToString() })));
        Post("Shop/buyItemKey.php?ssid=" + buyer.ssid, "array", Encryption.userStream_encrypt(JsonUtility.ToJson(new JSONUserStream { purchase = key })));
    }

    // Job 15: a fish put on the market (the sale price slider's Player.AddFishToMarket) gets its
    // product and is followed; the on-sale menu's cancel takes it off the market.
    [Fact]
    public void MarketPutOnSaleAndCancel()
    {
        UserData.FishData fish = data.fishes[0];
        Master.player.AddFishToMarket(fish, 30);
        RunUntil(() => fish.stockedProductID != -1);
        Assert.Same(Fish(fish.id), play.followedFish);

        StandIn.Build<UIFishOnSale>(parent: details.onSaleMenu.transform).CancelSaleOnMarket();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);

        RunUntil(() => fish.stockedProductID == -1);
    }

    // Job 15: a fish on sale that another player bought is found sold, taken from the reef and paid.
    [Fact]
    public void MarketSaleDetectedAndPaid()
    {
        JSONCreateUserStream buyer = Other();
        UserData.FishData fish = data.fishes[0];
        Master.player.AddFishToMarket(fish, 30);
        RunUntil(() => fish.stockedProductID != -1);
        BuyAs(buyer, fish.stockedProductID);
        int hearts = data.heartsCount;
        UIAppNotificationViewController.instance = View(StandIn.Build<UIAppNotificationViewController>(parent: ui.popupsLoadedParentTransform));

        bool seen = false;
        Master.server.Market_GetUserStockedFishDetails(fish, product => seen = product.bought);

        RunUntil(() => seen);
        Run(1.5f);
        Assert.Null(UserData.FishByID(fish.id));
        Assert.Null(Fish(fish.id));
        Assert.Equal(hearts + 30, data.heartsCount);
    }

    // Job 15: the e-shop badge counts other players' fish on sale; the market lists them and buys
    // one through its pop-up.
    [Fact]
    public void MarketListAndBuy()
    {
        JSONCreateUserStream seller = Other(2);
        SellAs(seller, 2, 40);
        UIGamePlayShortcuts shortcuts = StandIn.Build<UIGamePlayShortcuts>(parent: ui.transform);
        shortcuts.SetUp();
        Master.server.GetEShopCount();
        RunUntil(() => shortcuts.eMarketBadgeText.text != "");
        Assert.Equal("1", shortcuts.eMarketBadgeText.text);
        shortcuts.Dealloc();

        data.level = 2;
        StandIn.Prefab<UIEshopPopUp>(UIMasterGamePlay.uiPrefabsPath + "UIEshopPopUp");
        UIMenuViewController.instance = View(StandIn.Build<UIMenuViewController>(parent: ui.menusLoadedParentTransform));
        UIEMarketController market = View(StandIn.Build<UIEMarketController>(parent: ui.menusLoadedParentTransform, depth: 2));
        market.cellPrefab.gameObject.SetActive(false);
        market.AlphaAnimationShow();
        RunUntil(() => market.gameObject.GetComponentsInChildren<UIEShopCell>().Length == 1);
        int hearts = data.heartsCount;

        market.gameObject.GetComponentInChildren<UIEShopCell>().ShowBuyMenu();
        UIEshopPopUp.instance.OnYesClick();

        RunUntil(() => !ui.viewControllersCurrentlyOn.Contains(market.name));
        Assert.Equal(2, data.fishes[2].speciesID);
        Assert.Equal(hearts - 40, data.heartsCount);
        Assert.Same(Fish(data.fishes[2].id), play.followedFish);
    }

    // Job 16: the profile's reset, confirmed, goes to the reset scene, whose Deleter wipes the
    // saved session and the game's state and starts again from scene 0.
    [Fact]
    public void ResetGame()
    {
        UnityEngine.Object.DontDestroyOnLoad(Master.instance.gameObject);
        StandIn.Prefab<UIUserProfileController>(UIMasterGamePlay.uiPrefabsPath + "UIUserProfileViewController");
        UIUserProfileController profile = UIUserProfileController.instance = View(StandIn.Build<UIUserProfileController>(parent: ui.menusLoadedParentTransform, depth: 2));
        profile.ResetGameClick();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        RunUntil(() => Application.loadedLevelName == "2");

        new GameObject("Deleter").AddComponent<Deleter>();
        RunUntil(() => Application.loadedLevelName == "0");

        Assert.False(ZPlayerPrefs.HasKey("ssid"));
        Assert.Equal(1, PlayerPrefs.GetInt("logedOUT"));
        Assert.Null(Master.instance);
        Assert.Null(Master.player.data);
    }

    // The server's refusals: an unknown player's reef is not loaded (getuser.php "ERROR: Wrong
    // ID"); a product no longer on the market is not bought (buyItem.php "Error"): nothing charged.
    [Fact]
    public void UnknownUserAndProduct()
    {
        Run(Master.server.GetSnoopedUserDetails(999));
        Assert.Null(Master.snoopedPlayer);

        int hearts = data.heartsCount;
        Master.server.Market_BuyItem(new ProductsStream.Product(999, 2, 1, 40));
        RunUntil(() => box.boxWithoutImage.header.text != "");
        Assert.Equal(GameDictionary.GetText("message_box_went_wrong").ToUpper(), box.boxWithoutImage.header.text);
        Assert.Equal(hearts, data.heartsCount);
        Assert.Equal(2, data.fishes.Count);
    }
}

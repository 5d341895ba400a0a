using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Account and server jobs (7-16) on the reef a new player finds (GameSceneTest), against the server
// stand-in; other players' accounts and reefs are made there as their devices would.
public class AccountTests : GameSceneTest
{
    int devices;

    // Another player's account with a starter reef and the given experience and extra species: a
    // new device's loaduser.php, then its reef made by the game's own calls and uploaded, while this
    // player stays logged in.
    JSONCreateUserStream Other(float experience = 0, params int[] species)
    {
        string device = "other" + ++devices;
        WWWForm form = new WWWForm();
        form.AddField("key", Encryption.userStream_encrypt("oceantest" + device));
        JSONCreateUserStream made = JsonUtility.FromJson<JSONCreateUserStream>(Request("loaduser.php?device=" + device + "&p=1", form));
        Player me = Master.player;
        string ssid = Master.server.ssid;
        Master.player = new Player();
        Master.data.CreateNewUserWithDataValues();
        Master.player.data.user_id = made.id;
        Master.player.data.user_name = made.username;
        Master.player.data.experience = experience;
        foreach (int s in species) Master.player.AddFishNEWUSER("Nemo", s);
        Master.server.ssid = made.ssid;
        bool sent = false;
        Master.instance.StartCoroutine(Then(Master.server.StreamUserData(), () => sent = true)); // the upload is made at once
        Master.player = me;
        Master.server.ssid = ssid;
        RunUntil(() => sent);
        return made;
    }

    // A request of another player's client, as the game sends it.
    string Request(string path, WWWForm form)
    {
        WWW www = new WWW(Master.data.gameData.appConfig.actual_domain_api + path, form);
        RunUntil(() => www.isDone);
        return www.text;
    }

    // The part an encrypted request carries.
    static WWWForm Part(string part, string text)
    {
        WWWForm form = new WWWForm();
        form.AddBinaryData(part, System.Text.Encoding.UTF8.GetBytes(text), part, "text");
        return form;
    }

    string ServerUser(int id)
    {
        return Path.Combine(server.DataFolder, "users", id + ".json");
    }

    // The next start of this device after a reset wiped it (Deleter's wipe): the login screen.
    void LoggedOutStart()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("logedOUT", 1);
        GameInitalizer initalizer = Boot();
        RunUntil(() => initalizer.loginUI.activeSelf);
    }

    // Waits for the login screen's answer: the loading screen it raised goes.
    void Answered()
    {
        RunUntil(() => !Master.instance.loadingScreen.enabled);
    }

    // Job 7: the login screen's username and password load the account's saved reef and the game
    // starts; a wrong password is refused there.
    [Fact]
    public void LoginByUsernameAndPassword()
    {
        UserData saved = data;
        string password = ZPlayerPrefs.GetString("passwordHash");
        LoggedOutStart();

        UILogin.instance.login.text = saved.user_name;
        UILogin.instance.password.text = "wrong";
        UILogin.instance.TryToLogin();
        Answered();
        Assert.Null(data);

        UILogin.instance.password.text = password;
        UILogin.instance.TryToLogin();
        RunUntil(() => GameMaster.gameStarted && world.fishes.Count == 2);
        Assert.Equal(saved.user_id, data.user_id);
        Assert.Equal(saved.fishes.Select(f => f.name), world.fishes.Select(f => f.data.name));
        Assert.Equal(Master.server.ssid, ZPlayerPrefs.GetString("ssid"));
    }

    // Job 8 (and 9, the passcode the profile shows): a passcode made on the old device logs the new
    // one in from the login screen; an unknown passcode is refused there.
    [Fact]
    public void LoginByPasscodeFromTheProfile()
    {
        int id = data.user_id;
        ui.LaunchProfileViewController();
        UIUserProfileController.instance.ShowMyPasscode();
        UnityEngine.UI.Text shown = UIUserProfileController.instance.gameObject.GetComponentInChildren<UIUserProfileView>().passcodeText;
        RunUntil(() => shown.text.Length == 8);
        string passcode = shown.text;
        Assert.Contains("\"passcode\": \"" + passcode + "\"", File.ReadAllText(ServerUser(id)));
        LoggedOutStart();

        UILogin.instance.LoginViaPasscode("unknown");
        Answered();
        Assert.Null(data);

        UILogin.instance.LoginViaPasscode(passcode);
        RunUntil(() => GameMaster.gameStarted);
        Assert.Equal(id, data.user_id);
    }

    // Job 10: the profile's name change stores the new name on the server and shows it; a name
    // another player has is refused.
    [Fact]
    public void UsernameChange()
    {
        string taken = Other().username;
        ui.LaunchProfileViewController();
        StandIn.Step(0.1f);
        UIUsernameChangeViewController screen = UIUsernameChangeViewController.instance;

        screen.username.text = taken;
        screen.SetUsername();
        RunUntil(() => screen.usernameWrongText.activeSelf);
        Assert.NotEqual(taken, data.user_name);

        screen.username.text = "Nemo";
        screen.SetUsername();
        RunUntil(() => UIGamePlayViewController.instance.usernameText.text == "Nemo");
        Assert.Equal("Nemo", data.user_name);
        Assert.Contains("\"username\": \"Nemo\"", File.ReadAllText(ServerUser(data.user_id)));
    }

    // Job 11: the settings screen's bug report sends the log (debug.php) and opens a mail naming it.
    [Fact]
    public void BugReport()
    {
        Menu().ShowSettings();
        Debug.Log("the reef looks odd");
        Application.lastOpenedURL = null;

        UISettingsViewCotroller.instance.ReportBug();

        RunUntil(() => Application.lastOpenedURL != null);
        string log = System.Text.RegularExpressions.Regex.Match(Application.lastOpenedURL, "log:(\\d+)").Groups[1].Value;
        Assert.Contains("the reef looks odd", File.ReadAllText(Path.Combine(server.DataFolder, "logs", log + ".txt")));
    }

    // Job 12: a photo sent to the server comes back as the profile picture.
    [Fact]
    public void ProfilePicture()
    {
        Run(Master.server.SendingPhoto(new Texture2D(3, 5).EncodeToPNG()));

        Run(Master.server.DownloadProfilePicture(true));

        Assert.Equal(5, data.profilePicture.height);
        object picture = null; // the player's details (getuserdetails.php) come with the photo
        Run(Master.server.GetUserDetails(data.user_id, user => user.TryGetValue("picture", out picture)));
        Assert.Equal(5, ((Texture2D)picture).height);
    }

    // Job 13: the leaderboard opens on the first page of the global ranking by experience, with the
    // player's own rank and row.
    [Fact]
    public void Leaderboard()
    {
        Other(300);
        Other(100);
        data.experience = 200;
        Run(Master.server.StreamUserData());
        UILeaderBoardViewController board = OpenLeaderboard();

        RunUntil(() => myRank.text == "#2");
        UILeaderBoardCell[] cells = board.gameObject.GetComponentsInChildren<UILeaderBoardCell>();
        Assert.Equal(new[] { "Diver2", "Diver1", "Diver3" }, cells.Select(c => c.userName.text));
        Assert.True(cells[1].isThisMe);
        Assert.DoesNotContain(ui.viewControllersCurrentlyOn, name => name.StartsWith("UIWaitingBox"));

        board.MenuButton(); // shown again from the menu: the same rows
        UIMenuViewController.instance.ShowLeaderBoard();
        RunUntil(() => !UIWaitingBox.instance.gameObject.activeSelf);
        Assert.Equal(new[] { "Diver2", "Diver1", "Diver3" }, Names(board));
    }

    // Job 13 offline: a leaderboard that could not load shows no rows.
    [Fact]
    public void LeaderboardOffline()
    {
        server.Stop();
        UILeaderBoardViewController board = OpenLeaderboard();
        int errors = 0;
        Application.LogCallback handler = (condition, trace, type) => { if (type == LogType.Exception) errors++; };
        Application.logMessageReceived += handler;
        RunUntil(() => !UIWaitingBox.instance.gameObject.activeSelf);
        Application.logMessageReceived -= handler;
        Assert.Empty(Names(board));
        Assert.Equal(0, errors);
    }

    // The leaderboard's pages (Next, Preverious), the jump to the player's own rank and the filters.
    [Fact]
    public void LeaderboardPagesOwnRankAndFilters()
    {
        for (int i = 0; i < 10; i++) Other(1100 - 100 * i);
        UILeaderBoardViewController board = OpenLeaderboard();
        RunUntil(() => myRank.text == "#11" && Names(board).Length == 10);
        Assert.True(board.rightArrow.activeSelf);

        board.Next();
        RunUntil(() => Names(board).Length == 1);
        Assert.Equal(new[] { "Diver1" }, Names(board));
        Assert.False(board.rightArrow.activeSelf);

        board.Preverious();
        RunUntil(() => Names(board).Length == 10);
        Assert.Equal("Diver2", Names(board)[0]);

        board.ToggleRank();
        RunUntil(() => Names(board).Length == 3);
        Assert.Equal(new[] { "Diver10", "Diver11", "Diver1" }, Names(board));

        UILeaderBoardView view = board.gameObject.GetComponentInChildren<UILeaderBoardView>();
        view.clicked = Color.white;
        board.SetFilter("Country");
        RunUntil(() => Names(board).Length == 10);
        Assert.Equal(Color.white, view.countryImage.color);
    }

    UnityEngine.UI.Text myRank;

    UILeaderBoardViewController OpenLeaderboard()
    {
        Menu().ShowLeaderBoard();
        UILeaderBoardViewController board = UILeaderBoardViewController.instance;
        myRank = board.gameObject.GetComponentInChildren<UILeaderBoardView>().myRankText;
        return board;
    }

    static string[] Names(UILeaderBoardViewController board)
    {
        return board.gameObject.GetComponentsInChildren<UILeaderBoardCell>().Select(c => c.userName.text).ToArray();
    }

    UIOtherPlayerVewController Visiting(JSONCreateUserStream them)
    {
        RunUntil(() => UIOtherPlayerVewController.instance != null && UIOtherPlayerVewController.instance.usernameText.text == them.username && GameMaster.loaded);
        return UIOtherPlayerVewController.instance;
    }

    // Job 14: a leaderboard row's visit shows that player's reef and profile; Next goes down the
    // rows below it (and stays at the list's end), Random picks among them; leaving brings the
    // player's own reef back.
    [Fact]
    public void VisitAnotherReef()
    {
        JSONCreateUserStream first = Other(300, 2), second = Other(200);
        data.experience = 1000; // the first row
        Run(Master.server.StreamUserData());
        UILeaderBoardViewController board = OpenLeaderboard();
        RunUntil(() => Names(board).Length == 3);

        board.StartSnooping(1);

        Visiting(first);
        Assert.True(Master.snoopingMode);
        Assert.Equal(new[] { 0, 1, 2 }, world.fishes.Select(f => f.data.speciesID));
        Assert.Equal(first.id, Master.PlayerOnView().data.user_id);
        UIOtherPlayerVewController.instance.NextUser();
        Visiting(second).NextUser();
        Run(0.5f);
        Visiting(second).RandomUser();
        Visiting(second).ExitView();

        RunUntil(() => GameMaster.loaded && !Master.snoopingMode);
        Assert.Equal(data.fishes.Select(f => f.id), world.fishes.Select(f => f.data.id));
    }

    // Job 14: the reef of a player whose first save has not reached the server (an account made by
    // loaduser.php only) is not loaded.
    [Fact]
    public void VisitReefNeverSaved()
    {
        WWWForm form = new WWWForm();
        form.AddField("key", Encryption.userStream_encrypt("oceantestfresh"));
        JSONCreateUserStream fresh = JsonUtility.FromJson<JSONCreateUserStream>(Request("loaduser.php?device=fresh&p=1", form));

        Run(Master.server.GetSnoopedUserDetails(fresh.id));

        Assert.Null(Master.snoopedPlayer.data);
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

        details.onSaleMenu.GetComponent<UIFishOnSale>().CancelSaleOnMarket();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);

        RunUntil(() => fish.stockedProductID == -1);
    }

    // Job 15 offline: a cancel or a purchase whose request never reached the server changes nothing.
    [Fact]
    public void MarketOffline()
    {
        UserData.FishData fish = data.fishes[0];
        Master.player.AddFishToMarket(fish, 30);
        RunUntil(() => fish.stockedProductID != -1);
        int hearts = data.heartsCount;
        server.Stop();

        Run(Master.server.FishRemoveFromStockCorutine(Fish(fish.id), false));
        Master.server.Market_BuyItem(new ProductsStream.Product(999, 2, 1, 40));
        RunUntil(() => box.boxWithoutImage.header.text != "");

        Assert.NotEqual(-1, fish.stockedProductID);
        Assert.Equal(hearts, data.heartsCount);
        Assert.Equal(2, data.fishes.Count);
    }

    // Job 15: a fish on sale that another player bought is found sold, taken from the reef and paid.
    [Fact]
    public void MarketSaleDetectedAndPaid()
    {
        JSONCreateUserStream buyer = Other();
        UserData.FishData fish = data.fishes[0];
        Master.player.AddFishToMarket(fish, 30);
        RunUntil(() => fish.stockedProductID != -1);
        string key = Request("Shop/buyItem.php?ssid=" + buyer.ssid, Part("array", Encryption.userStream_encrypt(JsonUtility.ToJson(new JSONUserStream { statement = 1000, purchase = fish.stockedProductID.ToString() }))));
        Request("Shop/buyItemKey.php?ssid=" + buyer.ssid, Part("array", Encryption.userStream_encrypt(JsonUtility.ToJson(new JSONUserStream { purchase = key }))));
        int hearts = data.heartsCount;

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
        JSONCreateUserStream seller = Other(0, 2);
        Request("shop.php?i=1", Part("data", Encryption.market_encrypt(JsonUtility.ToJson(new JSONSellFishStream { ssid = seller.ssid, fishID = 2, speciesID = 2, price = 40 }))));
        Master.server.GetEShopCount();
        UIGamePlayShortcuts shortcuts = ui.gameObject.GetComponentInChildren<UIGamePlayShortcuts>();
        RunUntil(() => shortcuts.eMarketBadgeText.text == "1");

        ((UserDataValues)data).level = 2;
        shortcuts.ShowEMarket();
        UIEMarketController market = UIEMarketController.instance;
        RunUntil(() => market.gameObject.GetComponentsInChildren<UIEShopCell>().Length == 1);
        int hearts = data.heartsCount;

        market.gameObject.GetComponentInChildren<UIEShopCell>().ShowBuyMenu();
        UIEshopPopUp.instance.OnYesClick();

        RunUntil(() => data.fishes.Count == 3 && !market.gameObject.activeSelf);
        Assert.Equal(2, data.fishes[2].speciesID);
        Assert.Equal(hearts - 40, data.heartsCount);
        Assert.Same(Fish(data.fishes[2].id), play.followedFish);
    }

    // Job 16: the profile's reset, confirmed, uploads the save and goes to the reset scene, whose
    // Deleter wipes the saved session and the game's state; scene 0 starts again at the login
    // screen, whose new game makes a new account.
    [Fact]
    public void ResetGame()
    {
        int id = data.user_id;
        ui.LaunchProfileViewController();
        UIUserProfileController.instance.ResetGameClick();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        RunUntil(() => Application.loadedLevelName == "2");
        RunUntil(() => Application.loadedLevelName == "0");
        Assert.False(ZPlayerPrefs.HasKey("ssid"));
        RunUntil(() => UILogin.instance != null);

        UILogin.instance.ShowWelcomeScreen();
        RunUntil(() => GameMaster.gameStarted);
        Assert.NotEqual(id, data.user_id);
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

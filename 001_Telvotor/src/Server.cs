using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.IO;
using UnityEngine.UI;
using System.Text;
using System.IO.Compression;
using GameAnalyticsSDK;

#if UNITY_IOS
using UnityEngine.iOS;
#endif
#if UNITY_ANALYTICS_ON
using UnityEngine.Analytics;
#endif
#if UNITY_PURCHASING_ON
using UnityEngine.Purchasing;
#endif
#if UNITY_ADS_ON
using UnityEngine.Advertisements;
#endif
#if UNITY_CLOUDoBUILD_ON
using UnityEngine.CloudBuild;
#endif

public class Server : MonoBehaviour {
    // The avatar service for players without their own picture (an inspector setting).
    public string avatarApi = "https://api.adorable.io/avatars/";

    public delegate void LogedIn();
    public static event LogedIn OnLogedIn;

    public delegate void LogedInFail();
    public static event LogedInFail OnFailedLogedIn;

    public delegate void NewUser(JSONCreateUserStream stream);
    public static event NewUser OnNewUserCreation;

    public delegate void NewUserFail(string error);
    public static event NewUserFail OnFailedNewUserCreation;

    public delegate void FishAddedToStock();
    public static event FishAddedToStock OnFishAddedToStock;

    public delegate void Hackme(string passcode);
    public static event Hackme OnHackMe;

    public delegate void EShopUpdated(int count);
    public static event EShopUpdated OnEShopUpdated;

    public delegate void LeaderBoardDownloaded(string text);
    public static event LeaderBoardDownloaded OnLeaderBoardDownloaded;

    public delegate void RequestTimeOut(string text);
    public static event RequestTimeOut OnRequestTimeOut;

    private string sessionid = string.Empty;
    private byte[] bits;
    public Texture2D photo;
    public Dictionary<string, string> data = new Dictionary<string, string>();
    public string ssid { 
        get {
            return sessionid;
        } set { 
            sessionid = value;
            Dev.Log("SSID IS CHANGED!!");
            if (value == string.Empty) {
                Dev.Log("Someone Has tried to give us empty SSID!!!!");
            }
        }
    }

    public bool isConnected() {
        bool isConnected = Application.internetReachability != NetworkReachability.NotReachable;

        if (!isConnected) {
            Master.LogError("It seems that your device is offline, please check connection.", true, new[] { "HELP", "Try Again" }, "Error");
            return false;
        }

        return true;
    }

    private byte[] downloadedBytes;
    private void Server_OnRequestTimeOut(string text) {
        Dev.LogError("Timed out" + text);
    }

    WWWForm communicationForm {
        get { 
            WWWForm form = new WWWForm();
            form.AddField("build", Application.version);
            form.AddField("platform", "Android");
            return form;
        }
    }

    public IEnumerator UpdateFacebookID(string newID) {
        WWWForm form = this.communicationForm;
        Dev.Log("a");
        form.AddField("facebookID", newID);
        Dev.Log("a1");
        form.AddField("ssid", ssid);
        Dev.Log("a2");
        WWW www = new WWW(MasterData.game.appConfig.domain_api + "facebokConnect.php", form);
        yield return www;

        Dev.Log(www.url);
        Dev.Log(www.text);

        Master.device.ShowAlertWithTitleMessageAndButtons("Facebook", "Connected.", new[] { "done" });
    }
    public IEnumerator Purchased(string id, string transacion, string reciept) {
        WWWForm form = this.communicationForm;
        form.AddField("ssid", ssid);
        form.AddField("id", id);
        form.AddField("transaction", transacion);
        form.AddField("reciept", reciept);

        Dictionary<string, string> purchaseEvent = new Dictionary<string, string>();
        purchaseEvent.Add("id", id);
        purchaseEvent.Add("transaction", transacion);
        purchaseEvent.Add("reciept", reciept);
        AppsFlyer.trackRichEvent("iap_purchase", purchaseEvent);
        WWW www = new WWW(MasterData.game.appConfig.domain_api + "purchase.php", form);
        yield return www;

        Dev.Log(www.url);
        Dev.Log(www.text);
    }

    public IEnumerator GetPasscode(Action<string> passcode) {
        WWW www = new WWW(MasterData.game.appConfig.domain_api + "generatePasscode.php?ssid=" + this.ssid);
        yield return www;
        var response = SerializationUtil.Deserialize(typeof(Dictionary<string, object>), www.text) as Dictionary<string, object>;
        if (response["callback"].ToString() == "Success") {
            passcode(response["passcode"].ToString());
        }
    }

    public void TutorialWatched() {
        this.StartCoroutine(TutorialWatchedCor());
    }

    public IEnumerator TutorialWatchedCor( ) {
        WWW www = new WWW(MasterData.game.appConfig.domain_api + "tutorial.php?ssid=" + this.ssid);
        yield return www;
    }

    public IEnumerator GetUserDetails(object id, Action<Dictionary<string, object>> user) {
        WWW www = new WWW(MasterData.game.appConfig.domain_api + "getuserdetails.php?id=" + id.ToString());
        yield return www;

        Dictionary<string, object> data = SerializationUtil.Deserialize(typeof(Dictionary<string, object>), www.text) as Dictionary<string, object>;
        Dev.Log(data["callback"]);

        if (data["callback"].ToString() == "Success") {
            yield return StartCoroutine(GetUserPicture(data["costum_picture"].ToString() == "1", id.ToString(), (Texture2D callback) => {
                data["picture"] = callback;
            }));
            user(data);
        }
        else {
            OnRequestTimeOut("User Details");
        }
        Dev.Log("albo");
    }

    public IEnumerator LoadLeaderboard() {
        WWW www = new WWW(MasterData.game.appConfig.domain_api + "XML/leaderboard.xml");
        yield return www;

        Dev.Log(www.url);
        OnLeaderBoardDownloaded(www.text);
    }

    void Start() {
        Master.server = this;
        OnFishAddedToStock += Server_OnFishAddedToStock;
        OnLogedIn += Server_OnLogedIn;
        OnFailedLogedIn += Server_OnFailedLogedIn;
        OnNewUserCreation += Server_OnNewUserCreation;
        OnFailedNewUserCreation += Server_OnFailedNewUserCreation;
        OnRequestTimeOut += Server_OnRequestTimeOut;
    }
    void OnDestroy() {
        OnFishAddedToStock -= Server_OnFishAddedToStock;
        OnLogedIn -= Server_OnLogedIn;
        OnFailedLogedIn -= Server_OnFailedLogedIn;
        OnNewUserCreation -= Server_OnNewUserCreation;
        OnFailedNewUserCreation -= Server_OnFailedNewUserCreation;
    }

    void Update() {
    }

    void Server_OnNewUserCreation(JSONCreateUserStream stream) {
    }

    void Server_OnFailedNewUserCreation(string error) {
    }

    public void UserLogedOut() {
        OnFailedNewUserCreation("DeviceAlreadyUsed");
    }

    void Server_OnFailedLogedIn() {
        Master.LogError("Failed, please try again", true, null, "Error");
    }

    void Server_OnLogedIn() {
        GameAnalytics.SetCustomId("" + Master.player.data.user_id);
        GameAnalytics.StartSession();
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, Master.player.data.fishes.Count.ToString(), Master.player.data.heartsCount + "", Master.player.data.pearlsCount + "", 0);
    }

    void Server_OnFishAddedToStock() {

    }

    public void Server_FishRemoveFromStock(GameFish fish, bool followAfter = true) {
        Dev.Log("Removing");
        StartCoroutine(FishRemoveFromStockCorutine(fish, followAfter));
    }

    public IEnumerator FishRemoveFromStockCorutine(GameFish fish, bool followAfter = true) {
        WWWForm form = communicationForm;

        string json = JsonUtility.ToJson(new ProductsStream.Product { id = fish.data.stockedProductID });
        json = Encryption.market_encrypt(json);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
        form.AddBinaryData("data", bytes, "data", "text");
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "/Shop/buyShopItem.php?ssid=" + this.ssid, form);
        yield return www;

        if (www.error == null && www.text != "ERROR") {
            fish.data.stockedProductID = -1;
            if (followAfter) {
                GameMaster.gameplay.FolowFishWithWorldID(fish.worldID, true);
            }
        }

        Dev.Log(www.text);
        Dev.Log(www.url);
    }

    public void StockFish(UserData.FishData fish, int price) {
        Dev.Log("stock");
        var sellStream = new JSONSellFishStream();
        sellStream.ssid = this.ssid;
        sellStream.speciesID = fish.speciesID;
        sellStream.fishID = fish.id;
        sellStream.price = price;
        Dev.Log("stocking");
        StartCoroutine(AddFishToStockProceess(sellStream));
    }



    public IEnumerator AddFishToStockProceess(JSONSellFishStream stream) {
        WWWForm form = communicationForm;

        string json = JsonUtility.ToJson(stream);
        json = Encryption.market_encrypt(json);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
        form.AddBinaryData("data", bytes, "data", "text");
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "shop.php?i=1", form);
        yield return www;

        if (www.text != "ERROR") {
            Dev.Log(www.text);
            UserData.FishByID(stream.fishID).stockedProductID = int.Parse(www.text);
            GameMaster.gameplay.FolowFishWithWorldID(GamePlay.world.fishWorldIDByID(stream.fishID), true);
        }
        Dev.Log(www.text);
        Dev.Log(www.url);
    }
    public IEnumerator GetNotifications() {
        yield return null;
    }

    public IEnumerator GetSnoopedUserDetails(int id) {
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "getuser.php?userID=" + id);
        yield return www;
        Dev.Log(www.url);
        if (www.text == "ERROR: Wrong ID") {

        }
        else if (www.text != string.Empty) {
            Dev.Log(www.text);
            Master.snoopedPlayer = new SnoopedPlayer();
            //JSON
            LoginUserBySessionJSON data = null;
            try {
                data = (JsonUtility.FromJson(www.text, typeof(LoginUserBySessionJSON)) as LoginUserBySessionJSON);
                Master.snoopedPlayer.LoadUserDataFromText(data.gamedata);
            }
            catch (Exception e) {
                Master.LogError("Couldn't Snoop user.", true, null, "Error");
                yield break;
            }

            if (Master.snoopedPlayer.data != null) {
                yield return StartCoroutine(DownloadUserPhoto(Master.snoopedPlayer.data.hasProfilePicture, Master.snoopedPlayer.data.user_id));
            }
            Dev.Log(Master.snoopedPlayer.data.user_name);
            Texture2D loader = new Texture2D(100, 100);

            if (downloadedBytes.Length != 0) {
                Dev.Log("loading file" + downloadedBytes.Length);
                loader.LoadImage(downloadedBytes);
            }
            else {
                Dev.LogError("photo not ready lol");
            }
            Master.snoopedPlayer.data.profilePicture = loader;
            Master.snoopedPlayer.data.hasProfilePicture = true;
            yield return new WaitForSeconds(.1f);
        }
    }

    public IEnumerator SendingPhoto(byte[] bytes) {
        Dev.Log("Send Photo");
        WWWForm form = communicationForm;
        if (bytes.Length == 0) {
            bytes = Player.Data.profilePicture.EncodeToPNG();
        }
        form.AddBinaryData("image", bytes, "image.png", "image/png");
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "sendphoto.php?ssid=" + this.ssid, form);
        yield return www;
    }

    public void SetUsername(string username) {
        StartCoroutine(StartSetUsername(username));
    }

    public IEnumerator DownloadProfilePicture(bool costum) {
        Debug.Log("Downloading photo");
        if (costum) {
            yield return StartCoroutine(DownloadPicture(MasterData.game.appConfig.domain_cdn + "assets/images/userphotos/" + Player.Data.user_id.ToString() + ".png"));
        }
        else {
            yield return StartCoroutine(DownloadPicture(avatarApi + "250/user" + Player.Data.user_id.ToString() + ".png"));
        }
        Debug.Log("Got it");
    }

    IEnumerator DownloadPicture(string url) {
        WWW www = new WWW(url);
        yield return www;

        Dev.Log(www.url);
        File.WriteAllBytes(MasterData.filePath + "/profile.png", www.bytes);
        if (GameMaster.loaded)
            Player.Data.LoadProfilePicture();
    }

    public IEnumerator GetUserPicture(bool costum, string id, Action<Texture2D> callback) {
        WWW www;
        if (costum) {
            www = new WWW(MasterData.game.appConfig.domain_cdn + "assets/images/userphotos/small_" + id + ".png");
        }
        else {
            www = new WWW(avatarApi + "100/user" + id + ".png");
        }
        Dev.Log(www.url);
        yield return www;
        Dev.Log(www.url);
        callback(www.texture);
        www.Dispose();
    }

    public IEnumerator GetAPIUserPictureByID(string id, Action<Texture2D> callback) {
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "userphoto.php?id=" + id);
        Dev.Log(www.url);
        yield return www;

        string url = www.text;
        Dev.Log(url);
        www.Dispose();
        www = new WWW(url);

        yield return www;
        callback(www.texture);
        www.Dispose();
    }

    IEnumerator DownloadUserPhoto(bool costum, int id) {
        if (costum) {
            yield return StartCoroutine(DownloadPhoto(MasterData.game.appConfig.domain_cdn + "assets/images/userphotos/small_" + id + ".png"));
        }
        else {
            yield return StartCoroutine(DownloadPhoto(avatarApi + "100/user" + id + ".png"));
        }
    }

    IEnumerator DownloadPhoto(string url) {
        WWW www = new WWW(url);
        yield return www;

        Dev.Log(www.url);
        downloadedBytes = www.bytes;
        yield return new WaitForFixedUpdate();
    }


    IEnumerator StartSetUsername(string username) {
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "changeusername.php?ssid=" + this.ssid + "&username=" + WWW.EscapeURL(username ?? string.Empty));
        yield return www;
        Dev.Log(www.url);
        if (www.error == null && www.text != "Taken") {
            Player.Data.user_name = username;
            Master.player.SaveInGame();
            UIUsernameChangeViewController.instance.UsernameSuccess();
        }
        else {
            UIUsernameChangeViewController.instance.UsernameError();
        }
    }

    public int lastActionCount;

    public void UploadPhoto() {

    }

    public void StreamUser() {
        StartCoroutine(StreamUserData());
        lastActionCount = Player.Data.actionsCount;
    }

    private string bytess;
    public IEnumerator StreamUserData() {
        if (!Master.snoopingMode) {
            Master.player.SaveInGame();

            var metaSerializedData = SerializationUtil.Serialize(typeof(UserData.UserMeta), Master.player.data.meta);
            byte[] userMetaBytes = System.Text.Encoding.UTF8.GetBytes(metaSerializedData);
            var meta = Master.player.data.meta;
            Master.player.data.meta = null;
            byte[] userDataBytes = System.Text.Encoding.UTF8.GetBytes(Master.player.SerializeUserData());
            Master.player.data.meta = meta;
            byte[] statsBytes = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(Player.Data.stats));

            WWWForm form = communicationForm;
            Dev.Log(JsonUtility.ToJson(Master.player.data));
            form.AddBinaryData("data", userDataBytes, "date.xml", "xml");
            form.AddBinaryData("meta", userMetaBytes, "meta.xml", "xml");
            form.AddBinaryData("stats", statsBytes, "stats.txt", "txt");


            WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "user.php?ssid=" + this.ssid + "&data=sent&actions=" + Player.Data.actionsCount, form);
            Dev.Log("straming");
            yield return www;
            if (www.text != "ERROR: Wrong SSID") {
                bytess = "sent";
            }
            else {
                bytess = string.Empty;
            }
        }
    }

    public IEnumerator StreamDebug(bool log=false, bool compose=false) {
        if (!Master.snoopingMode) {
            Master.player.SaveInGame();
            byte[] statsBytes = System.Text.Encoding.UTF8.GetBytes(Debugger.instance.lastMessage);

            WWWForm form = communicationForm;
            Dev.Log(JsonUtility.ToJson(Master.player.data));
            form.AddBinaryData("data", statsBytes, "date.txt", "txt");

            WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "debug.php?ssid=" + this.ssid + "&data=sent&actions=" + Player.Data.actionsCount, form);
            Dev.Log("Devger");
            yield return www;

            Dev.Log(www.url);
            Dev.Log(www.text);

            if (log) {
                Master.LogError("SENT LOG #" + www.text, true, null, "Error");
            }
            if (compose && UIWaitingBox.instance != null) {
                UIWaitingBox.instance.Complete();
                Master.device.ShowMailComposer("support@game-studio.example", "BUG REPORT: " + Master.player.data.user_name, "\n\n\n>Regards, " + Master.player.data.user_name + "\nlog:" + www.text + "\nversion: a" + Application.version + "\nid:" + Master.player.data.user_id + "");
            }
        }
    }

    IEnumerator TryKeychainUser(string keychainSecrect) {
        yield return 0;
    }

    public void SetNotificationToken(string token) {
        Dev.Log("Token:" + token);
        StartCoroutine(UpdateNotificationsToken(token));
    }

    public IEnumerator UpdateNotificationsToken(string token) {
        WWWForm form = communicationForm;

        form.AddField("ssid", ssid);
        form.AddField("token", token);
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "update_notifications_token.php", form);
        yield return www;
    }

    public IEnumerator CreateUser( bool permited = false) {
        var p = "0";
        WWWForm form = communicationForm;

        form.AddField("Device", SystemInfo.deviceModel);
        form.AddField("DeviceName", SystemInfo.deviceName);
        var key = "oceantest" + SystemInfo.deviceUniqueIdentifier;
        form.AddField("key", Encryption.userStream_encrypt(key));

        if (permited) {
            p = "1";
        }
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "loaduser.php?device=" + SystemInfo.deviceUniqueIdentifier +"&p=" + p, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error)) {
            Debug.Log(www.error);
            Master.LogError(www.error, false, null, "Error");
        }
        Dev.Log(www.url);
        Dev.Log(www.text);
        try {
            JSONCreateUserStream data = JsonUtility.FromJson<JSONCreateUserStream>(www.text);
            Dev.Log("Just trying");
            if (data.callback == "NewUser") {
                if (data.ssid != string.Empty) {
                    ssid = data.ssid;
                }
                else {
                    Dev.Log("Empty ssid");
                }

                Debug.Log("Here we are");

                if (OnNewUserCreation != null) {
                    OnNewUserCreation(data);
                }
                else {
                    Dev.LogError("Jest null przy create");
                }
                Master.player.data.hasProfilePicture = true;
                StartCoroutine(Master.server.DownloadProfilePicture(data.picture == "1"));
                if (OnLogedIn != null) {
                    OnLogedIn();
                }
                else {
                    Dev.Log("jest Null przy on loged");
                }
            }
            else if (data.callback == "DeviceAlreadyUsed") {
                Debug.Log(data.ssid);
                if (data.ssid != string.Empty) {
                    if (PlayerPrefs.GetInt("logedOUT", 0) != 1) {
                        Debug.Log("Let's use passcode");
                        Master.instance.initalizer.LogLoadingStep("loged in via passcode");
                        StartCoroutine(LoginViaPasscode(data.ssid));
                    }
                    else {
                        OnFailedNewUserCreation("DeviceAlreadyUsed");
                    }
                }
                else {
                    OnFailedNewUserCreation("DeviceAlreadyUsed");
                }


                Debug.LogWarning("Device is already used");
            }
        } catch (Exception e) {
            Master.LogError("We couldn't create an User. Please try again later." + e.Message, false, null, "Error");
        }
    }

    private class LoginUserBySessionJSON : ServerCallBack {
        public string id;
        public string ssid;
        public string username;
        public string user_email;
        public string keychain_key;
        public int heartsCount;
        public int pearlsCount;
        public int ranking;
        public string picture;
        public string password;
        public string sell;
        public string gamedata;
        public string callback;
        public int developer_mode;
    };
    public IEnumerator LoginUserBySession() {
        Dev.Log("Log me by ssid ok?");
        WWWForm form = communicationForm;
        form.AddField("Device", SystemInfo.deviceModel);
        form.AddField("DeviceName", SystemInfo.deviceName);

        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "user.php?ssid=" + ssid + "&actions=" + Player.Data.actionsCount, form);
        Dev.Log(www.url);
        yield return www;
        Dev.Log(www.url);
        Dev.Log(www.text);
        if (www.text == "ERROR: Wrong SSID") {
            OnFailedLogedIn();
        }
        else if (www.text != string.Empty) {
            StartCoroutine(UserLoginProcedure(www.text));
        }
        else {
            OnRequestTimeOut(www.text);
        }
    }
    public void GetEShopCount() {
        StartCoroutine(Master.server.GetEShopCountCortuine());
    }
    public IEnumerator GetEShopCountCortuine() {
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "eshopcount.php?i=" + Master.player.data.user_id);
        yield return www;

        try {
            if (OnEShopUpdated != null)
                OnEShopUpdated(int.Parse(www.text));
        } catch (Exception e) {
            if (OnEShopUpdated != null)
                OnEShopUpdated(-1);
        }
    }

    public IEnumerator LoginViaPasscode(string passcode) {
        Debug.Log("passcode");
        WWWForm form = communicationForm;
        form.AddField("passcode", passcode);
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);

        WWW www = new WWW(MasterData.game.appConfig.domain_api + "login.php", form);
        Master.instance.loadingScreen.loadingText = "Loading old user";
        yield return www;
        Dev.Log(www.url);
        Dev.Log(www.text);
        if (www.text != string.Empty) {
            StartCoroutine(UserLoginProcedure(www.text));
            Dev.Log(www.text);
        }
    }

    public IEnumerator LoginViaICloud(string passcode) {
        Dev.Log("Login");
        WWWForm form = communicationForm;
        form.AddField("icloud", passcode);
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);

        WWW www = new WWW(MasterData.game.appConfig.domain_api + "login.php", form);
        yield return www;
        Dev.Log(www.url);
        Dev.Log(www.text);
        if (www.text != string.Empty) {
            StartCoroutine(UserLoginProcedure(www.text));
            Dev.Log(www.text);
        }
    }
    
    public IEnumerator LoginUserByLogin(string username, string password) {
        Dev.Log("Login");
        WWWForm form = communicationForm;
        form.AddField("Device", SystemInfo.deviceModel);
        form.AddField("DeviceName", SystemInfo.deviceName);
        form.AddField("username", username);
        form.AddField("password", password);
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);

        WWW www = new WWW(MasterData.game.appConfig.domain_api + "login.php", form);
        yield return www;
        Dev.Log(www.url);
        if (www.text != string.Empty) {
            StartCoroutine(UserLoginProcedure(www.text));
            Dev.Log(www.text);
        }
        else {
            OnRequestTimeOut("Login by Session");
        }
    }
    public IEnumerator LoginUserByFacebookSecrect() {
        yield return null;
    }

    IEnumerator UserLoginProcedure(string text) {
        LoginUserBySessionJSON data = null;
        try {
            data = (JsonUtility.FromJson(text, typeof(LoginUserBySessionJSON)) as LoginUserBySessionJSON);
        }
        catch (Exception e) {
            OnFailedLogedIn();
            data = null;
            
            Master.LogError("Can't open LoginSession JSON " + e.Message +" "+text, false, null, "Error");
        }
        Dev.Log(text);
        if (data != null) {
            if (data.callback == "Success") {
                Dev.Log("Loged in");
                if (data.ssid != string.Empty) {
                    ssid = data.ssid;
                }
                if (data.password != "null" && data.password != null)
                    ZPlayerPrefs.SetString("passwordHash", data.password);
                if (LoadingScreen.instance != null)
                    LoadingScreen.instance.loadingText = "Loged in";
                if (data.gamedata == "outdated") {
                    yield return StartCoroutine(StreamUserData());
                }
                else if (data.gamedata != "ok") {
                    Dev.Log(data.gamedata);
                    Master.player.LoadUserDataFromText(data.gamedata);

                    yield return StartCoroutine(Master.server.DownloadProfilePicture(data.picture == "1"));
                }
                Master.instance.initalizer.LogLoadingStep("Loged IN");

                if (data.ssid != null && data.ssid != string.Empty) {
                    ssid = data.ssid;
                    ZPlayerPrefs.SetString("ssid", data.ssid);
                }

                if (data.sell != string.Empty) {
                    Master.player.SoldFishesUpdate(data.sell);
                }

                Master.player.data.meta.developer_mode = data.developer_mode;
                if (data.developer_mode > 0) {
                    GameAnalytics.SetCustomDimension01("developer");
                } else {
                    GameAnalytics.SetCustomDimension01("normal");
                }
                Master.player.data.user_name = data.username;
                Master.player.data.email = data.user_email;
                Master.player.data.meta.ranking = data.ranking;
                
                OnLogedIn();

            }
            else {

                OnFailedLogedIn();
            }
        }
    }
    
    public IEnumerator Market_GetItems(Action<string> callback, int count = 15) {
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "/Shop/shopList.php?userID=" + Master.player.data.user_id + "&n=" + count);
        yield return www;
        Dev.Log(www.url);
        callback(www.text);
    }
    public void Market_GetItemDetails(string itemID, Action<ProductsStream> action = null) {
        StartCoroutine(Market_GetItemDetailsCorutine(itemID, action));
    }
    IEnumerator Market_GetItemDetailsCorutine(string itemID, Action<ProductsStream> action = null) {
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "/Shop/shopItemDetails.php?userID=" + Master.player.data.user_id + "&itemID=" + itemID);
        yield return www;
        Dev.Log(www.url);
    }

    public void Market_GetUserStockedFishDetails(UserData.FishData fishData, Action<ProductsStream.Product> OnSucess) {
        if (fishData.stockedProductID != -1) {
            StartCoroutine(Market_GetUserStockedFishDetailsCorutine(fishData, OnSucess));
        }
        else {
            Dev.Log("FISH IS NOT STOCKED???");
        }
    }

    IEnumerator Market_GetUserStockedFishDetailsCorutine(UserData.FishData fishData, Action<ProductsStream.Product> OnSucess) {
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "/Shop/shopItemDetails.php?userID=" + Master.player.data.user_id + "&itemID=" + fishData.stockedProductID);
        yield return www;
        Dev.Log(www.url);
        if (www.text != "ERROR") {
            var product = (ProductsStream.Product)JsonUtility.FromJson(www.text, typeof(ProductsStream.Product));
            product.startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            product.startTime = product.startTime.AddSeconds(product.utc_time);
            product.endTime = product.startTime.AddHours(Master.data.gameData.appConfig.stock_time);
            if (product.bought) {

                var sold = new Player.SoldFishData();
                sold.fishID = fishData.id;
                sold.price = product.price;
                sold.currency = 0;
                Master.player.soldFishes.Add(sold);
                Master.game.UserMarketUpdate();
                Master.player.data.stats.total_fish_stocked++;
            }
            OnSucess(product);
        }
    }

    public void Market_BuyItem(ProductsStream.Product details) {
        StartCoroutine(Market_BuyItemCorutine(details));
    }
    IEnumerator Market_BuyItemCorutine(ProductsStream.Product details) {
        JSONUserStream userStream = new JSONUserStream();
        userStream.statement = Mathf.RoundToInt(Player.Data.heartsCount);
        userStream.purchase = details.id.ToString();

        byte[] stringBytes = System.Text.Encoding.UTF8.GetBytes(Encryption.userStream_encrypt(JsonUtility.ToJson(userStream)));
        WWWForm form = communicationForm;
        form.AddBinaryData("array", stringBytes, "array.txt", "txt");
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "Shop/buyItem.php?ssid=" + ssid, form);
        Dev.Log(www.url);
        yield return www;
        Dev.Log(www.url);
        if (www.error == null && www.text != "Error") {
            Player.Data.heartsCount -= details.price;
            UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.heartsParticle, -details.price, UIEMarketController.instance.rectTransform.position);
            userStream = new JSONUserStream();
            userStream.statement = Mathf.RoundToInt(Player.Data.heartsCount);
            userStream.purchase = www.text;
            stringBytes = System.Text.Encoding.UTF8.GetBytes(Encryption.userStream_encrypt(JsonUtility.ToJson(userStream)));
            form = communicationForm;
            form.AddBinaryData("array", stringBytes, "array.txt", "txt");
            www = new WWW(MasterData.game.appConfig.actual_domain_api + "Shop/buyItemKey.php?ssid=" + ssid, form);
            yield return www;
            Dev.Log(www.url);
            if (www.error == null && www.text != "Error") {
                Master.player.AddFishNEWUSER(MasterData.randomName(), details.species_id);
                GamePlay.world.GenerateUserFish(Player.Data.fishes[Player.Data.fishes.Count - 1]);
                UIGamePlayOther.instance.CheckAquariumCapity();
                UIGamePlayViewController.instance.BackToGameplay();
                UIMenuViewController.instance.AlphaAnimationHide();
                GameMaster.gameplay.FolowFishWithWorldID(GamePlay.world.fishWorldIDByID(Player.Data.fishes[Player.Data.fishes.Count - 1].id), true);
                UIGamePlayOther.RefreshFishList();
                UIGamePlayViewController.instance.RefreshHearts(Master.player.data.heartsCount);
                UIEMarketController.instance.AlphaAnimationHide();
            }
            else {
                UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_went_wrong"), null, 0, false), null, null);
            }
        }
        else {
            UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_went_wrong"), null, 0, false), null, null);
        }
    }
    public void GameMarket_BuyFish(int speciesID, Action action) {
        StartCoroutine(GameMarket_BuyFishCorutine(speciesID, action));
        Dev.Log("Chce kupić");
    }
    IEnumerator GameMarket_BuyFishCorutine(int speciesID, Action action) {
        JSONUserStream userStream = new JSONUserStream();
        if (Master.data.gameData.animals[speciesID].shop.currency == 0) {
            userStream.statement = Mathf.RoundToInt(Player.Data.heartsCount);
        }
        else {
            userStream.statement = Mathf.RoundToInt(Player.Data.pearlsCount);
        }
        userStream.purchase = speciesID.ToString();
        Dev.Log(Master.data.gameData.animals[speciesID].name);
        Dev.Log(userStream);

        byte[] stringBytes = Encoding.UTF8.GetBytes(Encryption.userStream_encrypt(JsonUtility.ToJson(userStream)));
        WWWForm form = communicationForm;
        form.AddBinaryData("array", stringBytes, "array.txt", "txt");
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api + "Shop/buyGameStockFish.php?ssid=" + ssid, form);
        Dev.Log(www.url);
        yield return www;
        Dev.Log(www.url + " -> " + www.text);
        if (www.text != "Error") {
            userStream = new JSONUserStream();
            userStream.purchase = www.text;
            if (UIGamePlayViewController.instance != null) {
                UIGamePlayViewController.instance.RefreshHearts(Player.Data.heartsCount);
                UIGamePlayViewController.instance.RefreshPearls(Player.Data.pearlsCount);
            }
            userStream.purchase = www.text;
            stringBytes = Encoding.UTF8.GetBytes(Encryption.userStream_encrypt(JsonUtility.ToJson(userStream)));
            form = communicationForm;
            form.AddBinaryData("array", stringBytes, "array.txt", "txt");
            www = new WWW(MasterData.game.appConfig.actual_domain_api + "Shop/buyGameStockFishKey.php?ssid=" + ssid, form);
            yield return www;
            Dev.Log(www.url);
            Dev.Log(www.text);
            if (www.text != "Error") {
                if (www.text == speciesID.ToString()) {
                    if (Master.data.gameData.animals[speciesID].shop.currency == 0) {
                        Player.Data.heartsCount -= Master.data.gameData.animals[speciesID].shop.price;
                        userStream.statement -= Master.data.gameData.animals[speciesID].shop.price;
                    }
                    else {
                        if (Player.Data.pearlsCount >= Master.data.gameData.animals[speciesID].shop.price) {
                            Player.Data.pearlsCount -= Master.data.gameData.animals[speciesID].shop.price;
                        }
                        userStream.statement -= Master.data.gameData.animals[speciesID].shop.price;
                    }
                    if (UIGamePlayViewController.instance != null) {
                        UIGamePlayViewController.instance.RefreshHearts(Player.Data.heartsCount);
                        UIGamePlayViewController.instance.RefreshPearls(Player.Data.pearlsCount);
                        UIGamePlayViewController.instance.RefreshXP(Player.Data.experience);
                    }
                    action();
                }
                else {
                    UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_went_wrong"), null, 0, false), null, null);
                }
            }
            else {
                UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_went_wrong"), null, 0, false), null, null);
            }

            if (www.text != "Error") {
                if (www.text == speciesID.ToString()) {
                    Dev.Log("Git");
                }
                else {
                    UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_went_wrong"), null, 0, false), null, null);
                }
            }
            else {
                UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_went_wrong"), null, 0, false), null, null);
            }
        }
        else {
            UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_went_wrong"), null, 0, false), null, null);
        }
    }

    public IEnumerator UpdateFishesQuantify() {
        WWW www = new WWW(MasterData.game.appConfig.actual_domain_api+ "Shop/gameShopFishQuantify.php?p=" + DeviceMaster.PlatformID);
        yield return www;
        if (www.text != "error") {
            string[] entries = www.text.Split(',');
            for (int i = 0; i < entries.Length-1; i++) {
                MonoBehaviour.print(entries[i]);
                string[] pair = entries[i].Split(':');
                int speciesID = int.Parse(pair[0]);
                int quantify = int.Parse(pair[1]);
                Master.data.gameData.animals[speciesID].shop.quantify = quantify;
            }
        }
    }

    private class JSONFishesQuantify {
        public int i;
        public int q;
    }
}

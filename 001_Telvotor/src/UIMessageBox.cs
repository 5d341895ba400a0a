/*
 * Queues popup message boxes over the gameplay screens and shows them one at a time. Each popup
 * kind is a serializable MessageBoxPop subclass holding its own UI references, and each public
 * entry method fills one of them with SetUp and hands it to ShowPop together with its callbacks.
 * ShowPop appends the popup to messageBoxPops and only displays it if it is the sole entry, so
 * index 0 is always the popup on screen. Button presses arrive in OnClick, which runs the shared
 * callback and then MessageBoxHide, which removes the front popup and either shows the next one or
 * fades the whole view out. The shared onYes/onNo/onAd/onGoToMenu fields are rebound by a popup's
 * Show, so they always belong to the popup currently displayed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMessageBox : UIViewController
{
    private const string prefabName = "UIMessageBoxViewController";
    #region Lists

    /// <summary>
    /// Backing field for the lazily created singleton; filled either by the instance getter or by
    /// Start when a copy already exists in the scene.
    /// </summary>
    private static UIMessageBox _instance;
    #endregion

    #region Audio, AnimationClips and GameObjects references
    /// <summary>
    /// Button groups that ShowPop attaches to a popup as its buttonsParent, so the same Yes/No, Ok
    /// or NotEnough buttons are shared by several popup kinds.
    /// </summary>
    public GameObject YesOrNoParent;
    public GameObject OkParent;
    public GameObject resetDataObject;
    public GameObject NotEnoughButtons;
    #endregion

    #region Events
    /// <summary>
    /// Callbacks of the popup currently shown; they are overwritten through setButtons each time a
    /// queued popup is shown, and OnClick reads them.
    /// </summary>
    public Action onYes;
    public Action onNo;
    public Action onAd;
    public Action onGoToMenu;
    #endregion

    #region Events
    /// <summary>
    /// Each field is one popup panel set up in the inspector and reused on every call, so its texts
    /// and child objects carry over until the next SetUp or Hide changes them.
    /// </summary>
    public CurrencyChangeStruct currencyChange;
    public NotEnoughStruct notEnough;
    public BoxWithImage boxWithImage;
    public BoxWithoutImage boxWithoutImage;
    public GoalRewardStruct goalReward;
    public RestoreHealthStruct restoreHealth;
    public CollectionsPopupStruct collectionsReward;
    public ResetDataStruct resetData;
    public LevelUpStruct bigLvlWindow;
    public LevelUpStruct smallLvlWindow;
    public SimpleNotify simpleNotify;
    public SellWindow sellWindow;
    #endregion

    /// <summary>
    /// Lazily loads the prefab from Resources (UIMasterGamePlay.uiPrefabsPath plus prefabName),
    /// instantiates it under the popups parent and assigns master. Later reads return the same
    /// object until the setter replaces it.
    /// </summary>
    public static UIMessageBox instance
    {
        get
        {
            if (_instance == null)
            {
                UIMessageBox original = Resources.Load<UIMessageBox>(UIMasterGamePlay.uiPrefabsPath + prefabName);

                _instance = Instantiate(original, UIMasterGamePlay.instance.popupsLoadedParentTransform);

                _instance.master = FindObjectOfType<UIMaster>();
            }

            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    #region Enum
    /// <summary>
    /// Integer values passed by the buttons to OnClick; cancel and any value not listed fall
    /// through to the default branch, which closes the front popup without running a callback.
    /// </summary>
    public enum ClickActionType
    {
        yesbutton = 0,
        nobutton = 1,
        cancel = 3,
        showAd = 4,
        goToMenu = 5
    }
    #endregion

    #region CustomClasses
    /// <summary>
    /// Arguments for Ok and YesOrNo: boxWithImage selects the panel, fishId indexes
    /// MasterData.game.animals for the image panel, and only the first currency entry is ever
    /// displayed.
    /// </summary>
    public class Details
    {
        public bool boxWithImage;
        public string Text;
        public int fishId;
        public CurrencyData[] currency;
        public string aditionalText;

        public Details(string text, CurrencyData[] currencies = null, int fishID = 0, bool _boxWithImage = true, string _aditionalText = "")
        {
            fishId = fishID;

            Text = text;

            currency = currencies;

            boxWithImage = _boxWithImage;

            aditionalText = _aditionalText;
        }

        /// <summary>
        /// A currency amount to display; the text field is only set by the three-argument
        /// constructor.
        /// </summary>
        public class CurrencyData
        {
            public GameMaster.GameCurrency currency;
            public int count;
            public string text;

            public CurrencyData(int Count, GameMaster.GameCurrency gameCurrency)
            {
                count = Count;
                currency = gameCurrency;
            }

            public CurrencyData(string text, int Count, GameMaster.GameCurrency gameCurrency)
            {
                count = Count;
                currency = gameCurrency;
                this.text = text;
            }
        }
    }

    [Serializable]
    public abstract class MessageBoxPop
    {
        /// <summary>
        /// Assigned by ShowPop rather than in the inspector; when ShowPop gets a null group, the
        /// group from an earlier call stays attached.
        /// </summary>
        [HideInInspector]
        public GameObject buttonsParent;
        public CanvasGroup canvasGroup;
        public GameObject box;

        public Action setButtons;

        public virtual void Hide()
        {
            canvasGroup.interactable = false;
            box.SetActive(false);
            if (buttonsParent != null)
            {
                buttonsParent.SetActive(false);
            }
        }

        public virtual void Show()
        {
            setButtons();
            canvasGroup.interactable = true;
            box.SetActive(true);
            if (buttonsParent != null)
            {
                buttonsParent.SetActive(true);
            }
        }
    }

    [Serializable]
    public class SellWindow : MessageBoxPop
    {
        public Text headerText;
        public Text priceText;
        public Text gainText;

        /// <summary>
        /// Writes price and gain as plain integer strings without group separators.
        /// </summary>
        public void SetUp(string header, int priceAmmount, int gainAmmount)
        {
            priceText.text = priceAmmount.ToString();
            gainText.text = gainAmmount.ToString();
            headerText.text = header;
        }

        public virtual void Hide()
        {
            canvasGroup.interactable = false;
            box.SetActive(false);
            if (buttonsParent != null)
            {
                buttonsParent.SetActive(false);
            }
        }

        public virtual void Show()
        {
            setButtons();
            canvasGroup.interactable = true;
            box.SetActive(true);
            if (buttonsParent != null)
            {
                buttonsParent.SetActive(true);
            }
        }
    }

    [Serializable]
    public class LevelUpStruct : MessageBoxPop
    {
        public UILvlUpCell cellPrefab;

        public Text levelText;
        public Text headerText;
        public Text unlockedLabel;
        public TextMeshProUGUI rewardText;

        public List<UILvlUpCell> fishIconsList = new List<UILvlUpCell>();

        /// <summary>
        /// Destroys the cloned cells so the next SetUp starts from an empty list instead of adding
        /// to old ones.
        /// </summary>
        public override void Hide()
        {
            foreach (UILvlUpCell uILvlUpCell in fishIconsList)
            {
                Destroy(uILvlUpCell.gameObject);
            }
            fishIconsList.Clear();

            base.Hide();
        }

        /// <summary>
        /// The reward is derived from the player's level: hearts are level * 10 and pearls equal
        /// the level, e.g. level 3 gives 30 hearts and 3 pearls joined by a tab. A zero amount
        /// yields an empty string, so the tab is only added when both parts are present.
        /// </summary>
        public void SetUp(int[] unlockedFishesID)
        {
            unlockedLabel.text = GameDictionary.GetText("lvl_up_unlocked");

            headerText.text = GameDictionary.GetText("lvl_up_header");

            levelText.text = GameDictionary.GetText("lvl_up_reward", Player.Data.level.ToString());



            string heartsString = GetRewardCurrency(Player.Data.level * 10, GameMaster.GameCurrencies.hearts);

            string pearlsString = GetRewardCurrency(Player.Data.level, GameMaster.GameCurrencies.pearls);

            rewardText.text = heartsString + (heartsString != "" && pearlsString != "" ? "\t" : "") + pearlsString;






            // Each id indexes MasterData.game.animals and produces one cloned cell with that
            // animal's name and shop icon.
            if (unlockedFishesID.Length != 0)
            {
                foreach (int i in unlockedFishesID)
                {
                    UILvlUpCell lvlUpCell = Instantiate(cellPrefab, cellPrefab.transform.parent);

                    lvlUpCell.SetUp(MasterData.game.animals[i].name, GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals[i].shop.icon));

                    fishIconsList.Add(lvlUpCell);
                }
            }
        }

        /// <summary>
        /// Plays the level-up sound before the base Show makes the panel visible.
        /// </summary>
        public override void Show()
        {
            Audio.instance.PlayClip(GameResources.SoundsResources.levelUpSound);

            base.Show();
        }
    }

    [Serializable]
    public class SimpleNotify : MessageBoxPop
    {
        public Text header;
        public Text label;
        public AnimatedReefking reefking;

        public void SetUp()
        {
            header.text = GameDictionary.GetText("allow_push_notifications_title");
            label.text = GameDictionary.GetText("allow_push_notifications_message");

        }
    }

    [Serializable]
    public class ResetDataStruct : MessageBoxPop
    {
        public Text resetText;

        public void SetUp()
        {
            resetText.text = GameDictionary.GetText("reset_data_pop");
        }
    }

    [Serializable]
    public class RestoreHealthStruct : MessageBoxPop
    {
        public Text costText;
        public Text header;

        /// <summary>
        /// The n0 format adds the culture's group separators with no decimals, e.g. 1500 becomes
        /// "1,500" under an English culture.
        /// </summary>
        public void SetUp(int price)
        {
            costText.text = string.Format("{0:n0}", price);
            header.text = GameDictionary.GetText("restore_reef_health_header");
        }
    }

    [Serializable]
    public class GoalRewardStruct : MessageBoxPop
    {
        public Text header;
        public Text title;
        public Text level;
        public TextMeshProUGUI rewardText;

        /// <summary>
        /// Builds one reward string per currency; GetRewardCurrency returns an empty string for a
        /// zero amount, so only non-zero rewards appear.
        /// </summary>
        public void SetUp(Goal goal)
        {
            title.text = goal.title;
            level.text = "LEVEL " + goal.level.ToString() + " REWARD";

            string[] rewardsStrings = new string[3];


            rewardsStrings[0] = GetRewardCurrency(goal.reward_hearts, GameMaster.GameCurrencies.hearts);
            rewardsStrings[1] = GetRewardCurrency(goal.reward_pearls, GameMaster.GameCurrencies.pearls);
            rewardsStrings[2] = GetRewardCurrency(goal.reward_xp, GameMaster.GameCurrencies.xp);

            // Joins the non-empty parts with tabs in hearts, pearls, xp order, e.g. hearts 5,
            // pearls 0, xp 20 gives hearts tab xp. When at most one part is non-empty, the last
            // branch concatenates them, which leaves just that part or an empty text.
            if (rewardsStrings[0] != "" && rewardsStrings[1] != "" && rewardsStrings[2] != "")
                rewardText.text = rewardsStrings[0] + "\t" + rewardsStrings[1] + "\t" + rewardsStrings[2];
            else
                if (rewardsStrings[0] != "" && rewardsStrings[1] != "")
                rewardText.text = ($"{rewardsStrings[0]}\t{rewardsStrings[1]}");
            else
                    if (rewardsStrings[0] != "" && rewardsStrings[2] != "")
                rewardText.text = ($"{rewardsStrings[0]}\t{rewardsStrings[2]}");
            else
                        if (rewardsStrings[1] != "" && rewardsStrings[2] != "")
                rewardText.text = ($"{rewardsStrings[1]}\t{rewardsStrings[2]}");
            else
                rewardText.text = ($"{rewardsStrings[0]}{rewardsStrings[1]}{rewardsStrings[2]}");


            header.text = GameDictionary.GetText("goal_pop_header");

            level.text = GameDictionary.GetText("goal_pop_lvl", goal.level.ToString());
        }
    }

    [Serializable]
    public class CollectionsPopupStruct : MessageBoxPop
    {
        public Text header;
        public Text rewardText;
        public Text genusNameText;
        public Text speciesNameText;
        public TextMeshProUGUI xp;

        public RawImage fishImage;

        /// <summary>
        /// discoveredSpeciesId indexes the animals list for name, genus, icon and discover bonus; a
        /// discover bonus of zero leaves the xp text empty.
        /// </summary>
        public void SetUp(int discoveredSpeciesId)
        {
            header.text = GameDictionary.GetText("collections_pop_header");

            rewardText.text = GameDictionary.GetText("collections_pop_reward");

            genusNameText.text = Master.data.gameData.animals[discoveredSpeciesId].genus.ToUpper();

            speciesNameText.text = Master.data.gameData.animals[discoveredSpeciesId].name;

            fishImage.texture = GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals[discoveredSpeciesId].shop.icon);


            xp.text = GetRewardCurrency(Master.data.gameData.animals[discoveredSpeciesId].game.discoverBonus, GameMaster.GameCurrencies.xp);
        }

    }

    [Serializable]
    public class NotEnoughStruct : MessageBoxPop
    {
        public TextMeshProUGUI foundsAmmountText;

        public Text headerText;

        public CanvasGroup videoButton;
        public Text playAdLabel;
        public Image buttonCurrencyImage;

        /// <summary>
        /// Hearts use sprite 0 in red and the hearts header; any other currency uses sprite 1 in
        /// white and the pearls header.
        /// </summary>
        public void SetUp(GameMaster.GameCurrency currency, int ammount)
        {
            foundsAmmountText.text = ($"<sprite={(currency.currency == GameMaster.GameCurrencies.hearts ? "0" : "1")}> {ammount.ToString()}");

            foundsAmmountText.color = currency.currency == GameMaster.GameCurrencies.hearts ? Color.red : Color.white;

            headerText.text = GameDictionary.GetText(currency.currency == GameMaster.GameCurrencies.hearts ? "message_box_not_enough_hearts" : "message_box_not_enough_pearls");

            Align();
        }

        void Align()
        {
            // The ad button is only set up while the player has views left; otherwise it is hidden
            // and cannot be tapped.
            if (MasterData.appConfig.ad_freereward_time_count - Master.player.data.viewdAdverts > 0)
            {
                videoButton.interactable = true;
                videoButton.alpha = 1;
                if (AdLauncher.actualReward.currency == GameMaster.GameCurrencies.pearls)
                {
                    buttonCurrencyImage.sprite = Master.game.currency[(int)GameMaster.GameCurrencies.pearls].icon;
                    playAdLabel.text = GameDictionary.GetText("not_enough_pop_pearl");
                }
                else
                {
                    buttonCurrencyImage.sprite = Master.game.currency[(int)GameMaster.GameCurrencies.hearts].icon;
                    playAdLabel.text = GameDictionary.GetText("not_enough_pop_hearts");
                }
            }
            else
            {
                videoButton.interactable = false;
                videoButton.alpha = 0;
            }
        }
    }

    [Serializable]
    public class BoxWithImage : MessageBoxPop
    {
        public TextMeshProUGUI foundsLabel;
        public Text fishName;
        public RawImage fishIcon;

        /// <summary>
        /// Only currency[0] is displayed, so a non-null array must have at least one entry. When
        /// currency is null, the label keeps whatever text it had from a previous Setup.
        /// </summary>
        public void Setup(int _fishId, Details.CurrencyData[] currency)
        {
            fishIcon.texture = GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals[_fishId].shop.icon);

            fishName.text = MasterData.game.animals[_fishId].name;

            if (currency != null)
            {
                // Pearls get sprite 1 in white and every other currency sprite 0 in red; the count
                // uses n0 grouping.
                foundsLabel.text = ($"<sprite={(currency[0].currency.currency == GameMaster.GameCurrencies.pearls ? "1" : "0")}> {currency[0].count.ToString("n0")}");

                foundsLabel.color = currency[0].currency.currency == GameMaster.GameCurrencies.pearls ? Color.white : Color.red;
            }
        }
    }

    [Serializable]
    public class BoxWithoutImage : MessageBoxPop
    {
        public Text header;
        public TextMeshProUGUI foundsLabel;
        public Text longLabel;

        /// <summary>
        /// The header is upper-cased, so headerText must not be null. Without currency, the amount
        /// label is hidden and aditionalText, if non-empty, is shown in longLabel instead.
        /// </summary>
        public void Setup(int _fishId, Details.CurrencyData[] currency, string headerText, string aditionalText = "")
        {
            header.text = headerText.ToUpper();

            if (currency != null)
            {
                foundsLabel.text = ($"<sprite={(currency[0].currency.currency == GameMaster.GameCurrencies.pearls ? "1" : "0")}> {currency[0].count.ToString("n0")}");

                foundsLabel.color = currency[0].currency.currency == GameMaster.GameCurrencies.pearls ? Color.white : Color.red;
            }
            else
            {
                if (aditionalText != "")
                {
                    longLabel.text = aditionalText;
                    longLabel.gameObject.SetActive(true);
                }
                foundsLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Restores the default layout (long label off, amount label on) so the next Setup starts
        /// from the same state whichever branch ran before.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            longLabel.gameObject.SetActive(false);
            foundsLabel.gameObject.SetActive(true);
        }
    }

    [Serializable]
    public class CurrencyChangeStruct : MessageBoxPop
    {
        public Text titleText;
        public TextMeshProUGUI currencyChangeText;

        /// <summary>
        /// Each currency fills a fixed slot (hearts, pearls, xp) whatever its order in the array,
        /// and a repeated currency keeps only its last amount. For example, [xp 50, hearts 10]
        /// gives hearts tab xp. currencies must not be null.
        /// </summary>
        public void SetUp(string title, Details.CurrencyData[] currencies)
        {
            titleText.text = title;
            string[] currencyStrings = new string[3] { "", "", ""};
            for (int i = 0; i < currencies.Length; i++)
            {
                switch (currencies[i].currency.currency)
                {
                    case GameMaster.GameCurrencies.hearts:
                        currencyStrings[0] = GetRewardCurrency(currencies[i].count, GameMaster.GameCurrencies.hearts);
                        break;
                    case GameMaster.GameCurrencies.xp:
                        currencyStrings[2] = GetRewardCurrency(currencies[i].count, GameMaster.GameCurrencies.xp);
                        break;
                    case GameMaster.GameCurrencies.pearls:
                        currencyStrings[1] = GetRewardCurrency(currencies[i].count, GameMaster.GameCurrencies.pearls);
                        break;
                    default:
                        break;
                }
            }
            // Same joining rule as GoalRewardStruct: the non-empty slots are separated by tabs,
            // and with at most one non-empty slot the texts are simply concatenated.
            if (currencyStrings[0] != "" && currencyStrings[1] != "" && currencyStrings[2] != "")
                currencyChangeText.text = currencyStrings[0] + "\t" + currencyStrings[1] + "\t" + currencyStrings[2];
            else
            if (currencyStrings[0] != "" && currencyStrings[1] != "")
                currencyChangeText.text = ($"{currencyStrings[0]}\t{currencyStrings[1]}");
            else
                if (currencyStrings[0] != "" && currencyStrings[2] != "")
                currencyChangeText.text = ($"{currencyStrings[0]}\t{currencyStrings[2]}");
            else
                    if (currencyStrings[1] != "" && currencyStrings[2] != "")
                currencyChangeText.text = ($"{currencyStrings[1]}\t{currencyStrings[2]}");
            else
                currencyChangeText.text = ($"{currencyStrings[0]}{currencyStrings[1]}{currencyStrings[2]}");
        }
    }
    #endregion

    #region Queue

    /// <summary>
    /// Popups waiting to be shown; element 0 is the one on screen, and entries are removed by
    /// MessageBoxHide or cleared by MessageBoxHideAndSkip.
    /// </summary>
    public List<MessageBoxPop> messageBoxPops = new List<MessageBoxPop>();
    #endregion

    /// <summary>
    /// Registers a scene-placed copy as the singleton before the base start-up runs.
    /// </summary>
    public override void Start()
    {
        instance = this;
        base.Start();
    }

    /// <summary>
    /// Removes every entry of this view's name from viewControllersCurrentlyOn, because
    /// AnimatedShow adds one entry per show, then hides through the base class.
    /// </summary>
    public override void AlphaAnimationHide()
    {
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        while (UIMasterGamePlay.instance.viewControllersCurrentlyOn.Contains(name))
        {
            UIMasterGamePlay.instance.viewControllersCurrentlyOn.Remove(name);
        }

        base.Hide();
    }

    /// <summary>
    /// Brings the view to the front and registers it as open before animating it in.
    /// </summary>
    public override void AnimatedShow(TweenTypes tweenType, float speed = 1)
    {
        BringToFront();

        UIMasterGamePlay.instance.viewControllersCurrentlyOn.Add(name);

        Animate(tweenType, speed, false);

        Show();
    }

    /// <summary>
    /// Returns an empty string for zero so callers can drop that currency from the line. Otherwise
    /// it builds a sprite tag plus a coloured amount, e.g. 30 hearts gives "&lt;sprite=0&gt;
    /// &lt;color=#ff0000&gt;30&lt;/color&gt;".
    /// </summary>
    static string GetRewardCurrency(int ammount, GameMaster.GameCurrencies currency)
    {
        if (ammount == 0)
            return string.Empty;

        int currencySpriteID = -1;
        string colortext = string.Empty;
        switch (currency)
        {
            case GameMaster.GameCurrencies.hearts:
                currencySpriteID = 0;
                colortext = "<color=#ff0000>";
                break;
            case GameMaster.GameCurrencies.pearls:
                currencySpriteID = 1;
                colortext = "<color=#ffffff>";
                break;
            case GameMaster.GameCurrencies.xp:
                currencySpriteID = 2;
                colortext = "<color=#F8398FFF>";
                break;
            default:
                break;
        }

        return $"<sprite={currencySpriteID}> {colortext}{ammount}</color>";
    }

    static string GetCurrencyChange(int ammount, GameMaster.GameCurrencies currency)
    {
        if (ammount == 0)
            return string.Empty;

        int currencySpriteID = -1;
        string colortext = string.Empty;
        switch (currency)
        {
            case GameMaster.GameCurrencies.hearts:
                currencySpriteID = 0;
                colortext = "<color=#ff0000>";
                break;
            case GameMaster.GameCurrencies.pearls:
                currencySpriteID = 1;
                colortext = "<color=#ffffff>";
                break;
            case GameMaster.GameCurrencies.xp:
                currencySpriteID = 2;
                colortext = "<color=#F8398FFF>";
                break;
            default:
                break;
        }

        return $"{(ammount >= 0 ? colortext + "+" : colortext + "-")}<sprite={currencySpriteID}>{ammount}</color>";
    }

    /// <summary>
    /// Hides the given popup and removes it from the queue. If more remain, the next one is shown
    /// directly, and its Show rebinds the callbacks while the view stays visible; otherwise the
    /// whole view fades out.
    /// </summary>
    public void MessageBoxHide(MessageBoxPop messageBoxPop)
    {
        messageBoxPop.Hide();

        messageBoxPops.Remove(messageBoxPop);

        if (messageBoxPops.Count > 0)
        {
            messageBoxPops[0].Show();
        }
        else
        {
            AlphaAnimationHide();
        }
    }

    /// <summary>
    /// Drops every queued popup without showing it, so callbacks of popups still waiting never run.
    /// </summary>
    public void MessageBoxHideAndSkip(MessageBoxPop messageBoxPop)
    {
        messageBoxPop.Hide();

        messageBoxPops.Clear();

        AlphaAnimationHide();
    }

    /// <summary>
    /// The callbacks are only captured here; the closure assigns them to the shared fields when the
    /// popup's Show runs. Only the first queued popup is shown and the view faded in, so a goal
    /// reward queued during a level-up appears after the level-up closes. Each panel keeps one
    /// setButtons, so queuing the same panel again replaces the callbacks it will apply.
    /// </summary>
    public void ShowPop(MessageBoxPop messageBoxPop, GameObject buttonsParent = null, Action _onYes = null, Action _onNo = null, Action _onGoToMenu = null, Action _onAd = null)
    {
        if (buttonsParent != null)
        {
            messageBoxPop.buttonsParent = buttonsParent;
        }

        messageBoxPop.setButtons = () =>
        {
            onYes = _onYes;
            onNo = _onNo;
            onGoToMenu = _onGoToMenu;
            onAd = _onAd;
        };

        messageBoxPops.Add(messageBoxPop);

        if (messageBoxPops.Count == 1)
        {
            messageBoxPop.Show();

            AlphaAnimationShow();
        }
    }

    #region OnClick
    /// <summary>
    /// The callback runs before the front popup is closed. A popup queued by that callback lands
    /// behind the current one and is shown by MessageBoxHide, e.g. RestoreHealth's failure path
    /// queues NotEnough and it appears next.
    /// </summary>
    public void OnClick(int id)
    {
        switch ((ClickActionType)id)
        {
            case ClickActionType.yesbutton:
                {
                    if (onYes != null)
                        onYes();
                }
                break;
            case ClickActionType.nobutton:
                {
                    if (onNo != null)
                        onNo();
                }
                break;
            case ClickActionType.showAd:
                {
                    // The ad is launched before the caller's onAd runs.
                    ShowAd();
                    if (onAd != null)
                        onAd();
                }
                break;
            case ClickActionType.goToMenu:
                {
                    if (onGoToMenu != null)
                        onGoToMenu();

                    // A menu click closes the front popup and discards the rest of the queue
                    // instead of showing the next popup; this and the final MessageBoxHide assume
                    // a popup is on screen.
                    MessageBoxHideAndSkip(messageBoxPops[0]);

                    return;
                }
            default:
                break;
        }

        MessageBoxHide(messageBoxPops[0]);
    }

    /// <summary>
    /// The reward currency is pearls when the ad's current reward is pearls and hearts otherwise,
    /// and its amount comes from AdLauncher.actualReward. The array is built before the ad starts
    /// so the reward popup shows that amount.
    /// </summary>
    private void ShowAd()
    {
        GameMaster.GameCurrency currency = AdLauncher.actualReward.currency == GameMaster.GameCurrencies.pearls ? Master.game.currency[(int)GameMaster.GameCurrencies.pearls] : Master.game.currency[(int)GameMaster.GameCurrencies.hearts];

        Details.CurrencyData[] currencyData = new Details.CurrencyData[]
        {
            new Details.CurrencyData(AdLauncher.actualReward.amount, currency)
        };



        // The last callback blocks input on the gameplay view while the ad runs, the first
        // restores it however the ad ends, and the second, for an ad watched to the end, queues a
        // reward pop with only an Ok button.
        AdLauncher.ShowWaterfall(Master.data.gameData.appConfig.aob_reeftop_zone_id, () =>
        {
            UIGamePlayViewController.instance.canvasGroup.interactable = true;
            UIGamePlayViewController.instance.canvasGroup.blocksRaycasts = true;
        }, () =>
        {
            // Queues an Ok-only CurrencyChange popup with the earned amount, then plays the
            // matching sound and emits as many particles as the reward amount.
            instance.CurrencyChange(currency.currency == GameMaster.GameCurrencies.pearls ? GameDictionary.GetText("adreward_pearls_earned_message") : GameDictionary.GetText("adreward_hearts_earned_message"), currencyData, null, false);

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

            // These controllers are null-checked because they may not have been created when the
            // ad completes.
            if (UIAppPurchaseStoreController.instance != null)
            {
                UIAppPurchaseStoreController.instance.RefreshTutorialCell();
            }

            if (UIDailyRewardController.instance != null)
            {
                UIDailyRewardController.instance.RefreshTutorialCell();
            }
        }, () =>
        {
            UIGamePlayViewController.instance.canvasGroup.interactable = false;
            UIGamePlayViewController.instance.canvasGroup.blocksRaycasts = false;
        }, AdLauncher.actualReward);
    }
    #endregion

    #region Show CurrencyChange
    /// <summary>
    /// onYes is only attached when yesOrNo is true; the Ok variant closes without a yes callback.
    /// </summary>
    public void CurrencyChange(string title, Details.CurrencyData[] currencies, Action onYes = null, bool yesOrNo = false)
    {
        currencyChange.SetUp(title, currencies);
        if (yesOrNo)
            ShowPop(currencyChange, YesOrNoParent, onYes);
        else
            ShowPop(currencyChange, OkParent);
    }
    #endregion

    /// <summary>
    /// The small window is used when no fish were unlocked and the big one otherwise. The click
    /// action is passed as onGoToMenu, so confirming clears the rest of the queue.
    /// </summary>
    public void ShowLvlUp()
    {
        Action onClick = () =>
        {
            // From gameplay it goes to the menu and from the shop it refreshes the shop. Any other
            // screen is destroyed if it was loaded from memory, otherwise faded out, before going
            // to the menu.
            if (UIMasterGamePlay.instance.uICurrentlyOn == UIGamePlayViewController.instance.gameObject)
            {
                UIGamePlayViewController.instance.GoToMenu();
            }
            else if (UIMasterGamePlay.instance.uICurrentlyOn == UIShopController.instance.gameObject)
            {
                UIShopController.instance.RefreshShop();
            }
            else
            {
                if (UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().loadedFromMemory)
                {
                    UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().ScreenDestroy();
                }
                else
                {
                    UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().AlphaAnimationHide();
                }

                UIGamePlayViewController.instance.GoToMenu();
            }
            // The shop is faded in after every branch, so a level-up always ends on the shop.
            UIShopController.instance.AlphaAnimationShow();
        };

        int[] unlockedFishesID = Master.player.GetUnlockedFishesID();

        if (unlockedFishesID.Length == 0)
        {
            smallLvlWindow.SetUp(unlockedFishesID);
            ShowPop(smallLvlWindow, null, null, null, onClick);
        }
        else
        {
            bigLvlWindow.SetUp(unlockedFishesID);
            ShowPop(bigLvlWindow, null, null, null, onClick);
        }
    }

    #region Show YesOrNo
    /// <summary>
    /// details.Text becomes the header only for the image-less panel; the image panel shows the
    /// animal at details.fishId.
    /// </summary>
    public void YesOrNo(Details details, Action OnYesClick = null, Action OnNoClick = null)
    {
        if (details.boxWithImage)
        {
            boxWithImage.Setup(details.fishId, details.currency);
            ShowPop(boxWithImage, YesOrNoParent, OnYesClick, OnNoClick);
        }
        else
        {
            boxWithoutImage.Setup(details.fishId, details.currency, details.Text, details.aditionalText);
            ShowPop(boxWithoutImage, YesOrNoParent, OnYesClick, OnNoClick);
        }
    }

    /// <summary>
    /// Uses the shared Yes/No buttons; only a yes press runs onYes, and either press closes the
    /// popup.
    /// </summary>
    public void ResetDataPop(Action onYes)
    {
        resetData.SetUp();
        ShowPop(resetData, YesOrNoParent, onYes);
    }

    public void ShowNotifyInfo(Action onYes, Action onNo)
    {
        AlphaAnimationHide();

    }
    #endregion

    #region Show Ok
    /// <summary>
    /// For the image-less panel, the long label text comes from addtionalText rather than
    /// details.aditionalText.
    /// </summary>
    public void Ok(Details details, Action OnOkClick = null, string addtionalText = "")
    {
        if (details.boxWithImage)
        {
            boxWithImage.Setup(details.fishId, details.currency);
            ShowPop(boxWithImage, OkParent, OnOkClick);
        }
        else
        {
            boxWithoutImage.Setup(details.fishId, details.currency, details.Text, addtionalText);
            ShowPop(boxWithoutImage, OkParent, OnOkClick);
        }
    }
    #endregion

    #region Show NotEnough
    /// <summary>
    /// Uses its own NotEnoughButtons group; onNo simply closes this popup, while _onAd runs after
    /// the ad launch in OnClick.
    /// </summary>
    public void NotEnough(GameMaster.GameCurrency currency, int ammount, Action _onYes, Action _onNo = null, Action _onAd = null)
    {
        notEnough.SetUp(currency, ammount);
        // The buy action is passed as onGoToMenu, so confirming clears the whole queue.
        ShowPop(notEnough, NotEnoughButtons, null, _onNo, _onYes, _onAd);
    }
    #endregion

    #region Show RestoreHealth
    /// <summary>
    /// The yes action hides the shared Yes/No group and tries the purchase through
    /// GameMaster.shop.RestoreHealth. A false result queues a NotEnough popup for pearls with the
    /// same price; that popup is shown next because OnClick closes the current popup after this
    /// action returns.
    /// </summary>
    public void RestoreHealth(int price)
    {
        restoreHealth.SetUp(price);

        Action onYES = () =>
        {
            YesOrNoParent.SetActive(false);

            if (!GameMaster.shop.RestoreHealth())
            {
                NotEnough(Master.game.currency[(int)GameMaster.GameCurrencies.pearls], price, () =>
                {
                    UIGamePlayViewController.instance.GoToMenu();
                    UIMasterGamePlay.instance.LaunchAppPurchaseViewController();
                }, () =>
                {

                }, () =>
                {
                    UIGamePlayViewController.instance.GoToMenu();
                });
            }
            else
            {
                // The negative price is passed as the particle amount for the pearls spent.
                UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, -price, instance.rectTransform.position);
            }


        };

        ShowPop(restoreHealth, YesOrNoParent, onYES);
    }
    #endregion

    #region Show GoalRewards
    /// <summary>
    /// The sound plays at once even when the popup is queued behind another. A null buttonsParent
    /// keeps whichever button group the panel was last given.
    /// </summary>
    public void GoalReward(Goal goal, Action onClick = null)
    {
        Audio.instance.PlayClip(GameResources.SoundsResources.goalAchievedSound);

        goalReward.SetUp(goal);
        ShowPop(goalReward, null, onClick);
    }
    #endregion

    #region Show CollectionRewards
    /// <summary>
    /// Sound and xp particles fire immediately, sized by the species' discover bonus, while the
    /// popup itself may still wait in the queue.
    /// </summary>
    public void CollectionsReward(int discoveredSpeciesId, Action onClick = null)
    {
        Audio.instance.PlayClip(GameResources.SoundsResources.goalAchievedSound);

        UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsXP, Master.data.gameData.animals[discoveredSpeciesId].game.discoverBonus, instance.rectTransform.position);

        collectionsReward.SetUp(discoveredSpeciesId);
        ShowPop(collectionsReward, null, null, null, onClick);
    }
    #endregion

    /// <summary>
    /// No button group is passed, so only the panel's own buttons become active.
    /// </summary>
    public void ShowSellWindow(int price, int gain, string header, Action onYes, Action onNo)
    {
        sellWindow.SetUp(header, price, gain);
        ShowPop(sellWindow, null, onYes, onNo);
    }
}

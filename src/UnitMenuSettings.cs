/*
 * Drives one unit card in the menus: Init fills names, rarity colours, stats and progress bars,
 * wires the play, upgrade, try and unit buttons for the chosen InitType, builds the 3D skin models
 * once, and shows the saved skin. SetVariableData is shared by Init and RefreshData; it computes
 * the texts and bars and sets isUpgradeable, which the unit-selection button setup then reads.
 * SetSkin and ChangeSkinButton switch between the built models and save a skin choice only when it
 * is not a preview. PlayLevelUpAnimation runs a tween sequence that swaps in the new level number
 * and then rebuilds or refreshes the card. Deinitialize destroys the models so the next Init
 * builds them again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using I2.Loc;

/// <summary>
/// A MonoBehaviour on one card; Init may run many times on the same instance, so button listeners
/// are cleared before being added, and models, scalePlayed and previewSkinIndex carry over between
/// calls.
/// </summary>
public class UnitMenuSettings : MonoBehaviour
{
    //references
    [Header("UI References")]
    public Button unitButton;
    public Button upgradeButton;
    public Button playButton;
    public Button tryButton;
    public Image cardBackground;
    public Image nameBackground;
    public GameObject lockGO;
    public GameObject timerGO;
    public Timer timer;
    public TextMessageNotSingleton messageText;
    public TweenScale redCornerScale;
    public TweenScale levelTextScale;
    public TweenAlpha levelTextAlpha;
    public TweenScale playButtonScaleX;
    public TweenScale playButtonScaleY;
    public TweenPosition glareEffect;
    public Material queueMaterial;
    public TweenScale mainScale;

    [Header("UnitSelection screen references")]
    public GameObject ussStatsBG;
    public GameObject ussStats;
    public GameObject ussAttackGO;
    public GameObject ussHealthGO;
    public GameObject ussCardsGO;
    public GameObject ussExpGO;
    public RectTransform ussCardsProgress;
    public RectTransform ussExpProgress;
    public Image ussCardsProgressImage;
    public Image ussExpProgressImage;
    public Image ussCardsImage;
    public Image ussExpImage;
    public Image ussLevelBadgeImage;
    public Image ussCardsButtonImage;
    public Image ussCardsButtonInnerImage;
    public Image ussExpButtonImage;
    public Image ussExpButtonInnerImage;
    public Text ussAttackValue;
    public Text ussHealthValue;
    public Text ussCardsValue;
    public Text ussExpValue;
    public HorizontalLayoutGroup playUpgradeGroup;

    [Header("Upgrade screen references")]
    public GameObject usGO;
    public GameObject usSkinButtons;
    public GameObject usBuyWithCoinsGO;
    public GameObject usBuyWithGemsGO;
    public GameObject usBuyGemsSpeedupGO;
    public GameObject usUpgradingGO;
    public GameObject usNotEnoughExpGO;
    public GameObject usNotEnoughCardsGO;
    public GameObject usCombo1LockGO;
    public GameObject usCombo2LockGO;
    public GameObject usCombo1StatsGO;
    public GameObject usCombo2StatsGO;
    public Text usSkinText;
    public Text usShieldText;
    public Text usBuyWithCoinsValue;
    public Text usBuyWithCoinsTimerValue;
    public Text usNotEnoughCardsValue;
    public Text usNotEnoughExpValue;
    public Text usBuyWithGemsValue;
    public Text usBuyWithGemsSpeedValue;
    public Text usToLevelTitle;
    public Text usToLevelValue;
    public Text usToLevelCoins;
    public Text usToLevelGems;
    public Timer usUpgradingTimer;
    public Button usUpgradeWithCoins;
    public Button usUpgradeWithGems;
    public Button usUpgradeWithGemsInstant;
    public Button usUpgradeWithGemsNoExp;
    public Button usCombo1;
    public Button usCombo2;
    public RectTransform usNotEnoughCardsProgress;
    public RectTransform usNotEnoughExpProgress;
    public Image usCombo1Image;
    public Image usCombo1BadgeBGImage;
    public Image usCombo1BadgeImage;
    public Text usCombo1AttackText;
    public Text usCombo1CooldownText;
    public Text usCombo1LockText;
    public Image usCombo2Image;
    public Image usCombo2BadgeBGImage;
    public Image usCombo2BadgeImage;
    public Text usCombo2AttackText;
    public Text usCombo2CooldownText;
    public Text usCombo2LockText;
    public Text usNoExpGemCostText;
    public Text usAttackValue;
    public Text usHealthValue;
    public TweenScale usAttackScale;
    public TweenScale usHealthScale;
    public TweenScale usCombo1Scale;
    public TweenScale usCombo2Scale;
    public Material combo1QueueMaterial;
    public Material combo2QueueMaterial;

    [Header("UI Text to color references")]
    public Text unitNameText;
    public Text rarityText;
    public Text levelText;
    public Text levelNameText;
    public Text cardsText;
    public Text expText;
    public Text ussLevelBadgeText;

    [Header("Model references")]
    public Transform modelParent;
    public Material modelMaterial;
    public RuntimeAnimatorController idleController;
    public RuntimeAnimatorController idleSkinnyController;

    [Header("Data")]
    public UnitData unitData;
    
    /// <summary>
    /// Read by the button listeners when they are clicked, not when Init runs, so it only has to be
    /// set before the first click.
    /// </summary>
    public UnitSelectionScreen selectionScreen { get; set; }
    private Rect screenRect;
    private RectTransform rectTransform;
    private Camera mainCamera;
    private CharacterIdleManager myIdleManager;
    /// <summary>
    /// One transform per skin, taken from the unit prefab's skinParents; the list index is the skin
    /// index used by SetSkin and the skin popup.
    /// </summary>
    private List<Transform> models = new List<Transform>();
    private SkinnedMeshRenderer myRenderer;
    /// <summary>
    /// True while a locked skin is on show; it stops SetSkin from saving that skin as the unit's
    /// choice.
    /// </summary>
    private bool isPreviewingSkin;
    /// <summary>
    /// Written by SetVariableData and read by Init to decide whether the upgrade button appears
    /// next to play.
    /// </summary>
    private bool isUpgradeable;
    /// <summary>
    /// Makes the upgrade-screen move and shrink of modelParent happen once per instance, since
    /// repeated Inits would otherwise keep adding the offset and scale.
    /// </summary>
    private bool scalePlayed;
    private Coroutine levelUpAnimCoroutine;
    /// <summary>
    /// Index of the skin now shown; ChangeSkinButton steps on from it, and -1 means none is shown
    /// yet.
    /// </summary>
    private int previewSkinIndex = -1;

    public CharacterIdleManager MyIdleManager
    {
        get{ return myIdleManager; }
    }

    /// <summary>
    /// Chooses which parts of the card Init and SetVariableData fill in and which buttons get
    /// wired.
    /// </summary>
    public enum InitType
    {
        unitSelection,
        upgradeScreen,
        afterscreen,
        chestOpen,
        challenge
    }

    /// <summary>
    /// tryMe only matters for a locked unit on the selection screen, where it shows the try button.
    /// Steps run in order: texts, SetVariableData (which sets isUpgradeable), colours, per-type
    /// button setup, the locked-unit tap hint, model building, and last SetSkin, which needs lockGO
    /// already set.
    /// </summary>
    public void Init(UnitData data, InitType type, bool tryMe = false)
    {
        if (messageText != null)
        {
            // Stretches the message's parent over its whole parent and pulls it 300 units toward
            // the camera on z.
            RectTransform rt = messageText.transform.parent.GetComponent<RectTransform>();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.anchoredPosition3D = new Vector3(0, 0, -300);
        }

        unitData = data;

        if (usSkinButtons)
        {
            usSkinButtons.gameObject.SetActive(false);
        }

        unitNameText.text = unitData.unitName.ToUpper();

        // Any rarity other than Common or Rare gets the epic label.
        if (unitData.unitRarity == Rarity.Common)
        {
            rarityText.text = ScriptLocalization.Get("rarityCommon");
        }
        else if (unitData.unitRarity == Rarity.Rare)
        {
            rarityText.text = ScriptLocalization.Get("rarityRare");
        }
        else
        {
            rarityText.text = ScriptLocalization.Get("rarityEpic");
        }

        // Must come before the button setup below, because the upgrade button check reads the
        // isUpgradeable value this sets.
        SetVariableData(type);

        //set colors
        Color textColor = Color.black;
        // Colour parts are byte values divided by 255; black text and the light name background
        // are the defaults, and Rare and Epic change them.
        Color nameBackgroundColor = new Color(240f / 255, 249f / 255, 254f / 255);
        Color backgroundTextColor = Color.white;

        switch (unitData.unitRarity)
        {
            case Rarity.Common:
                backgroundTextColor = new Color(6f / 255, 154f / 255, 155f / 255);
                break;
            case Rarity.Rare:
                backgroundTextColor = new Color(60f / 255, 35f / 255, 17f / 255);
                nameBackgroundColor = new Color(255f / 255, 231f / 255, 39f / 255);
                break;
            case Rarity.Epic:
                textColor = Color.white;
                backgroundTextColor = Color.white;
                nameBackgroundColor = new Color(207f / 255, 86f / 255, 160f / 255);
                break;
        }

        unitNameText.color = textColor;
        rarityText.color = textColor;
        levelNameText.color = textColor;
        nameBackground.color = nameBackgroundColor;

        // Set when an upgrade timer is started; it later keeps the skin buttons hidden while an
        // upgrade runs.
        bool startTimerGO = false;
        lockGO.SetActive(false);

        // The upgrade panel is off by default and only the upgradeScreen branch turns it on again.
        usGO.SetActive(false);

        if (type == InitType.unitSelection)
        {
            // The sprite name is the rarity enum name plus "Stand", so a Rare unit loads
            // "RareStand" from Resources.
            cardBackground.sprite = (Sprite)Resources.Load(unitData.unitRarity.ToString() + "Stand", typeof(Sprite));

            // A unit counts as owned when it has any cards or is above level 1; otherwise the else
            // branch shows it locked.
            if (data.cards > 0 || data.Level > 1)
            {
                // Online setup: unit and upgrade buttons both blur, select the unit, open the
                // upgrade screen and play a tap sound, and play selects the unit and starts the
                // game.
                if (!Singleton<GameSettings>.Instance.isLocalGameOnly)
                {
                    unitButton.onClick.RemoveAllListeners();
                    unitButton.onClick.AddListener(() => { Singleton<UIScreenController>.Instance.SetBlur(true, Singleton<UIScreenController>.Instance.GetScreen<UpgradeScreen>(UIScreenType.UpgradeScreen).blurImage); });
                    unitButton.onClick.AddListener(() => { selectionScreen.SelectUnit(unitData.uniqueID); });
                    unitButton.onClick.AddListener(() => { Singleton<UIScreenController>.Instance.SwitchToScreen(UIScreenType.UpgradeScreen); });
                    unitButton.onClick.AddListener(() => { Singleton<AudioManager>.Instance.PlayEffect(Singleton<AudioMenu>.Instance.buttonTap, false); });

                    upgradeButton.onClick.RemoveAllListeners();
                    upgradeButton.onClick.AddListener(() => { Singleton<UIScreenController>.Instance.SetBlur(true, Singleton<UIScreenController>.Instance.GetScreen<UpgradeScreen>(UIScreenType.UpgradeScreen).blurImage); });
                    upgradeButton.onClick.AddListener(() => { selectionScreen.SelectUnit(unitData.uniqueID); });
                    upgradeButton.onClick.AddListener(() => { Singleton<UIScreenController>.Instance.SwitchToScreen(UIScreenType.UpgradeScreen); });
                    upgradeButton.onClick.AddListener(() => { Singleton<AudioManager>.Instance.PlayEffect(Singleton<AudioMenu>.Instance.buttonTap, false); });

                    playButton.onClick.RemoveAllListeners();
                    playButton.onClick.AddListener(() => { selectionScreen.SelectUnit(unitData.uniqueID); });
                    playButton.onClick.AddListener(() => { selectionScreen.GoToGame(); });
                    playButton.onClick.AddListener(() => { Singleton<AudioManager>.Instance.PlayEffect(Singleton<AudioMenu>.Instance.buttonPlay, false); });
                    playButton.gameObject.SetActive(true);

                    // Added only while the flag is false: the first play press sets the flag,
                    // marks saved states as changed and saves, which also ends the pulse that
                    // Update plays.
                    if (!Singleton<GameSettings>.Instance.saveData.playPressedAtLeastOnce)
                    {
                        playButton.onClick.AddListener(() => 
                            { 
                                Singleton<GameSettings>.Instance.saveData.playPressedAtLeastOnce = true;
                                Singleton<GameSettings>.Instance.shouldUpdateSavedStates = true;
                                Singleton<GameSettings>.Instance.SaveAll(); 
                            });
                    }

                    // The upgrade button shows only when the cards are full and play has been
                    // pressed before; the group's side padding is set to 0 to fit it next to play.
                    if (isUpgradeable && Singleton<GameSettings>.Instance.saveData.playPressedAtLeastOnce)
                    {
                        RectOffset pad = playUpgradeGroup.padding;
                        pad.left = pad.right = 0;

                        upgradeButton.gameObject.SetActive(true);
                        playUpgradeGroup.padding = pad;
                    }

                    // In single-player games play is hidden unless the selected area matches the
                    // unit's area.
                    if (!Singleton<GameSettings>.Instance.isOnlineMultiplayerGame && !Singleton<GameSettings>.Instance.isLocalMultiplayerGame && Singleton<GameSettings>.Instance.selectedArea != unitData.area)
                    {
                        playButton.gameObject.SetActive(false);
                    }

                    // Local multiplayer hides upgrading and makes the card not tappable.
                    if (Singleton<GameSettings>.Instance.isLocalMultiplayerGame)
                    {
                        upgradeButton.gameObject.SetActive(false);
                        unitButton.interactable = false;
                    }

                    // An upgrade is running when both newLevel and upgradeCompleteTime are above
                    // 0: the countdown shows and play and upgrade are hidden.
                    if (data.newLevel > 0 && data.upgradeCompleteTime > 0)
                    {
                        timerGO.SetActive(true);
                        upgradeButton.gameObject.SetActive(false);
                        ConfigureTimer();
                        playButton.gameObject.SetActive(false);
                        startTimerGO = true;
                    }
                    else
                    {
                        timerGO.SetActive(false);
                    }
                }
                else
                {
                    // Local-only games turn off the card button and the upgrade button; only play
                    // is wired.
                    unitButton.enabled = false;
                    upgradeButton.gameObject.SetActive(false);

                    playButton.onClick.RemoveAllListeners();
                    playButton.onClick.AddListener(() => { selectionScreen.SelectUnit(unitData.uniqueID); });
                    playButton.onClick.AddListener(() => { selectionScreen.GoToGame(); });
                    playButton.onClick.AddListener(() => { Singleton<AudioManager>.Instance.PlayEffect(Singleton<AudioMenu>.Instance.buttonPlay, false); });
                    playButton.gameObject.SetActive(true);
                }
            }
            else
            {
                // Locked unit: no play, upgrade or card progress, just the lock icon.
                unitButton.enabled = false;
                upgradeButton.gameObject.SetActive(false);
                playButton.gameObject.SetActive(false);
                lockGO.SetActive(true);

                ussCardsGO.SetActive(false);
                ussExpGO.SetActive(false);

                // The try button drops the listeners of an earlier Init before adding its own.
                if (tryMe)
                {
                    tryButton.gameObject.SetActive(true);
                    tryButton.onClick.RemoveAllListeners();
                    tryButton.onClick.AddListener(() => { selectionScreen.SelectUnit(unitData.uniqueID); });
                    tryButton.onClick.AddListener(() => { selectionScreen.ShowAdBeforeGame(); });
                    tryButton.onClick.AddListener(() => { Singleton<AudioManager>.Instance.PlayEffect(Singleton<AudioMenu>.Instance.buttonPlay, false); });
                }
            }
        }
        else if (type == InitType.upgradeScreen)
        {
            // The upgrade-screen layout moves the model up 100 units and scales it to 85%, once
            // per instance.
            if (!scalePlayed)
            {
                scalePlayed = true;
                mainScale.PlayForward();
                modelParent.localPosition += new Vector3(0, 100, 0);
                modelParent.localScale *= 0.85f;
            }

            // Same running-upgrade test as on the selection screen, using the upgrade screen's own
            // timer.
            if (data.newLevel > 0 && data.upgradeCompleteTime > 0)
            {
                usUpgradingGO.SetActive(true);
                ConfigureUSTimer();
                playButton.gameObject.SetActive(false);
                startTimerGO = true;
            }
            else
            {
                usUpgradingGO.SetActive(false);
            }

            usGO.SetActive(true);
            ussStats.SetActive(false);
            ussStatsBG.SetActive(false);
            playUpgradeGroup.gameObject.SetActive(false);

            // The tutorial flag is cleared at once so this runs once; the tutorial step, if found
            // by path, is pointed at the coin upgrade button.
            if (Singleton<GameSettings>.Instance.activeUpgradeScreenTutorial)
            {
                Singleton<GameSettings>.Instance.activeUpgradeScreenTutorial = false;

                GameObject utu = GameObject.Find("Canvas/Tutorial/UpgradeScreenStep");
                if (utu)
                {
                    UIFollow uif = utu.GetComponent<UIFollow>();
                    if (uif)
                    {
                        uif.objectToFollow = usUpgradeWithCoins.transform;
                    }
                }
            }
        }
        else if (type == InitType.afterscreen)
        {
            // After-screen cards show only stats, with no play, upgrade or countdown.
            playUpgradeGroup.gameObject.SetActive(false);
            usUpgradingGO.SetActive(false);
        }
        else if (type == InitType.challenge)
        {
            // Challenge cards only rewire play; other buttons keep their earlier state.
            playButton.onClick.RemoveAllListeners();
            playButton.onClick.AddListener(() => { selectionScreen.SelectUnit(unitData.uniqueID); });
            playButton.onClick.AddListener(() => { selectionScreen.GoToGame(); });
            playButton.onClick.AddListener(() => { Singleton<AudioManager>.Instance.PlayEffect(Singleton<AudioMenu>.Instance.buttonPlay, false); });
        }

        // Locked units still take taps so they can show the chest-unlock hint; the listeners of
        // an earlier Init are dropped first.
        if (data.Level == 1 && data.cards == 0 && messageText != null && !Singleton<GameSettings>.Instance.isLocalGameOnly)
        {
            // Turns the button back on, since the locked branch above disables it.
            unitButton.enabled = true;
            unitButton.onClick.RemoveAllListeners();
            unitButton.onClick.AddListener(() => { ShowUnlockFromChestText(); });
        }
        
        //skin stuff
        Transform modelObject = (Transform)Resources.Load("Units/" + unitData.prefab, typeof(Transform));
        // Falls back to a fixed prefab and logs an error so the card still has a model.
        if (modelObject == null)
        {
            modelObject = (Transform)Resources.Load("Units/Medium/Jordan", typeof(Transform));
            Debug.LogError(unitData.prefab + " model cannot be loaded. Please check if it exists. (Using Jordan instead)");
        }

        // Models are built only on the first Init after creation or Deinitialize; later Inits
        // reuse them.
        if (models.Count == 0)
        {
            // The whole prefab is created only to take its skin parents and combo clips; its root
            // is destroyed below.
            Transform tr = Instantiate(modelObject, Vector3.zero, Quaternion.identity) as Transform;
            BaseUnit unit = tr.GetComponent<BaseUnit>();

            for (int i = 0; i < unit.skinParents.Length; i++)
            {
                Transform model = unit.skinParents[i].transform;
                // Passing false keeps the skin's local position, rotation and scale under
                // modelParent. Each skin gets its own Animator, combo receiver and idle manager,
                // and its whole tree is put on layer 5.
                model.SetParent(modelParent, false);
                model.gameObject.AddComponent<Animator>();
                model.gameObject.AddComponent<DummyComboReceiver>();
                model.gameObject.AddComponent<CharacterIdleManager>();
                Functions.SetLayerRecursive(model, 5);
                models.Add(model);
            }

            // Copies the first comboClips.Length clips, two with the default array, from the
            // prefab's combo set.
            for (int i = 0; i < comboClips.Length; i++)
            {
                comboClips[i] = unit.combos.comboClips[i];
            }

            // The skin parents were moved out before this, so they survive while the rest of the
            // prefab instance is destroyed.
            Destroy(unit.gameObject);
        }

        // Skin buttons show only when there is more than one skin, the next screen is the upgrade
        // screen and no upgrade timer was started.
        if (models.Count > 1 && UIScreenController.IsNextScreen(UIScreenType.UpgradeScreen) && usSkinButtons && !startTimerGO)
        {
            usSkinButtons.gameObject.SetActive(true);
        }

        // Shows the saved skin; since unitData.skinIndex already matches, this call does not save
        // again.
        SetSkin(data.skinIndex);
    }

    /// <summary>
    /// Hides every model and shows the one at index. Only indices past the end are reset to 0; e.g.
    /// index 3 with 3 models shows skin 0.
    /// </summary>
    public void SetSkin(int index)
    {
        for (int i = 0; i < models.Count; i++)
        {
            models[i].gameObject.SetActive(false);
        }

        if (index >= models.Count)
        {
            index = 0;
        }
        models[index].gameObject.SetActive(true);

        if (usSkinText)
        {
            // The label shows a 1-based number, so index 0 appears as skin 1.
            usSkinText.text = string.Format(ScriptLocalization.Get("buttonSkin"), (index + 1).ToString());
        }

        myIdleManager = models[index].GetComponent<CharacterIdleManager>();

        // Unit IDs below 200 get the skinny idle controller and skinny type; others get the normal
        // controller.
        if (unitData.uniqueID < 200)
        {
            myIdleManager.SetController(idleSkinnyController);
            myIdleManager.SetSkinnyType();
        }
        else
        {
            myIdleManager.SetController(idleController);
        }

        // Idle animation runs only when the lock icon is hidden, which is why Init sets lockGO
        // before calling this.
        myIdleManager.SetActive(!lockGO.activeSelf);
        
        // Saving happens only when not previewing and the index differs: the database request, the
        // local settings and unitData all get the new index.
        if (!isPreviewingSkin && unitData.skinIndex != index)
        {
            Singleton<DatabaseHandler>.Instance.RequestSkinUpdate(unitData.uniqueID, index);
            Singleton<GameSettings>.Instance.SetUnitSkin(unitData.uniqueID, index);
            unitData.skinIndex = index;
        }

        // Recorded even for previews, so ChangeSkinButton steps on from the skin on show.
        previewSkinIndex = index;
    }

    [HideInInspector]
    public AnimationClip[] comboClips = new AnimationClip[2];
    
	void PlayUpgradeSound()
	{
		Singleton<AudioManager>.Instance.PlayEffect(Singleton<AudioMenu>.Instance.upgrade);
	}

    void ShowUnlockFromChestText()
    {
        messageText.ShowMessage(ScriptLocalization.Get("unlocksHint"));
    }

    /// <summary>
    /// Remaining time is completion time minus server time; e.g. 1000 minus 940 starts the
    /// countdown at 60.
    /// </summary>
    void ConfigureTimer()
    {
        int completeTime = unitData.upgradeCompleteTime - Singleton<TimeManager>.Instance.ServerTime;
        timerGO.SetActive(true);
        timer.Init(completeTime);
        timer.StartTimer();
    }

    /// <summary>
    /// Same remaining-time sum as ConfigureTimer, feeding the upgrade screen's timer.
    /// </summary>
    void ConfigureUSTimer()
    {
        int completeTime = unitData.upgradeCompleteTime - Singleton<TimeManager>.Instance.ServerTime;
        usUpgradingTimer.Init(completeTime);
        usUpgradingTimer.StartTimer();
    }
    
    /// <summary>
    /// progress is expected in 0 to 1; width is 24 plus 130 times it, so 0 gives 24, 0.5 gives 89
    /// and 1 gives 154.
    /// </summary>
    public void UpdateCardsProgress(float progress)
    {
        Vector2 newSize = ussCardsProgress.sizeDelta;
        newSize.x = 24f + 130f * progress;
        ussCardsProgress.sizeDelta = newSize;

        // Only exactly 1 counts as full and turns bar and button green; any other value gets the
        // blue bar and white button.
        if (progress == 1f)
        {
            Color col = new Color(42f / 255, 170f / 255, 71f / 255);
            ussCardsProgressImage.color = col;
            ussCardsButtonImage.color = col;
            ussCardsButtonInnerImage.color = Color.white;
        }
        else
        {
            ussCardsProgressImage.color = new Color(0f / 255, 147f / 255, 216f / 255);
            ussCardsButtonImage.color = Color.white;
            ussCardsButtonInnerImage.color = new Color(0f / 255, 154f / 255, 156f / 255);
        }
    }

    /// <summary>
    /// Same width and colour rules as UpdateCardsProgress, for the experience bar.
    /// </summary>
    public void UpdateExpProgress(float progress)
    {
        Vector2 newSize = ussExpProgress.sizeDelta;
        newSize.x = 24f + 130f * progress;
        ussExpProgress.sizeDelta = newSize;

        if (progress == 1f)
        {
            Color col = new Color(42f / 255, 170f / 255, 71f / 255);
            ussExpProgressImage.color = col;
            ussExpButtonImage.color = col;
            ussExpButtonInnerImage.color = Color.white;
        }
        else
        {
            ussExpProgressImage.color = new Color(0f / 255, 147f / 255, 216f / 255);
            ussExpButtonImage.color = Color.white;
            ussExpButtonInnerImage.color = new Color(0f / 255, 154f / 255, 156f / 255);
        }
    }

    /// <summary>
    /// Compares the unit against its next-level data, shows stats for the chosen screen, and on the
    /// card types decides isUpgradeable.
    /// </summary>
    void SetVariableData(InitType type)
    {
        UnitLevelData ld = unitData.GetNextLevelData();
        // While a level-up animation is pending the old level stays on screen; IE_LevelUpAnim
        // writes the new one.
        if (!unitData.playUpgradeAnim)
        {
            levelText.text = unitData.Level.ToString();
        }

        // Shown experience is capped at the requirement; e.g. 150 with 100 required shows 100/100
        // and a full bar.
        float exp = unitData.exp;
        if (exp > ld.requiredExp)
        {
            exp = ld.requiredExp;
        }

        // Attack and health show the current level's values times 10; e.g. damage 1.5 shows 15.
        if (type == InitType.unitSelection || type == InitType.chestOpen || type == InitType.afterscreen)
        {
            ussAttackValue.text = (unitData.GetCurrentLevelData().damage * 10f).ToString();
            ussHealthValue.text = (unitData.GetCurrentLevelData().health * 10f).ToString();
            ussCardsValue.text = unitData.cards + "/" + ld.requiredCards;
            ussExpValue.text = exp + "/" + ld.requiredExp;

            // Cards progress is cards over required, clamped to 0..1; e.g. 3 of 10 gives 0.3 and
            // 12 of 10 gives 1.
            float cardsProgress = Mathf.Clamp((float)unitData.cards / ld.requiredCards, 0f, 1f);
            float expProgress = Mathf.Clamp(exp / ld.requiredExp, 0f, 1f);
            
            UpdateCardsProgress(cardsProgress);
            UpdateExpProgress(expProgress);

            // A card view opened from a chest never marks the unit upgradeable, even with enough
            // cards; a unit short of cards is marked not upgradeable again.
            if (cardsProgress == 1f && type != InitType.chestOpen)
            {
                isUpgradeable = true;
            }
            else
            {
                isUpgradeable = false;
            }
        }
        else if (type == InitType.upgradeScreen)
        {
            // Attack and health set here are replaced below with the version showing the gain,
            // unless the unit is at its last level.
            int shieldDuration = (int)unitData.GetCurrentLevelData().shieldDuration;
            usShieldText.text = Functions.FormatToTime(shieldDuration, false, true, false).ToUpper();
            usAttackValue.text = (unitData.GetCurrentLevelData().damage * 10f).ToString();
            usHealthValue.text = (unitData.GetCurrentLevelData().health * 10f).ToString();

            // Past the last entry in levelData there is no next level, so the to-level texts are
            // blanked.
            if (unitData.Level + 1 > unitData.levelData.Count)
            {
                usToLevelTitle.text = usToLevelValue.text = string.Empty;
            }
            else
            {
                usToLevelTitle.text = string.Format(ScriptLocalization.Get("upgradeToLevel"), string.Empty);
                usToLevelValue.text = (unitData.Level + 1).ToString();
                // Coin and gem labels get the same text with the next level number.
                usToLevelCoins.text = usToLevelGems.text = string.Format(ScriptLocalization.Get("upgradeToLevel"), (unitData.Level + 1).ToString());
                
                // "0.#" shows at most one decimal and no trailing zero.
                string formatting = "0.#";
                string green = Functions.ColorToHexString(Color.green);
                UnitLevelData curLevelData = unitData.GetCurrentLevelData();

                // A gain is shown only when it is positive; e.g. damage 1.5 to 2.0 shows 15 then a
                // green +5.
                usAttackValue.text = (curLevelData.damage * 10).ToString(formatting) + (ld.damage - curLevelData.damage > 0 ? "<color=" + green + ">+" + ((ld.damage - curLevelData.damage) * 10).ToString(formatting) + "</color>" : string.Empty);
                usHealthValue.text = (curLevelData.health * 10).ToString(formatting) + (ld.health - curLevelData.health > 0 ? "<color=" + green + ">+" + ((ld.health - curLevelData.health) * 10).ToString(formatting) + "</color>" : string.Empty);
            }
        }
    }

    public void RefreshData(InitType type)
    {
        SetVariableData(type);
    }

    /// <summary>
    /// True only when cards and experience both meet the next level and no upgrade countdown is
    /// active in the hierarchy.
    /// </summary>
    public bool IsReadyToLevelUp()
    {
        UnitLevelData ld = unitData.GetNextLevelData();
        if (unitData.cards >= ld.requiredCards && unitData.exp >= ld.requiredExp && !timerGO.activeInHierarchy)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// DestroyImmediate removes the models at once; clearing the list makes the next Init build
    /// them again.
    /// </summary>
    public void Deinitialize()
    {
        for (int i = 0; i < models.Count; i++)
        {
            DestroyImmediate(models[i].gameObject);
        }
        models.Clear();
    }
    
    /// <summary>
    /// Stops any tracked animation before starting again, and tracks the new one.
    /// </summary>
    public void PlayLevelUpAnimation(float delay = 0f)
    {
        Debug.Log("Playing level up anim");

        // After the delay the coroutine clears this reference itself, so stopping applies only to
        // an animation still waiting out its delay.
        if (levelUpAnimCoroutine != null)
        {
            StopCoroutine(levelUpAnimCoroutine);
            levelUpAnimCoroutine = null;
        }

        levelUpAnimCoroutine = StartCoroutine(IE_LevelUpAnim(delay));
        Singleton<AudioManager>.Instance.PlayEffect(Singleton<AudioMenu>.Instance.charLevelUp);
    }
    
    /// <summary>
    /// Sequence: optional delay, clear the pending flags, show the level-up message, grow the red
    /// corner, fade out the level, swap in the new number, fade and scale it in, shrink the corner,
    /// then rebuild or refresh the card.
    /// </summary>
    IEnumerator IE_LevelUpAnim(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        //set these flags only after the delay, so that we dont accidentaly try to play a second time
        unitData.playUpgradeAnim = false;

        // Also clears the flag in the stored copy in GameSettings, so later Inits from saved data
        // do not start the animation again.
        UnitData ud = Singleton<GameSettings>.Instance.GetUnitData(unitData.uniqueID);
        ud.playUpgradeAnim = false;
        Singleton<GameSettings>.Instance.SetUnitData(ud);

        levelUpAnimCoroutine = null;

        messageText.ShowMessage(ScriptLocalization.Get("levelUp"));

        // Each while loop waits frame by frame for its tween to finish before the next step.
        yield return new WaitForSeconds(1f);
        redCornerScale.duration = 0.5f;
        redCornerScale.PlayForwardFromStart();
        while (redCornerScale.isRunning)
        {
            yield return null;
        }

        levelTextAlpha.duration = 0.75f;
        levelTextAlpha.PlayReverseFromEnd();
        while (levelTextAlpha.isRunning)
        {
            yield return null;
        }
        // The level text changes while it is faded out, between the fade-out and the fade-in.
        levelText.text = unitData.Level.ToString();
        levelTextAlpha.duration = 0.75f;
        levelTextScale.duration = 0.75f;
        levelTextAlpha.PlayForwardFromStart();
        levelTextScale.PlayForwardFromStart();

        while (levelTextAlpha.isRunning)
        {
            yield return null;
        }

        redCornerScale.PlayReverseFromEnd();
        while (redCornerScale.isRunning)
        {
            yield return null;
        }

        // On the selection screen the card is rebuilt from fresh stored data; elsewhere only the
        // stats are refreshed.
        if (UIScreenController.IsCurrentScreen(UIScreenType.UnitSelection))
        {
            Init(Singleton<GameSettings>.Instance.GetUnitData(unitData.uniqueID), InitType.unitSelection);
        }
        else
        {
            SetVariableData(UIScreenController.IsCurrentScreen(UIScreenType.UnitSelection) ? InitType.unitSelection : InitType.upgradeScreen);
        }
    }

    /// <summary>
    /// Fires the X scale tween and the Y scale tween 0.25 seconds apart.
    /// </summary>
    void PlayPlayButtonAnimation()
    {
        StartCoroutine(IE_PlayButtonAnimation());
    }

    IEnumerator IE_PlayButtonAnimation()
    {
        playButtonScaleX.PlayForwardFromStart();
        yield return new WaitForSeconds(0.25f);
        playButtonScaleY.PlayForwardFromStart();
    }
    
    /// <summary>
    /// Checked every frame: while play was never pressed and the button is active, a new pulse
    /// starts each time the X tween stops, so it repeats until the first press.
    /// </summary>
    void Update()
    {
        if (!Singleton<GameSettings>.Instance.saveData.playPressedAtLeastOnce && playButton != null && playButton.gameObject.activeSelf && !playButtonScaleX.isRunning)
        {
            PlayPlayButtonAnimation();
        }
    }

    /// <summary>
    /// One chained assignment gives every listed card graphic, plus the upgrade button's image and
    /// its first child text, the same queueMaterial.
    /// </summary>
    public void SetQueueMaterial()
    {
        cardBackground.material = 
        nameBackground.material =
        unitNameText.material =
        rarityText.material =
        cardsText.material =
        levelText.material =
        expText.material =
        ussLevelBadgeText.material =
        ussLevelBadgeImage.material =
        ussCardsImage.material =
        ussExpImage.material =
        ussCardsProgressImage.material =
        ussExpProgressImage.material =
        ussCardsButtonImage.material =
        ussCardsButtonInnerImage.material =
        ussExpButtonImage.material =
        ussExpButtonInnerImage.material =
        upgradeButton.GetComponent<Image>().material = 
        upgradeButton.GetComponentInChildren<Text>().material =
        queueMaterial;
    }

    public int GetSkinCount()
    {
        return models.Count;
    }
    
    /// <summary>
    /// Steps to the next skin and wraps to 0. Skin 0 and unlocked skins are saved; a locked skin is
    /// previewed unsaved. A click while previewing opens the skin popup for the previewed skin and
    /// ends preview mode without stepping.
    /// </summary>
    public void ChangeSkinButton()
    {
        // E.g. previewSkinIndex 2 with 3 models gives 3, which wraps to 0.
        int index = previewSkinIndex + 1;
        if (index >= models.Count)
        {
            index = 0;
        }
        
        if (isPreviewingSkin)
        {
            Singleton<PopupManager>.Instance.ShowSkinPopup(previewSkinIndex, unitData.uniqueID, models[previewSkinIndex]);
            isPreviewingSkin = false;
        }
        else if (index > 0 && !unitData.unlockedSkins.Contains(index))
        {
            // The flag is set before SetSkin, so the locked skin is shown without being saved.
            isPreviewingSkin = true;
            SetSkin(index);
        }
        else
        {
            isPreviewingSkin = false;
            SetSkin(index);
        }
    }

    /// <summary>
    /// Turns off the upgrade screen's blur image and the blur before switching to the shop.
    /// </summary>
    public void ButtonShop()
    {
        Singleton<UIScreenController>.Instance.GetScreen<UpgradeScreen>(UIScreenType.UpgradeScreen).blurImage.enabled = false;
        Singleton<UIScreenController>.Instance.SetBlur(false);
        Singleton<UIScreenController>.Instance.SwitchToScreen(UIScreenType.Shop);
    }
}

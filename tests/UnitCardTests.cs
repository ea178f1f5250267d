/*
 * Checks what the unit card panel shows and does for each InitType, using unit 100 with six cards
 * from the test tables and the shared objects from PanelTest. Each test calls Init and then reads
 * texts, colors, sizes and active states, or invokes a button's onClick and checks the resulting
 * screen, scene, sound and settings. Several tests call Init twice or change unit data between
 * calls. This shows that a repeated Init neither stacks listeners nor moves the model again, and
 * that Init rereads the unit each time.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using static UnitMenuSettings;

public class UnitCardTests : PanelTest
{
    private readonly UnitData jordan;

    public UnitCardTests()
    {
        jordan = settings.GetUnitData(100);
        jordan.cards = 6;
    }

    [Fact]
    public void SelectionCardShowsTheUnitsStatsAndItsButtonsWork()
    {
        // An exp of 150 shows as 100/100 and fills the exp bar to 24 + 130 = 154, so both the text
        // and the bar are capped at the level's 100.
        jordan.exp = 150;
        panel.Init(jordan, InitType.unitSelection);

        Assert.Equal("JORDAN", panel.unitNameText.text);
        Assert.Equal("Common", panel.rarityText.text);
        Assert.Equal(Color.black, panel.unitNameText.color);
        Assert.Equal(new Color(240f / 255, 249f / 255, 254f / 255), panel.nameBackground.color);
        Assert.Equal("1", panel.levelText.text);
        Assert.Equal("15", panel.ussAttackValue.text);
        Assert.Equal("200", panel.ussHealthValue.text);
        Assert.Equal("6/10", panel.ussCardsValue.text);
        Assert.Equal("100/100", panel.ussExpValue.text);
        // Six of ten cards gives 24 + 130 × 6/10 = 102, using the same 24 base and 130 span as the
        // exp bar.
        Assert.Equal(24f + 130f * 0.6f, panel.ussCardsProgress.sizeDelta.x, 3);
        Assert.Equal(154f, panel.ussExpProgress.sizeDelta.x);
        Assert.Equal(new Color(0f, 147f / 255, 216f / 255), panel.ussCardsProgressImage.color);
        Assert.Equal(new Color(42f / 255, 170f / 255, 71f / 255), panel.ussExpProgressImage.color);
        Assert.False(panel.upgradeButton.gameObject.activeSelf);
        Assert.Equal(3, panel.GetSkinCount());

        // The unit button opens the upgrade screen with blur on, selects unit 100 and plays the
        // tap sound.
        panel.unitButton.onClick.Invoke();
        Assert.True(upgrade.blurImage.enabled);
        Assert.Equal(100, settings.selectedUnitUniqueID);
        Assert.True(UIScreenController.IsCurrentScreen(UIScreenType.UpgradeScreen));
        Assert.Equal(menu.buttonTap.clip, audio.effectsSource.clip);

        // Reset before each button press, so the check after it shows that this button set the ID
        // again.
        settings.selectedUnitUniqueID = 0;
        screens.SwitchToScreen(UIScreenType.UnitSelection);
        panel.upgradeButton.onClick.Invoke();
        Assert.Equal(100, settings.selectedUnitUniqueID);
        Assert.True(UIScreenController.IsCurrentScreen(UIScreenType.UpgradeScreen));

        settings.selectedUnitUniqueID = 0;
        panel.playButton.onClick.Invoke();
        Assert.Equal("Wildlands_Cliff", SceneManager.loadedScene);
        Assert.Equal(100, settings.selectedUnitUniqueID);
        Assert.Equal(menu.buttonPlay.clip, audio.effectsSource.clip);
        // Pressing play also records in the save file that play was pressed.
        Assert.True(JsonUtility.FromJson<SaveData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json"))).playPressedAtLeastOnce);
    }

    [Fact]
    public void SelectionButtonsFollowTheUnitAndTheGame()
    {
        // Ten of ten cards makes the upgrade button show. With both buttons shown, the group's
        // side padding is set to zero.
        jordan.cards = 10;
        settings.saveData.playPressedAtLeastOnce = true;
        panel.playUpgradeGroup.padding.left = panel.playUpgradeGroup.padding.right = 20;
        panel.Init(jordan, InitType.unitSelection);
        Assert.True(panel.upgradeButton.gameObject.activeSelf);
        Assert.Equal(0, panel.playUpgradeGroup.padding.left + panel.playUpgradeGroup.padding.right);
        Assert.True(panel.playButton.gameObject.activeSelf);

        // A local multiplayer game hides the upgrade button and makes the unit button
        // non-interactive.
        settings.isLocalMultiplayerGame = true;
        panel.Init(jordan, InitType.unitSelection);
        Assert.False(panel.upgradeButton.gameObject.activeSelf);
        Assert.False(panel.unitButton.interactable);

        settings.isLocalMultiplayerGame = false;
        UnitData pixie = settings.GetUnitData(305);
        pixie.cards = 1;
        panel.Init(pixie, InitType.unitSelection);
        Assert.False(panel.playButton.gameObject.activeSelf);

        jordan.newLevel = 2;
        // An upgrade 90 s from server time shows the timer as 00h 01m 30s and hides both buttons.
        // After 1.05 s of frames the timer reads 29 s.
        jordan.upgradeCompleteTime = TimeManager.Instance.ServerTime + 90;
        panel.Init(jordan, InitType.unitSelection);
        Assert.True(panel.timerGO.activeSelf);
        Assert.False(panel.playButton.gameObject.activeSelf);
        Assert.False(panel.upgradeButton.gameObject.activeSelf);
        Assert.Equal("00h 01m 30s", panel.timer.timerText.text);
        Frames(1.05f);
        Assert.Equal("00h 01m 29s", panel.timer.timerText.text);

        jordan.Level = 2;
        // At level 2 with no cards and no pending upgrade, there is nothing to upgrade with.
        jordan.newLevel = jordan.upgradeCompleteTime = jordan.cards = 0;
        panel.Init(jordan, InitType.unitSelection);
        Assert.False(panel.upgradeButton.gameObject.activeSelf);
    }

    [Fact]
    public void LocalGameOnlyShowsPlayAloneAndLockedUnitsOfferATry()
    {
        settings.isLocalGameOnly = true;
        panel.Init(jordan, InitType.unitSelection);
        // In local-only play the unit button's enabled flag is off, yet play is still offered and
        // loads the level.
        Assert.False(panel.unitButton.enabled);
        Assert.True(panel.playButton.gameObject.activeSelf);
        panel.playButton.onClick.Invoke();
        Assert.Equal("Wildlands_Cliff", SceneManager.loadedScene);

        settings.isLocalGameOnly = false;
        SceneManager.loadedScene = null;
        // The ad count is read first so that the try button's single ad can be counted.
        int adsBefore = Advertisement.adsShown;
        UnitData pixie = settings.GetUnitData(305);
        panel.Init(pixie, InitType.unitSelection, true);
        // Init runs twice with the third argument set. Assert.Single below shows the unit button
        // still has one listener after both calls.
        panel.Init(pixie, InitType.unitSelection, true);
        Assert.True(panel.lockGO.activeSelf);
        Assert.False(panel.playButton.gameObject.activeSelf);
        Assert.True(panel.tryButton.gameObject.activeSelf);

        // Trying a locked unit shows one ad, selects unit 305 and loads the level.
        panel.tryButton.onClick.Invoke();
        Assert.Equal(adsBefore + 1, Advertisement.adsShown);
        Assert.Equal("Wildlands_Cliff", SceneManager.loadedScene);
        Assert.Equal(305, settings.selectedUnitUniqueID);

        panel.messageText.gameObject.SetActive(false);
        panel.unitButton.onClick.Invoke();
        Assert.Single(panel.unitButton.onClick);
        Assert.True(panel.messageText.gameObject.activeSelf);
        Assert.Equal("Find this unit in a chest to unlock it", panel.messageText.messageText.text);
    }

    [Fact]
    public void UpgradeScreenShowsTheNextLevelsGainAndMovesTheModelOnce()
    {
        screens.SwitchToScreen(UIScreenType.UpgradeScreen);
        panel.Init(jordan, InitType.upgradeScreen);
        // A second Init shows the model is moved and scaled only once: y is 100 and scale is 0.85
        // after both calls.
        panel.Init(jordan, InitType.upgradeScreen);

        // The level 1 values plus the gain to level 2 (attack 15 + 3, health 200 + 40), with the
        // gain in green.
        Assert.Equal("15<color=#00FF00>+3</color>", panel.usAttackValue.text);
        Assert.Equal("200<color=#00FF00>+40</color>", panel.usHealthValue.text);
        Assert.Equal("0M 3S", panel.usShieldText.text);
        Assert.Equal("Upgrade to level ", panel.usToLevelTitle.text);
        Assert.Equal("2", panel.usToLevelValue.text);
        Assert.Equal("Upgrade to level 2", panel.usToLevelCoins.text);
        Assert.True(panel.usGO.activeSelf);
        Assert.False(panel.ussStats.activeSelf);
        Assert.False(panel.playUpgradeGroup.gameObject.activeSelf);
        Assert.True(panel.usSkinButtons.activeSelf);
        Assert.Equal(100f, panel.modelParent.localPosition.y);
        Assert.Equal(0.85f, panel.modelParent.localScale.x, 3);

        // Level 3 is the last of unit 100's three levels in the test tables, so there is no next
        // level and both texts are empty.
        jordan.Level = 3;
        panel.Init(jordan, InitType.upgradeScreen);
        Assert.Equal("", panel.usToLevelTitle.text);
        Assert.Equal("", panel.usToLevelValue.text);
    }

    [Fact]
    public void UpgradeScreenPointsTheTutorialOnceAndShowsARunningUpgrade()
    {
        // The tutorial step sits under Tutorial, which sits under Canvas. Init points the step's
        // UIFollow at the coins upgrade button and clears the tutorial flag.
        GameObject step = new GameObject("UpgradeScreenStep");
        GameObject tutorial = new GameObject("Tutorial");
        tutorial.transform.SetParent(new GameObject("Canvas").transform);
        step.transform.SetParent(tutorial.transform);
        UIFollow follow = step.AddComponent<UIFollow>();
        settings.activeUpgradeScreenTutorial = true;
        screens.SwitchToScreen(UIScreenType.UpgradeScreen);
        jordan.newLevel = 2;
        // A running upgrade 60 s away shows the upgrading view with 00h 01m 00s and hides the skin
        // buttons.
        jordan.upgradeCompleteTime = TimeManager.Instance.ServerTime + 60;
        panel.Init(jordan, InitType.upgradeScreen);

        Assert.Same(panel.usUpgradeWithCoins.transform, follow.objectToFollow);
        Assert.False(settings.activeUpgradeScreenTutorial);
        Assert.True(panel.usUpgradingGO.activeSelf);
        Assert.Equal("00h 01m 00s", panel.usUpgradingTimer.timerText.text);
        Assert.False(panel.usSkinButtons.activeSelf);
    }

    [Fact]
    public void OtherScreensSetTheirParts()
    {
        panel.Init(jordan, InitType.afterscreen);
        Assert.False(panel.playUpgradeGroup.gameObject.activeSelf);
        Assert.False(panel.usUpgradingGO.activeSelf);

        jordan.cards = 10;
        // Chest-open shows the full 10/10 count.
        panel.Init(jordan, InitType.chestOpen);
        Assert.Equal("10/10", panel.ussCardsValue.text);

        // The play button on a challenge card still loads the level.
        panel.Init(jordan, InitType.challenge);
        panel.playButton.onClick.Invoke();
        Assert.Equal("Wildlands_Cliff", SceneManager.loadedScene);
    }

    [Fact]
    public void ReadyToLevelUpNeedsCardsExpAndNoTimer()
    {
        // Init comes first, and IsReadyToLevelUp reads the unit's current cards and exp, so the
        // later changes count. It needs ten cards, enough exp (99 fails and 120 passes around the
        // 100 exp target) and an inactive timer.
        panel.Init(jordan, InitType.unitSelection);
        jordan.cards = 10;
        jordan.exp = 99;
        Assert.False(panel.IsReadyToLevelUp());
        jordan.exp = 120;
        Assert.True(panel.IsReadyToLevelUp());
        panel.timerGO.SetActive(true);
        Assert.False(panel.IsReadyToLevelUp());
    }

    [Fact]
    public void ShopQueueMaterialAndThePlayPulse()
    {
        panel.Init(jordan, InitType.unitSelection);
        // The play button pulses while play has never been pressed, and it stops within 1.5 s of
        // frames once play has been pressed.
        Frames(0.1f);
        Assert.True(panel.playButtonScaleX.isRunning);
        settings.saveData.playPressedAtLeastOnce = true;
        Frames(1.5f);
        Assert.False(panel.playButtonScaleX.isRunning);

        upgrade.blurImage.enabled = true;
        // Going to the shop turns off both blur images and makes Shop the current screen.
        panel.ButtonShop();
        Assert.False(upgrade.blurImage.enabled);
        Assert.False(screens.blurImage.enabled);
        Assert.True(UIScreenController.IsCurrentScreen(UIScreenType.Shop));

        // The upgrade button gets an Image and a child Text, so SetQueueMaterial has those
        // graphics to change as well.
        panel.upgradeButton.gameObject.AddComponent<UnityEngine.UI.Image>();
        new GameObject("Label").AddComponent<UnityEngine.UI.Text>().transform.SetParent(panel.upgradeButton.transform);
        panel.SetQueueMaterial();
        Assert.All(new UnityEngine.UI.Graphic[] { panel.cardBackground, panel.levelText, panel.ussExpButtonInnerImage, panel.upgradeButton.GetComponent<UnityEngine.UI.Image>(),
            panel.upgradeButton.GetComponentInChildren<UnityEngine.UI.Text>() }, graphic => Assert.Same(panel.queueMaterial, graphic.material));
    }
}

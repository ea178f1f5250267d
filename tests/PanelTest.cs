/*
 * Builds, for each derived test, the menu objects that the unit card panel works with, and places
 * the panel under the selection screen the way a scene would. It also registers a Jordan model
 * prefab under Resources, so that when a unit model is loaded the three skins and two combo clips
 * are found.
 */
using UnityEngine;

/// <summary>
/// The menu with the unit card panel on the selection screen, as the scene has them, and a unit
/// model prefab with three skins and two combo clips.
/// </summary>
public abstract class PanelTest : EngineTest
{
    protected readonly GameSettings settings;
    protected readonly AudioManager audio;
    protected readonly AudioMenu menu;
    protected readonly UIScreenController screens;
    protected readonly UnitSelectionScreen selection;
    protected readonly UpgradeScreen upgrade;
    protected readonly UnitMenuSettings panel;

    protected PanelTest()
    {
        settings = AddGameSettings();
        settings.isLocalGameOnly = false;
        audio = Add<AudioManager>();
        menu = Add<AudioMenu>();
        Add<TimeManager>();
        Add<DatabaseHandler>();
        // The popup, blur, upgrade and try buttons start hidden or disabled here, so a later check
        // that finds them on shows that Init or a click turned them on.
        Add<PopupManager>().skinPopup.SetActive(false);
        selection = Add<UnitSelectionScreen>();
        selection.levelName = "Wildlands_Cliff";
        upgrade = Add<UpgradeScreen>();
        upgrade.blurImage.enabled = false;
        screens = Add<UIScreenController>();
        // Tests index this array by (int)UIScreenType, so its order must follow that enum:
        // selection, then upgrade, then a plain object for the shop.
        screens.screens = new MonoBehaviour[] { selection, upgrade, new GameObject("Shop").AddComponent<MonoBehaviour>() };

        panel = new GameObject("Panel").AddComponent<UnitMenuSettings>();
        panel.transform.SetParent(selection.transform);
        EngineHost.Fill(panel);
        panel.selectionScreen = selection;
        panel.levelTextAlpha = panel.levelText.gameObject.AddComponent<TweenAlpha>();
        panel.upgradeButton.gameObject.SetActive(false);
        panel.tryButton.gameObject.SetActive(false);

        GameObject prefab = new GameObject("Jordan");
        prefab.SetActive(false);
        BaseUnit unit = prefab.AddComponent<BaseUnit>();
        // One child per skin index the panel can show.
        unit.skinParents = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            unit.skinParents[i] = new GameObject("Skin" + i);
            unit.skinParents[i].transform.SetParent(prefab.transform);
        }
        unit.combos.comboClips = new[] { new AnimationClip(), new AnimationClip() };
        Resources.assets["Units/Medium/Jordan"] = prefab;
    }

    /// <summary>
    /// The skin models that the panel shows, in order.
    /// </summary>
    protected GameObject Model(int index)
    {
        return panel.modelParent.GetChild(index).gameObject;
    }
}

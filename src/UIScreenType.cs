/// <summary>
/// Screen kinds; each value is its screen's index in UIScreenController.screens.
/// </summary>
public enum UIScreenType
{
    UnitSelection,
    UpgradeScreen,
    Shop
}

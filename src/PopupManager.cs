using UnityEngine;

public class PopupManager : Singleton<PopupManager>
{
    public GameObject skinPopup;

    /// <summary>
    /// The skin and unit that the skin popup shows.
    /// </summary>
    [HideInInspector] public int skinIndex;
    [HideInInspector] public int unitID;

    public void ShowSkinPopup(int skinIndex, int unitID, Transform model)
    {
        this.skinIndex = skinIndex;
        this.unitID = unitID;
        skinPopup.SetActive(true);
    }
}

/*
 * Holds the menu's audio items in one scene-wide instance, starts the menu music on Start and
 * offers a shortcut for the tap effect. Other menu code reads these fields through
 * AudioMenu.Instance and plays them via AudioManager.
 */
using UnityEngine;

public class AudioMenu : Singleton<AudioMenu>
{
    [Header("Music")]
    public AudioItem music;

    [Header("Effects")]
    public AudioItem buttonTap;
    public AudioItem claimCoins;
    public AudioItem popUp;
    public AudioItem buttonPlay;
    public AudioItem chestStep;
    public AudioItem chestUhm;
    public AudioItem chestDrop;
    public AudioItem chestKick;
    public AudioItem chestCard;
    public AudioItem chestCardRare;
    public AudioItem coinCollect;
    public AudioItem tourneyWin;
    public AudioItem upgrade;
    public AudioItem buy;
    public AudioItem noMoney;
    public AudioItem charLevelUp;
    public AudioItem cardSpawn1;
    public AudioItem cardSpawn2;
    public AudioItem cardSpawn3;
    public AudioItem cardSpawn4;
    public AudioItem collectChest;
    public AudioItem championshipWin;

    void Start()
    {
        AudioManager.Instance.PlayMusic(music);
    }

    /// <summary>
    /// Lets UI buttons play the standard tap sound without holding a clip reference.
    /// </summary>
    public void PlayDefaultClick()
    {
        AudioManager.Instance.PlayEffect(buttonTap);
    }
}

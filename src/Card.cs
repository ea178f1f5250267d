/*
 * Shows one revealed chest card. Init picks the card model and UI for the card type, plays its
 * sound, and fills in the name and count. For unit cards, the bar first shows progress toward the
 * next level without the new cards; once the rotation animation ends, it counts them in over 1.5
 * seconds. Callers can skip the rotation, jump to the final count, and show an upgrade or unlock
 * label.
 */
using System;
using System.Collections;
using System.Resources;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    [Header("GOs")]
    public GameObject[] cardGos;
    public GameObject sharedUI;
    public GameObject unitsUI;
    public GameObject currencyUI;
    public GameObject consumablesUI;

    [Header("Shared Refs")]
    public Text nameText;
    
    [Header("Units refs")]
    public Text countText;
    public Text countTextShadow;
    public Text progressBarText;
    public Transform progressBar;
    public GameObject progressBarParent;

    [Header("Currency refs")]
    public GameObject[] currencyGOs;
    
    [Header("Colors")]
    public ColorSettings[] unitsColors;
    public ColorSettings[] currencyColors;
    public ColorSettings[] consumableColors;

    [Header("Other")] 
    public RotateScript mrScript;

    public Text extraText;
    public Text extraTextShadow;

    [Header("Summary")]
    public Transform containerTransform;

    /// <summary>
    /// Set by the caller; ShowExtraText prefers the upgrade label when both are true.
    /// </summary>
    [HideInInspector] public bool justUnlocked;
    [HideInInspector] public bool upgradeAvailable;

    [HideInInspector]
    public bool AnimationEnded
    {
        get { return mrScript.AnimationEnded; }
    }

    public void SkipAnimation()
    {
        mrScript.Skip();
    }

    /// <summary>
    /// Init must run before the progress methods, which read cd and ud.
    /// </summary>
    [HideInInspector] public ChestOpenPopup.CardData cd;
    private UnitData ud;
    
    public void Init(ChestOpenPopup.CardData cardData)
    {
        sharedUI.SetActive(true);
        cd = cardData;
        // Looked up for every card type, currency cards included.
        ud = GameSettings.Instance.GetUnitData(cardData.unitID);
        // The Common, Rare and Epic branches differ only in model index, color row and sound; Rare
        // and Epic share the rare sound.
        switch (cardData.cardType)
        {
            case CardType.Common:
                AudioManager.Instance.PlayEffect(AudioMenu.Instance.chestCard);
                
                ActivateCardGo(0);
                unitsUI.SetActive(true);
                currencyUI.SetActive(false);
                progressBarParent.SetActive(true);
                
                nameText.text = ud.unitName.ToUpper();
                countText.text = countTextShadow.text = cardData.count + "x";

                nameText.color = unitsColors[0].nameColor;
                countText.color = unitsColors[0].countColor;
                
                // Starts the count-up, which waits for the rotation to finish first.
                StartCoroutine(IE_Update());

                // The icon name is the second '/'-separated segment of the unit's prefab path,
                // lower-cased, e.g. "Units/Knight" gives "icon_full_knight"; it is applied to the
                // first child's material.
                Sprite sprite = Resources.Load("icon_full_" + GameSettings.Instance.GetUnitPrefab(cardData.unitID).Split('/')[1].ToLower(), typeof(Sprite)) as Sprite;
                cardGos[0].transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = sprite.texture;

                break;
            case CardType.Rare:
                AudioManager.Instance.PlayEffect(AudioMenu.Instance.chestCardRare);
                
                ActivateCardGo(1);
                unitsUI.SetActive(true);
                currencyUI.SetActive(false);
                progressBarParent.SetActive(true);

                nameText.text = ud.unitName.ToUpper();
                countText.text = countTextShadow.text =  cardData.count + "x";

                nameText.color = unitsColors[1].nameColor;
                countText.color = unitsColors[1].countColor;
                
                StartCoroutine(IE_Update());

                sprite = Resources.Load("icon_full_" + GameSettings.Instance.GetUnitPrefab(cardData.unitID).Split('/')[1].ToLower(), typeof(Sprite)) as Sprite;
                cardGos[1].transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = sprite.texture;
                break;
                
            case CardType.Epic:
                AudioManager.Instance.PlayEffect(AudioMenu.Instance.chestCardRare);
                
                ActivateCardGo(2);
                unitsUI.SetActive(true);
                currencyUI.SetActive(false);
                progressBarParent.SetActive(true);

                
                nameText.text = ud.unitName.ToUpper();
                countText.text = countTextShadow.text =  cardData.count + "x";

                nameText.color = unitsColors[2].nameColor;
                countText.color = unitsColors[2].countColor;
                
                StartCoroutine(IE_Update());

                sprite = Resources.Load("icon_full_" + GameSettings.Instance.GetUnitPrefab(cardData.unitID).Split('/')[1].ToLower(), typeof(Sprite)) as Sprite;
                cardGos[2].transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = sprite.texture;
                break;
            
            case CardType.Coins:
                AudioManager.Instance.PlayEffect(AudioMenu.Instance.chestCard);
                
                ActivateCardGo(3);
                currencyUI.SetActive(true);
                unitsUI.SetActive(false);

                // Currency cards hide the name and show only the count plus the coin or gem icon.
                nameText.enabled = false;
                countText.text = countTextShadow.text = cardData.count + "x";
                countText.color = currencyColors[0].countColor;

                currencyGOs[0].SetActive(true);

                break;
            case CardType.Gems:
                AudioManager.Instance.PlayEffect(AudioMenu.Instance.chestCard);
                
                ActivateCardGo(4);
                currencyUI.SetActive(true);
                unitsUI.SetActive(false);

                nameText.enabled = false;
                countText.text = countTextShadow.text = cardData.count + "x";
                countText.color = currencyColors[1].countColor;

                currencyGOs[1].SetActive(true);

                break;

            case CardType.Consumable:
                AudioManager.Instance.PlayEffect(AudioMenu.Instance.chestCard);
                
                ActivateCardGo(5);
                unitsUI.SetActive(true);
                currencyUI.SetActive(false);
                progressBarParent.SetActive(false);
                consumablesUI.SetActive(true);
                
                nameText.enabled = false;
                countText.text = countTextShadow.text = cardData.count + "x";
                countText.color = consumableColors[0].countColor;

                // Integer Range gives 0 to 7; index 1 loads Barrel's render, and every other index
                // loads the render named after its enum value.
                int randomConsumable = UnityEngine.Random.Range(0, 8);
                string spriteName = "Render_" + (randomConsumable == 1 ? Consumables.Barrel.ToString() : ((Consumables)randomConsumable).ToString());
                sprite = Resources.Load(spriteName, typeof(Sprite)) as Sprite;
                cardGos[5].transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = sprite.texture;
                break;
            
            // Multiplayer and Count cards change nothing beyond enabling sharedUI.
            case CardType.Multiplayer:
                break;
            case CardType.Count:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Enables only the model at index and disables the rest, so a reused card shows a single
    /// model.
    /// </summary>
    private void ActivateCardGo(int index)
    {
        for (int i = 0; i < cardGos.Length; i++)
        {
            if (i == index)
            {
                cardGos[i].SetActive(true);
            }
            else
            {
                cardGos[i].SetActive(false);
            }
        }
    }

    private IEnumerator IE_Update()
    {
        // Starts with all new cards pending, so the bar first shows the total from before this
        // reward.
        SetProgressBarText(cd.count);
        
        while (!AnimationEnded)
        {
            yield return null;
        }

        StartCoroutine(IE_AnimateProgressBar());
    }

    /// <summary>
    /// Counts the pending cards down linearly from cd.count to 0 over about 1.5 s, e.g. a count of
    /// 6 drops 4 per second; a count of 0 skips the loop.
    /// </summary>
    private IEnumerator IE_AnimateProgressBar()
    {
        float duration = 1.5f;
        
        float toSubstract = cd.count;

        while (toSubstract > 0f)
        {
            toSubstract -= cd.count * Time.deltaTime / duration;
            // Clamping makes the last frame land on exactly 0, which matches SetFinalCount.
            toSubstract = Mathf.Max(0f, toSubstract);
            SetProgressBarText(Mathf.RoundToInt(toSubstract));
            
            yield return null;
        }
    }

    /// <summary>
    /// Scales only x, so the bar's pivot decides which side it grows from.
    /// </summary>
    private void SetProgressBarPercentage(float zeroToOnePercent)
    {
        progressBar.localScale = new Vector3(zeroToOnePercent, 1f, 1f);
    }
    
    /// <summary>
    /// Caps the fill at 1 when owned cards exceed the requirement, e.g. 12 owned, 0 pending and 10
    /// required gives min(12,10)/10 = 1.
    /// </summary>
    private float CalculateProgressBarPercentage(int countToSubstract)
    {
        var maxCount = Mathf.Min(ud.cards - countToSubstract, ud.GetNextLevelData().requiredCards);
        return (float)maxCount / ud.GetNextLevelData().requiredCards;
    }
    
    /// <summary>
    /// Shows cards owned minus the amount not yet counted in, e.g. 8 owned and 3 pending shows
    /// "5/10", and fills the bar to the same fraction.
    /// </summary>
    private void SetProgressBarText(int countToSubstract)
    {
        progressBarText.text = (ud.cards - countToSubstract) + "/" + ud.GetNextLevelData().requiredCards;
        SetProgressBarPercentage(CalculateProgressBarPercentage(countToSubstract));
    }

    /// <summary>
    /// Jumps the text and the bar to the full total when the count-up is skipped.
    /// </summary>
    public void SetFinalCount()
    {
        SetProgressBarText(0);
    }

    /// <summary>
    /// Shows at most one label and does nothing when neither flag is set.
    /// </summary>
    public void ShowExtraText()
    {
        if (upgradeAvailable)
        {
            string extraString = ScriptLocalization.Get("upgradeAvailableRowsTitle");
            extraText.text = extraTextShadow.text = extraString;

            extraText.gameObject.SetActive(true);
            extraTextShadow.gameObject.SetActive(true);
        }
        else if (justUnlocked)
        {
            string extraString = ScriptLocalization.Get("unlockedTitle");
            extraText.text = extraTextShadow.text = extraString;
            
            extraText.gameObject.SetActive(true);
            extraTextShadow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// One entry per card style; Init reads unitsColors 0 to 2, currencyColors 0 to 1 and
    /// consumableColors 0.
    /// </summary>
    [Serializable]
    public struct ColorSettings
    {
        public Color nameColor;
        public Color countColor;
    }
}

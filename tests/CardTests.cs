/*
 * Tests how a Card shows a chest's contents. Each test builds the card in the constructor, calls
 * Card.Init through Open with a type, unit id and count, and then checks which card and UI objects
 * are active, the texts, the colours, the sound played and the texture put on the shown card's
 * renderer. The unit-card theory also moves game time forward through Frames to follow the
 * progress bar counting up. SkipAnimation and SetFinalCount are checked for jumping straight to
 * that end state.
 */
using System;
using UnityEngine;
using Xunit;

public class CardTests : EngineTest
{
    private readonly AudioManager audio;
    private readonly AudioMenu menu;
    private readonly GameSettings settings;
    private readonly Card card;

    /// <summary>
    /// A card as its scene has it: six card objects with a rendered child, two currency objects and
    /// a colour set for each kind; the art is blank placeholders.
    /// </summary>
    public CardTests()
    {
        audio = Add<AudioManager>();
        menu = Add<AudioMenu>();
        settings = AddGameSettings();
        card = Add<Card>();
        card.cardGos = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            card.cardGos[i] = new GameObject("card" + i);
            card.cardGos[i].transform.SetParent(card.transform);
            new GameObject("render").AddComponent<MeshRenderer>().transform.SetParent(card.cardGos[i].transform);
        }
        card.currencyGOs = new[] { new GameObject("coins"), new GameObject("gems") };
        Array.ForEach(card.currencyGOs, go => go.SetActive(false));
        // Each colour set has its own shade, so reading from the wrong index fails the colour
        // asserts; the tests index unitsColors and cardGos by the card type's value.
        card.unitsColors = new[] { Colors(0.1f), Colors(0.2f), Colors(0.3f) };
        card.currencyColors = new[] { Colors(0.4f), Colors(0.5f) };
        card.consumableColors = new[] { Colors(0.6f) };
        foreach (string art in new[] { "icon_full_jordan", "icon_full_brutus", "icon_full_pixie" })
        {
            Resources.assets[art] = new Sprite { name = art, texture = new Texture() };
        }
        foreach (Consumables consumable in Enum.GetValues<Consumables>())
        {
            Resources.assets["Render_" + consumable] = new Sprite { name = "Render_" + consumable, texture = new Texture() };
        }
    }

    private static Card.ColorSettings Colors(float shade)
    {
        return new Card.ColorSettings { nameColor = new Color(shade, 0f, 0f), countColor = new Color(0f, shade, 0f) };
    }

    private ChestOpenPopup.CardData Open(CardType type, int unitID, int count)
    {
        ChestOpenPopup.CardData data = new ChestOpenPopup.CardData { cardType = type, unitID = unitID, count = count };
        card.Init(data);
        return data;
    }

    [Theory]
    [InlineData(CardType.Common, 100, "JORDAN", "icon_full_jordan", 6, 10)]
    [InlineData(CardType.Rare, 210, "BRUTUS", "icon_full_brutus", 4, 8)]
    [InlineData(CardType.Epic, 305, "PIXIE", "icon_full_pixie", 6, 4)]
    public void AUnitCardShowsItsUnitAndCountsUpToTheCardsOwned(CardType type, int unitID, string name, string icon, int owned, int required)
    {
        // The owned count is set before Open and already includes the three cards in this chest.
        // For Brutus that means 4 owned, so 1 owned before.
        settings.GetUnitData(unitID).cards = owned;
        Open(type, unitID, 3);

        // cardGos holds one object per card type in type order, so exactly the object at the
        // type's value should be active; the assert checks all six.
        int index = (int)type;
        Assert.All(card.cardGos, go => Assert.Equal(go == card.cardGos[index], go.activeSelf));
        Assert.Equal(name, card.nameText.text);
        Assert.Equal(card.unitsColors[index].nameColor, card.nameText.color);
        Assert.Equal("3x", card.countText.text);
        Assert.Equal(card.unitsColors[index].countColor, card.countText.color);
        // Exactly one effect is played: the common chest sound for Common, the rare one for Rare
        // and Epic.
        Assert.Equal(type == CardType.Common ? menu.chestCard.clip : menu.chestCardRare.clip, Assert.Single(audio.effectsSource.played));
        Assert.Same(((Sprite)Resources.assets[icon]).texture, card.cardGos[index].transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture);

        // Before the card has turned: the cards owned before this chest.
        Assert.Equal(owned - 3 + "/" + required, card.progressBarText.text);
        // The bar is capped at full. Pixie traces as 6 owned, 4 required: before the chest 3/4
        // gives 0.75; afterwards 6/4 still gives Min(6, 4) / 4 = 1.
        Assert.Equal(Math.Min(owned - 3, required) / (float)required, card.progressBar.localScale.x, 3);

        // After 1.75 seconds the card has finished turning, but the count has not yet reached the
        // cards owned now.
        Frames(1f + 0.75f);
        Assert.True(card.AnimationEnded);
        Assert.NotEqual(owned + "/" + required, card.progressBarText.text);

        // A further 0.8 seconds lets the count finish at the owned total.
        Frames(0.8f);
        Assert.Equal(owned + "/" + required, card.progressBarText.text);
        Assert.Equal(Math.Min(owned, required) / (float)required, card.progressBar.localScale.x, 3);
    }

    [Theory]
    [InlineData(CardType.Coins, 0)]
    [InlineData(CardType.Gems, 1)]
    public void ACurrencyCardShowsItsCurrencyWithoutAName(CardType type, int currency)
    {
        Open(type, 0, 250);

        // Coins use cardGos[3] and Gems cardGos[4]; currencyGOs holds coins at 0 and gems at 1, so
        // the other currency object must stay hidden.
        Assert.True(card.cardGos[3 + currency].activeSelf);
        Assert.True(card.currencyUI.activeSelf);
        Assert.False(card.unitsUI.activeSelf);
        Assert.True(card.currencyGOs[currency].activeSelf);
        Assert.False(card.currencyGOs[1 - currency].activeSelf);
        Assert.False(card.nameText.enabled);
        Assert.Equal("250x", card.countText.text);
        Assert.Equal(card.currencyColors[currency].countColor, card.countText.color);
    }

    [Fact]
    public void AConsumableCardShowsAConsumableRenderAndNoBar()
    {
        Open(CardType.Consumable, 0, 2);

        Assert.True(card.cardGos[5].activeSelf);
        Assert.True(card.consumablesUI.activeSelf);
        Assert.False(card.progressBarParent.activeSelf);
        Assert.Equal(card.consumableColors[0].countColor, card.countText.color);
        Texture render = card.cardGos[5].transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture;
        // The render is matched against any Render_ sprite's texture, because this test does not
        // pin which consumable unit 0 stands for.
        Assert.Contains(Resources.assets.Values, asset => asset.name.StartsWith("Render_") && ((Sprite)asset).texture == render);
    }

    [Fact]
    public void SkipAndFinalCountJumpToTheEnd()
    {
        // Unit 100 needs 10 cards. With 7 owned, SetFinalCount shows 7/10 and a bar at 0.7,
        // whatever the five-card animation had reached.
        settings.GetUnitData(100).cards = 7;
        Open(CardType.Common, 100, 5);

        card.SkipAnimation();
        Assert.True(card.AnimationEnded);

        card.SetFinalCount();
        Assert.Equal("7/10", card.progressBarText.text);
        Assert.Equal(0.7f, card.progressBar.localScale.x, 3);
    }

    [Fact]
    public void ExtraTextShowsUpgradeAvailableBeforeUnlocked()
    {
        // With neither flag set, ShowExtraText leaves the text hidden. When both flags are set,
        // the upgrade message wins over the unlock message and is copied to the shadow text.
        card.extraText.gameObject.SetActive(false);
        card.ShowExtraText();
        Assert.False(card.extraText.gameObject.activeSelf);

        card.justUnlocked = true;
        card.ShowExtraText();
        Assert.Equal("Unlocked!", card.extraText.text);

        card.upgradeAvailable = true;
        card.ShowExtraText();
        Assert.Equal("Upgrade available!", card.extraText.text);
        Assert.Equal("Upgrade available!", card.extraTextShadow.text);
        Assert.True(card.extraText.gameObject.activeSelf);
    }
}

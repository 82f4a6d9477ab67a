// Items, the trader and the event panels (J49-J61): using, describing, selling and upgrading the two item
// slots, the passive items, item boxes behind the doors, the item-card draw, the trader, the playing-card
// challenge, the altar, the security-alarm dots and the vent door, played in a shift of the start's scene.
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

public class ItemTests
{
    static ItemManager Items => ItemManager.Inst;
    static GameManager Gm => GameManager.Inst;
    static DoorManager Door(int i) => LVManager.Inst.doorsPos[i].door;
    static bool Shown(int slot) => Items.ItemsID[slot].itemBox.activeSelf;

    // A shift on `day` whose only visitor is `visitor` (the first comes 15 s in), the pointer on no door.
    static void Shift(int day = 2, string visitor = "CardMan")
    {
        Play.Shift(visitor, day);
        Play.Hover(null);
        Assert.True(GameManager.startGame);
    }

    // What the item-card pick, the trader and the rewards do to fill a slot with a given item.
    static void Give(int slot, int id, bool upgraded = false)
    {
        Items.SetCustomItem(slot, id);
        Items.ItemsID[slot]._UpgradeText.SetActive(Items.ItemsID[slot].plus = upgraded);
    }

    // A log line (GameManager.Log) shown with this key: the copy's text holds the key until its Start reads it.
    static bool Logged(string key) =>
        Gm.logBoxtr.GetComponentsInChildren<LocalizedText>(true).Any(t => t.key == key || Shows(t) == key);

    static string Shows(LocalizedText t) => t.GetComponent<TMP_Text>().text;

    // The player opens door i (hover, hold), and leaves the pointer on it.
    static void Open(int i)
    {
        Play.Hover(Door(i));
        Play.Hold(0, 0.7f);
        Assert.True(Door(i).doorIsOpen);
    }

    // ---- J49: using an item ----

    [Fact]
    public void UsingAnItemHealsPaysOrHurtsAndEmptiesItsSlot()
    {
        Shift();
        Gm.HP = 1;
        Give(0, 0, upgraded: true);
        Items.UseItem(0);
        Assert.Equal(3, Gm.HP);
        Assert.False(Shown(0));

        Give(0, 8);
        Items.UseItem(0);
        Assert.InRange(Gm.coin, 5, 10);

        Gm.oxygen = Gm.scanner.oxygen = 50;
        Give(1, 13);
        Items.UseItem(1);
        Assert.Equal(80, Gm.oxygen);
        Assert.Equal(80, Gm.scanner.oxygen);

        int coins = Gm.coin;
        Give(0, 16);
        Items.UseItem(0);
        Assert.Equal(coins + 80, Gm.coin);
        Assert.Equal(2, Gm.HP);
        Assert.Equal("usedItem3ATK", GameOverManager.deathMessage);
        Assert.True(Logged("itemATKLog"));

        Give(0, 9);
        Items.UseItem(0);
        Assert.Equal(1, Gm.point);
        Assert.Equal(1, Gm.HP);
        Assert.Equal("usedItem1ATK", GameOverManager.deathMessage);

        Gm.HPMax = 2;
        Give(0, 15);
        Items.UseItem(0);
        Assert.Equal(3, Gm.HPMax);
        Assert.Equal(2, Gm.HP);

        int goal = Gm.pointMax;
        Give(0, 12);
        Items.UseItem(0);
        Assert.Equal(2, Gm.HPMax);
        Assert.Equal(goal - 2, Gm.pointMax);
        Assert.Equal("usedItem2ATK", GameOverManager.deathMessage);
        Assert.True(Logged("item12UseLog"));
        Assert.False(Shown(0) || Shown(1));
    }

    [Fact]
    public void ATraderCallOpensTheTraderUnlessAPanelIsOpenAndAnUpgradedOneRefillsItsSlot()
    {
        Shift();
        RouletteManager.Inst.itemCardBox.SetActive(true);
        Give(0, 7);
        Items.UseItem(0);
        Assert.False(RouletteManager.Inst.trader.activeSelf);
        Assert.True(Shown(0));

        RouletteManager.Inst.itemCardBox.SetActive(false);
        Give(1, 7, upgraded: true);
        Items.UseItem(1);
        Assert.True(RouletteManager.Inst.trader.activeSelf);
        Assert.True(Shown(1));
        Assert.False(Items.ItemsID[1].plus);
    }

    [Fact]
    public void RerollUpgradeOtherAndTheSpareScannerActOnTheirTargets()
    {
        Shift();
        Give(0, 6, upgraded: true);
        Items.UseItem(0);
        Assert.NotEqual(6, Items.id[0]);
        Assert.True(Shown(0));
        Assert.Equal(7, Gm.coin);

        Give(0, 8);
        Give(1, 10);
        Items.UseItem(1);
        Assert.True(Items.ItemsID[0].plus);
        Assert.True(Items.ItemsID[0]._UpgradeText.activeSelf);
        Assert.False(Shown(1));

        Give(0, 5);
        Give(1, 10);
        Items.UseItem(1);
        Assert.False(Items.ItemsID[0].plus);
        Assert.True(Logged("itemNoPlusLog"));
        Assert.True(Shown(1)); // rerolled in place

        Gm.scanner.oxygen = -5;
        Engine.Step();
        Assert.False(Gm.scanner.enabled);
        Give(0, 17);
        Items.UseItem(0);
        Assert.True(Gm.scanner.enabled);
        Assert.Equal(50, Gm.scanner.oxygen);
        Assert.True(Gm.scanner.commanderAllUI.activeSelf);
        Give(0, 17);
        Items.UseItem(0);
        Assert.Equal(100, Gm.scanner.oxygen);
    }

    [Fact]
    public void TheRedItemHurtsHastensTheNextVisitorOrTakesAPoint()
    {
        Shift();
        bool hurt = false, hastened = false, lost = false;
        for (int seed = 0; seed < 30 && !(hurt && hastened && lost); seed++)
        {
            Gm.HP = 3;
            Gm.point = 5;
            LVManager.Inst.creationTimer = 10f;
            Items.SetItem(0, true);
            Assert.Equal(66, Items.id[0]);
            Assert.Equal(Color.red, Items.ItemsID[0].itemIcon.color);
            UnityEngine.Random.InitState(seed);
            Items.UseItem(0);
            bool h = Gm.HP == 2, t = LVManager.Inst.creationTimer == 0f, p = Gm.point == 4;
            Assert.Equal(1, (h ? 1 : 0) + (t ? 1 : 0) + (p ? 1 : 0));
            Assert.False(Shown(0));
            hurt |= h;
            hastened |= t;
            lost |= p;
        }
        Assert.True(hurt && hastened && lost);
        Assert.Equal("I2", GameOverManager.deathMessage);
    }

    // ---- J50: passive items ----

    [Fact]
    public void ThePosterItemsFireOnTheNextPoster()
    {
        Shift();
        Give(0, 2, upgraded: true);
        RouletteManager.Inst.createPoster(false, false);
        GameObject poster = Gm.posters.Last();
        Engine.Step();
        Assert.False(poster.activeSelf);
        Assert.Equal(2, Gm.point);
        Assert.False(Shown(0));
        Assert.True(Logged("item2UseLog"));

        Give(0, 4);
        Gm.point += 2;
        Engine.Step();
        Assert.Equal(7, Gm.point); // 2, +2, then 2*2-1 more
        Assert.False(Shown(0));

        Give(1, 14, upgraded: true);
        Gm.point++;
        Engine.Step();
        Assert.Equal(10, Gm.coin);
        Assert.True(Shown(1)); // a new item in its place
        Assert.False(Items.ItemsID[1].plus);
    }

    [Fact]
    public void TheRadarRemovesVisitorsAndTheShieldRefundsAHit()
    {
        Shift();
        Give(0, 3, upgraded: true);
        for (int visitor = 1; visitor <= 2; visitor++)
        {
            LVManager.Inst.creationTimer = 0.05f;
            Engine.Run(0.2f);
            Assert.Equal(visitor, GameManager.creationUnit);
            Assert.Null(Gm.units);
            Assert.Null(Object.FindObjectOfType<CardMan>());
            Assert.Equal(visitor == 1, Shown(0)); // the upgraded radar fires twice
        }
        Assert.True(Logged("item3UseLog"));

        Give(1, 5);
        GameOverManager.deathMessage = "E1";
        Gm.DamageType(0);
        Assert.Equal(2, Gm.HP);
        Engine.Step();
        Assert.Equal(3, Gm.HP);
        Assert.False(Shown(1));
        Gm.DamageType(0);
        Engine.Step();
        Assert.Equal(2, Gm.HP);
    }

    // ---- J51: descriptions ----

    [Fact]
    public void HoveringASlotShowsItsItemsTextFromTheFirstHover()
    {
        Shift();
        LocalizationManager texts = LocalizationDrop.Inst.UiText;
        Give(0, 8, upgraded: true);
        Items.ShowItemDesc(0);
        Engine.Step();
        Assert.True(Items.itemDesc.activeSelf);
        Assert.Equal(texts.GetLocalizedValue("item8nameplus"), Shows(Items.itemNameText));
        Assert.Equal(texts.GetLocalizedValue("item8plus"), Shows(Items.itemDescText));

        Items.ShowDesc(3);
        Engine.Step();
        Assert.Equal(texts.GetLocalizedValue("Desc3name"), Shows(Items.itemNameText));
        Assert.Equal(texts.GetLocalizedValue("Desc3"), Shows(Items.itemDescText));
        Assert.DoesNotContain(LocalizationManager.missingTextString, Shows(Items.itemDescText));

        Items.UseItem(0);
        Assert.False(Items.itemDesc.activeSelf);
    }

    // ---- J52, J53: selling and upgrading at the trader ----

    static TraderManager OpenTrader()
    {
        RouletteManager.Inst.trader.SetActive(true);
        Engine.Step();
        return RouletteManager.Inst.trader.GetComponent<TraderManager>();
    }

    [Fact]
    public void SellingPaysThreeCoinsOrThirtyForAnUpgradedScrapAndStopsAPassiveItem()
    {
        Shift();
        Gm.coin = 10;
        TraderManager trader = OpenTrader();
        Give(0, 11, upgraded: true);
        Give(1, 5);
        trader.Buy(3);
        Assert.True(Items.ItemRemoveBTN[0].activeSelf && Items.ItemRemoveBTN[1].activeSelf);
        Items.RemoveItems(0);
        Assert.Equal(40, Gm.coin);
        Assert.False(Shown(0));
        Assert.False(Items.ItemRemoveBTN[0].activeSelf || Items.ItemRemoveBTN[1].activeSelf);

        trader.Buy(3);
        Items.RemoveItems(1);
        Assert.Equal(43, Gm.coin);
        Assert.Equal(-1, Items.ItemsID[1].iD);
        GameOverManager.deathMessage = "E1";
        Gm.DamageType(0);
        Engine.Step();
        Assert.Equal(2, Gm.HP);
    }

    [Fact]
    public void UpgradingCostsThreeCoinsAndIsRefusedForSomeItemsOrWithoutCoins()
    {
        Shift();
        TraderManager trader = OpenTrader();
        Gm.coin = 4;
        Give(0, 8);
        Give(1, 5);
        trader.Buy(4);
        Assert.True(Items.ItemRemoveBTN[2].activeSelf && Items.ItemRemoveBTN[3].activeSelf);
        Items.UpgradeItems(1);
        Assert.False(Items.ItemsID[1].plus);
        Assert.True(Logged("itemNoPlusLog"));
        Assert.Equal(4, Gm.coin);
        Assert.False(Items.ItemRemoveBTN[2].activeSelf);

        Items.UpgradeItems(0);
        Assert.True(Items.ItemsID[0].plus);
        Assert.True(Items.ItemsID[0]._UpgradeText.activeSelf);
        Assert.Equal(1, Gm.coin);

        Give(0, 8);
        Items.UpgradeItems(0);
        Assert.False(Items.ItemsID[0].plus);
        Assert.StartsWith("RnoCoin-", ((LocalizedText)Wiring.Get(RadiosManager.Inst, "_Text")).key);
        trader.Buy(4);
        Assert.False(Items.ItemRemoveBTN[2].activeSelf);

        foreach (int id in new[] { 5, 10, 15, 17, 66 })
        {
            Give(0, id);
            Assert.False(Items.NoPlus(0));
        }
        Give(0, 8, upgraded: true);
        Assert.False(Items.NoPlus(0));
    }
}

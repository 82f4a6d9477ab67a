// Items, the trader and the event panels (J49-J61): using, describing, selling and upgrading the two item
// slots, the passive items, item boxes behind the doors, the item-card draw, the trader, the playing-card
// challenge, the altar, the security-alarm dots and the vent door, played in a shift of the start's scene.
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own shift through Shift and then works on the shared singletons
/// ItemManager.Inst and GameManager.Inst. The asserts rest on a new shift's values, such as 3 HP,
/// which one hit lowers to 2.
/// </summary>
public class ItemTests
{
    static ItemManager Items => ItemManager.Inst;
    static GameManager Gm => GameManager.Inst;
    /// <summary>
    /// A slot counts as filled while its item box object is active, and every emptied slot in these
    /// tests hides it.
    /// </summary>
    static bool Shown(int slot) => Items.ItemsID[slot].itemBox.activeSelf;

    // A shift on `day` whose only visitor is `visitor` (the first comes 15 s in), the pointer on no door.
    static void Shift(int day = 2, string visitor = "CardMan")
    {
        Play.Shift(visitor, day);
        Play.Hover(null);
        // Stops the test at once if the shift never reached its running state.
        Assert.True(GameManager.startGame);
    }

    // What the item-card pick, the trader and the rewards do to fill a slot with a given item.
    static void Give(int slot, int id, bool upgraded = false)
    {
        Items.SetCustomItem(slot, id);
        // The assignment inside the call sets plus and shows or hides the upgrade label in one
        // step, so after Give the flag and the label agree.
        Items.ItemsID[slot]._UpgradeText.SetActive(Items.ItemsID[slot].plus = upgraded);
    }

    // A log line (GameManager.Log) shown with this key: the copy's text holds the key until its Start reads it.
    static bool Logged(string key) =>
        Gm.logBoxtr.GetComponentsInChildren<LocalizedText>(true).Any(t => t.key == key || Shows(t) == key);

    /// <summary>
    /// Reads the TMP_Text on the same object as the LocalizedText, so the comparison sees what the
    /// player sees.
    /// </summary>
    static string Shows(LocalizedText t) => t.GetComponent<TMP_Text>().text;

    // The player opens door i, and leaves the pointer on it.
    static void Open(int i)
    {
        Play.Open(Play.Door(i));
        Assert.True(Play.Door(i).doorIsOpen);
    }

    // ---- J49: using an item ----

    [Fact]
    public void UsingAnItemHealsPaysOrHurtsAndEmptiesItsSlot()
    {
        Shift();
        Gm.HP = 1;
        // Upgraded item 0 heals 2, taking HP from 1 to 3, and using it empties its slot.
        Give(0, 0, upgraded: true);
        Items.UseItem(0);
        Assert.Equal(3, Gm.HP);
        Assert.False(Shown(0));

        // Item 8 pays a varying sum of coins, so the test checks only the range 5 to 10.
        Give(0, 8);
        Items.UseItem(0);
        Assert.InRange(Gm.coin, 5, 10);

        // Both the manager's oxygen and the scanner's are set to 50, so the test can see item 13
        // raise each one to 80.
        Gm.oxygen = Gm.scanner.oxygen = 50;
        Give(1, 13);
        Items.UseItem(1);
        Assert.Equal(80, Gm.oxygen);
        Assert.Equal(80, Gm.scanner.oxygen);

        // Item 16 pays 80 coins for one HP (3 to 2), records itself as the cause of death and
        // writes the damage log.
        int coins = Gm.coin;
        Give(0, 16);
        Items.UseItem(0);
        Assert.Equal(coins + 80, Gm.coin);
        Assert.Equal(2, Gm.HP);
        Assert.Equal("usedItem3ATK", GameOverManager.deathMessage);
        Assert.True(Logged("itemATKLog"));

        // Item 9 trades one HP for one point: HP goes from 2 to 1 and points from 0 to 1.
        Give(0, 9);
        Items.UseItem(0);
        Assert.Equal(1, Gm.point);
        Assert.Equal(1, Gm.HP);
        Assert.Equal("usedItem1ATK", GameOverManager.deathMessage);

        // Item 15 raises both the HP cap and HP by one: the cap goes from 2 to 3 and HP from 1 to
        // 2.
        Gm.HPMax = 2;
        Give(0, 15);
        Items.UseItem(0);
        Assert.Equal(3, Gm.HPMax);
        Assert.Equal(2, Gm.HP);

        // Item 12 takes one from the HP cap (3 to 2), lowers the point goal by 2 and leaves both
        // slots empty.
        int goal = Gm.pointMax;
        Give(0, 12);
        Items.UseItem(0);
        Assert.Equal(2, Gm.HPMax);
        Assert.Equal(goal - 2, Gm.pointMax);
        Assert.Equal("usedItem2ATK", GameOverManager.deathMessage);
        Assert.True(Logged("item12UseLog"));
        Assert.False(Shown(0) || Shown(1));

        // Item 1 may or may not lower the goal by one, and the test accepts either result as long
        // as the matching log line was written.
        goal = Gm.pointMax;
        Give(0, 1);
        Items.UseItem(0);
        Assert.True(Gm.pointMax == goal - 1 ? Logged("item1UseLog") : Logged("item1NoUseLog"));
    }

    [Fact]
    public void ATraderCallOpensTheTraderUnlessAPanelIsOpenAndAnUpgradedOneRefillsItsSlot()
    {
        Shift();
        // While the item-card panel is open, a trader call does nothing: the item stays in its
        // slot and the trader stays shut.
        RouletteManager.Inst.itemCardBox.SetActive(true);
        Give(0, 7);
        Items.UseItem(0);
        Assert.False(RouletteManager.Inst.trader.activeSelf);
        Assert.True(Shown(0));

        RouletteManager.Inst.itemCardBox.SetActive(false);
        // With no panel open, an upgraded trader call opens the trader and keeps the slot filled,
        // but the upgrade is cleared.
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
        // Upgraded item 6 rerolls its own slot to a different item, and the player ends with 7
        // coins.
        Give(0, 6, upgraded: true);
        Items.UseItem(0);
        Assert.NotEqual(6, Items.id[0]);
        Assert.True(Shown(0));
        Assert.Equal(7, Gm.coin);

        // Item 10 in slot 1 upgrades the item in the other slot, showing its label, and then
        // empties its own slot.
        Give(0, 8);
        Give(1, 10);
        Items.UseItem(1);
        Assert.True(Items.ItemsID[0].plus);
        Assert.True(Items.ItemsID[0]._UpgradeText.activeSelf);
        Assert.False(Shown(1));

        // Item 5 cannot be upgraded, so item 10 logs the refusal and its slot is rerolled instead
        // of emptied.
        Give(0, 5);
        Give(1, 10);
        Items.UseItem(1);
        Assert.False(Items.ItemsID[0].plus);
        Assert.True(Logged("itemNoPlusLog"));
        Assert.True(Shown(1)); // rerolled in place

        // Negative oxygen switches the scanner off on the next frame. Item 17 switches it back on
        // with 50 oxygen and shows the commander UI, and a second use adds 50 more, for 100.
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
        // Up to 30 seeds are tried until each of the three outcomes has appeared, and every single
        // use must give exactly one of them.
        for (int seed = 0; seed < 30 && !(hurt && hastened && lost); seed++)
        {
            Gm.HP = 3;
            Gm.point = 5;
            LVManager.Inst.creationTimer = 10f;
            // SetItem with true gives the red item, id 66, and draws its icon in red.
            Items.SetItem(0, true);
            Assert.Equal(66, Items.id[0]);
            Assert.Equal(Color.red, Items.ItemsID[0].itemIcon.color);
            // Seeding Unity's random generator makes each use's outcome repeatable from run to
            // run.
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
        // Upgraded item 2 waits for the next poster; one frame later the poster is hidden, 2
        // points are given and the slot is emptied.
        Give(0, 2, upgraded: true);
        RouletteManager.Inst.createPoster(false, false);
        GameObject poster = Gm.posters.Last();
        Engine.Step();
        Assert.False(poster.activeSelf);
        Assert.Equal(2, Gm.point);
        Assert.False(Shown(0));
        Assert.True(Logged("item2UseLog"));

        // Item 4 waits for a gain in points, so the manual +2 is what sets it off on the next
        // frame.
        Give(0, 4);
        Gm.point += 2;
        Engine.Step();
        Assert.Equal(7, Gm.point); // 2, +2, then 2*2-1 more
        Assert.False(Shown(0));

        // Upgraded item 14 also fires on a point gain: it pays 10 coins and leaves a plain,
        // unupgraded item in its slot.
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
        // On each pass the visitor timer is cut, so a visitor comes within 0.2 s, and the radar
        // must clear it, leaving no units and no CardMan.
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

        // Item 5 works as a shield. The hit takes HP from 3 to 2 and the next frame gives it back,
        // but the second hit, with the shield used up, stays.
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
        // An upgraded item's description uses the plus keys, here item8nameplus and item8plus.
        Give(0, 8, upgraded: true);
        Items.ShowItemDesc(0);
        Engine.Step();
        Assert.True(Items.itemDesc.activeSelf);
        Assert.Equal(texts.GetLocalizedValue("item8nameplus"), Shows(Items.itemNameText));
        Assert.Equal(texts.GetLocalizedValue("item8plus"), Shows(Items.itemDescText));

        // ShowDesc uses the DescN keys rather than item keys, and the text must never be the
        // missing-text placeholder.
        Items.ShowDesc(3);
        Engine.Step();
        Assert.Equal(texts.GetLocalizedValue("Desc3name"), Shows(Items.itemNameText));
        Assert.Equal(texts.GetLocalizedValue("Desc3"), Shows(Items.itemDescText));
        Assert.DoesNotContain(LocalizationManager.missingTextString, Shows(Items.itemDescText));

        // Using the item also closes its open description.
        Items.UseItem(0);
        Assert.False(Items.itemDesc.activeSelf);
    }

    // ---- J52, J53: selling and upgrading at the trader ----

    static TraderManager OpenTrader()
    {
        // One frame after activation the trader's start-up has run, and only then is its component
        // returned.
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
        // Buy(3) is the sell option: it shows the remove buttons of both slots.
        Give(0, 11, upgraded: true);
        Give(1, 5);
        trader.Buy(3);
        Assert.True(Items.ItemRemoveBTN[0].activeSelf && Items.ItemRemoveBTN[1].activeSelf);
        // Selling upgraded item 11 pays 30, taking coins from 10 to 40, and both remove buttons
        // hide again.
        Items.RemoveItems(0);
        Assert.Equal(40, Gm.coin);
        Assert.False(Shown(0));
        Assert.False(Items.ItemRemoveBTN[0].activeSelf || Items.ItemRemoveBTN[1].activeSelf);

        // Selling plain item 5 pays 3 and sets its id to -1. The later hit is not refunded, which
        // shows the shield stopped with the sale.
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
        // Buy(4) is the upgrade option: it shows upgrade buttons 2 and 3.
        trader.Buy(4);
        Assert.True(Items.ItemRemoveBTN[2].activeSelf && Items.ItemRemoveBTN[3].activeSelf);
        // Item 5 refuses the upgrade: nothing is charged, the refusal is logged and the buttons
        // hide.
        Items.UpgradeItems(1);
        Assert.False(Items.ItemsID[1].plus);
        Assert.True(Logged("itemNoPlusLog"));
        Assert.Equal(4, Gm.coin);
        Assert.False(Items.ItemRemoveBTN[2].activeSelf);

        // Upgrading item 8 costs 3, taking coins from 4 to 1.
        Items.UpgradeItems(0);
        Assert.True(Items.ItemsID[0].plus);
        Assert.True(Items.ItemsID[0]._UpgradeText.activeSelf);
        Assert.Equal(1, Gm.coin);

        // With 1 coin the upgrade is refused, and the radio's private _Text, read through Wiring,
        // shows a key starting with RnoCoin-.
        Give(0, 8);
        Items.UpgradeItems(0);
        Assert.False(Items.ItemsID[0].plus);
        Assert.StartsWith("RnoCoin-", ((LocalizedText)Wiring.Get(RadiosManager.Inst, "_Text")).key);
        // With 1 coin left, Buy(4) leaves the upgrade buttons hidden.
        trader.Buy(4);
        Assert.False(Items.ItemRemoveBTN[2].activeSelf);

        // NoPlus must be false for these four ids, for an empty slot given the red item, and for
        // an item 8 that is already upgraded.
        foreach (int id in new[] { 5, 10, 15, 17 })
        {
            Give(0, id);
            Assert.False(Items.NoPlus(0));
        }
        Items.ItemsID[0].itemBox.SetActive(false);
        Items.SetItem(0, true);
        Assert.False(Items.NoPlus(0));
        Give(0, 8, upgraded: true);
        Assert.False(Items.NoPlus(0));
    }

    // ---- J54: item boxes behind the doors ----

    // What the poster timer does when it rolls an item box; `trader` is its own roll.
    static ItemBoxManager NewBox(bool trader = false)
    {
        // createPoster(true, false) makes an item box as the newest poster, and trader is set
        // before the frame step so that the first frame already runs with it.
        RouletteManager.Inst.createPoster(true, false);
        ItemBoxManager box = Gm.posters.Last().GetComponent<ItemBoxManager>();
        box.trader = trader;
        Engine.Step();
        return box;
    }

    [Fact]
    public void RightClickingTheOpenDoorOfABoxOpensTheItemCardsAndClosingItLosesTheBox()
    {
        Shift();
        ItemBoxManager box = NewBox();
        // A new box sits at y = -2.3 and is listed in its door's itemBoxInDoor.
        Assert.Equal(-2.3f, box.transform.position.y, 3);
        Assert.Contains(box.gameObject, box.door.itemBoxInDoor);
        Open(box.door.doorID);
        Engine.Step();
        Assert.True(CursorManager.Inst.itemGetUI.activeSelf);
        RouletteManager.Inst.creation = false;
        // A right click on the open door takes the box: the item cards open, the box hides and
        // itemGet is cleared.
        Play.Click(1);
        Assert.True(RouletteManager.Inst.itemCardBox.activeSelf);
        Assert.False(box.gameObject.activeSelf);
        Assert.False(CursorManager.itemGet);
        RouletteManager.Inst.itemCardBox.SetActive(false);

        box = NewBox();
        Open(box.door.doorID);
        // A left click shuts the door instead, so the box is lost and no item cards open.
        Play.Click(0);
        Assert.False(box.door.doorIsOpen);
        Assert.False(box.gameObject.activeSelf);
        Assert.True(RouletteManager.Inst.creation);
        Assert.False(RouletteManager.Inst.itemCardBox.activeSelf);

        Give(0, 8);
        Give(1, 8);
        box = NewBox(); // no free slot: gone at once
        Assert.False(box.gameObject.activeSelf);
    }

    [Fact]
    public void AFakeBoxFillsBothSlotsWithRedItems()
    {
        Shift(2, "FakeItemBox");
        // Cutting the visitor timer brings the fake box at once. Holding the left button 0.7 s and
        // then right clicking takes it and fills both slots with red item 66.
        LVManager.Inst.creationTimer = 0.05f;
        UnitManager fake = Play.Visitor();
        Play.Hold(0, 0.7f);
        Play.Click(1);
        Assert.False(fake.gameObject.activeSelf);
        Assert.Equal(new[] { 66, 66 }, Items.id);
        Assert.Equal(Color.red, Items.ItemsID[1].itemIcon.color);
        Assert.False(RouletteManager.Inst.itemCardBox.activeSelf);
        Assert.True(LVManager.Inst.creation);
    }

    [Fact]
    public void ABoxHopsAwayFromTheVisitorsDoorAndATraderBoxOpensTheTraderWithTheDoor()
    {
        Shift();
        LVManager.Inst.creationTimer = 0.05f;
        UnitManager visitor = Play.Visitor();
        Play.Hover(null);
        ItemBoxManager box = NewBox();
        // The box is moved by hand from its own door's list to the visitor's door, keeping the
        // box's door field and both lists in step.
        box.door.itemBoxInDoor.Remove(box.gameObject);
        box.door = visitor.door; // as if it had come to the visitor's door
        visitor.door.itemBoxInDoor.Add(box.gameObject);
        // Within 0.2 s the box must leave the visitor's door for another door, be listed there and
        // line up with it on x.
        Engine.Run(0.2f);
        Assert.NotEqual(visitor.door, box.door);
        Assert.Contains(box.gameObject, box.door.itemBoxInDoor);
        Assert.DoesNotContain(box.gameObject, visitor.door.itemBoxInDoor);
        Assert.Equal(box.door.transform.position.x, box.transform.position.x, 3);
        visitor.gameObject.SetActive(false);

        // A trader box opens nothing until its door is opened; then the trader shows and the box
        // hides.
        ItemBoxManager trader = NewBox(trader: true);
        Assert.False(RouletteManager.Inst.trader.activeSelf);
        Play.Open(trader.door); // the trader, once on, shuts the door again
        Assert.True(RouletteManager.Inst.trader.activeSelf);
        Assert.False(trader.gameObject.activeSelf);
    }

    // ---- J55: the item-card draw ----

    static ItemCardManager Cards => RouletteManager.Inst.itemCardBox.GetComponent<ItemCardManager>();
    /// <summary>
    /// Gives the event panel component of a panel, whose ready flag the tests read.
    /// </summary>
    static EventUnitManager Panel(GameObject panel) => panel.GetComponent<EventUnitManager>();

    [Fact]
    public void TheItemCardsAreReadyAfterTheirClipRerollFromDay3AndThePickFillsTheFreeSlot()
    {
        Shift(3);
        Give(0, 8);
        RouletteManager.Inst.itemCardBox.SetActive(true);
        // Three different items are drawn, and from day 3 the reroll button shows.
        int[] drawn = Cards.itemCards.Select(c => c.itemID).ToArray();
        Assert.Equal(3, drawn.Distinct().Count());
        Assert.True(Cards.Reroll.activeSelf);
        // A pick made before the appear clip finishes is ignored, so slot 1 stays empty.
        Cards.SetItem(0);
        Assert.False(Shown(1)); // not ready before the appear clip

        // The 1.1 s covers the appear clip, after which the panel is ready. A reroll makes it not
        // ready again until the clip replays, and it hides the reroll button.
        Engine.Run(1.1f);
        Assert.True(Panel(RouletteManager.Inst.itemCardBox).ready);
        Cards.ResetItem();
        Assert.False(Panel(RouletteManager.Inst.itemCardBox).ready);
        Assert.False(Cards.Reroll.activeSelf);
        Engine.Run(1.1f);
        Cards.ShowItemDesc(2);
        Engine.Step();
        // Hovering card 2 shows the plain item key for that card's id.
        Assert.Equal("item" + Cards.itemCards[2].itemID, Items.itemDescText.key);
        // With slot 0 full, the pick fills slot 1, and the panel is gone after its closing clip.
        Cards.SetItem(2);
        Assert.Equal(Cards.itemCards[2].itemID, Items.id[1]);
        Assert.True(Shown(1));
        Engine.Run(1.1f);
        Assert.False(RouletteManager.Inst.itemCardBox.activeSelf);
    }

    [Fact]
    public void WithBothSlotsFullThePickGoesToTheScannerAndBeforeDay3ThereIsNoReroll()
    {
        Shift(2);
        Give(0, 8);
        Give(1, 8);
        RouletteManager.Inst.itemCardBox.SetActive(true);
        // On day 2 no reroll is offered.
        Assert.False(Cards.Reroll.activeSelf);
        Engine.Run(1.1f);
        // With no free slot, the pick is stored in the scanner's setItemSlot and the item-slot
        // chooser shows, while both slots keep item 8.
        Cards.SetItem(1);
        Assert.Equal(Cards.itemCards[1].itemID, Gm.scanner.setItemSlot);
        Assert.True(Items._ItemSlot.gameObject.activeSelf);
        Assert.Equal(new[] { 8, 8 }, Items.id);
    }

    // ---- J56: the event panels' shared life ----

    [Fact]
    public void APanelShutsAndLocksTheDoorsAndPausesSpawningUntilItsClipClosesIt()
    {
        Shift();
        // Door 1 is opened and a poster is made first, so the test can see the panel shut the door
        // and hide the poster.
        Open(1);
        RouletteManager.Inst.createPoster(false, false);
        GameObject poster = Gm.posters.Last();
        LVManager.Inst.creationTimer = 0.05f;
        Play.Hover(null);

        TraderManager trader = OpenTrader();
        Assert.False(poster.activeSelf);
        Assert.All(LVManager.Inst.doorsPos, p => Assert.False(p.door.doorIsOpen));
        Assert.All(LVManager.Inst.doorsPos, p => Assert.True(p.door.doorNoOpen));
        Assert.True(CameraManager.Inst.noCam);
        Open2Fails();
        Assert.Equal(10f, CameraManager.Inst.cam.orthographicSize, 1);
        // The poster timer is recorded to show that it does not run while the panel is open: 2 s
        // later it is unchanged and no visitor has come.
        float posterTimer = RouletteManager.Inst.creationTimer;
        Engine.Run(2f);
        Assert.Equal(posterTimer, RouletteManager.Inst.creationTimer);
        Assert.Equal(0, GameManager.creationUnit);
        Assert.False(LVManager.Inst.creation || RouletteManager.Inst.creation || RouletteManager.Inst.creation2);

        // EixtTrader starts the closing clip. The panel stays until 1.1 s have passed, and then
        // the doors, the camera and spawning come back.
        trader.EixtTrader();
        Assert.True(RouletteManager.Inst.trader.activeSelf);
        Engine.Run(1.1f);
        Assert.False(RouletteManager.Inst.trader.activeSelf);
        Assert.All(LVManager.Inst.doorsPos, p => Assert.False(p.door.doorNoOpen));
        Assert.False(CameraManager.Inst.noCam);
        Assert.True(LVManager.Inst.creation && RouletteManager.Inst.creation && RouletteManager.Inst.creation2);
        // The poster timer, put back by the panel's plusCreationTimer, has run again since it closed.
        Assert.InRange(RouletteManager.Inst.creationTimer, posterTimer + 1.8f, posterTimer + 2f);
        Engine.Run(2f); // EixtTrader put the visitor 1.5 s later (and the click on door 2, 0.25 s)
        Assert.Equal(1, GameManager.creationUnit);
    }

    static void Open2Fails()
    {
        // A locked door must stay shut when the player tries to open it, and the hover is cleared
        // afterwards.
        Play.Open(Play.Door(2));
        Assert.False(Play.Door(2).doorIsOpen);
        Play.Hover(null);
    }

    // ---- J57: the trader ----

    [Fact]
    public void TheTraderStocksSellsRerollsAndLeaves()
    {
        Shift();
        Gm.coin = 2;
        TraderManager trader = OpenTrader();
        Assert.Equal(7, Gm.coin); // 5 coins to a poor player
        Assert.True(Panel(RouletteManager.Inst.trader).ready);
        // The trader stocks four different items, none of them 7, 11 or 16.
        Assert.Equal(4, trader.itemID.Distinct().Count());
        Assert.DoesNotContain(trader.itemID, id => id == 7 || id == 11 || id == 16);

        trader.Buy(0); // HP full: refused
        Assert.Equal(7, Gm.coin);
        Gm.HP = 2;
        // Buy(0) heals one HP for 5 coins: HP goes from 2 to 3 and coins from 7 to 2.
        trader.Buy(0);
        Assert.Equal(3, Gm.HP);
        Assert.Equal(2, Gm.coin);
        trader.Buy(2); // too dear
        Assert.False(Shown(0));

        Gm.coin = 20;
        // Buy(1) gives item 7 and itemBuy(2) gives the third stocked item. Together they cost 6 of
        // the 20 coins, and the sold marker of stock 2 shows.
        trader.Buy(1);
        Assert.Equal(7, Items.id[0]);
        trader.itemBuy(2);
        Assert.Equal(trader.itemID[2], Items.id[1]);
        Assert.True(trader.buyItem[2].activeSelf);
        Assert.Equal(14, Gm.coin);
        trader.Buy(2); // both slots full: nothing, no charge
        Assert.Equal(14, Gm.coin);

        // After two rerolls the next one costs 6, and the new stock clears the sold marker of slot
        // 2.
        trader.ReRollBuy();
        trader.ReRollBuy();
        Assert.Equal(11, Gm.coin); // 0, then 3
        Assert.Equal(6, trader.reRollCost);
        Assert.False(trader.buyItem[2].activeSelf);
        trader.ShowItemDesc(3);
        Assert.Equal("item" + trader.itemID[3], Items.itemDescText.key);

        float visitorTimer = LVManager.Inst.creationTimer;
        trader.EixtTrader();
        // Leaving adds 1.5 s to the visitor timer.
        Assert.Equal(visitorTimer + 1.5f, LVManager.Inst.creationTimer);
        Engine.Run(1.1f);
        Assert.False(RouletteManager.Inst.trader.activeSelf);
        OpenTrader();
        Assert.Equal(0, trader.reRollCost); // restocked at each visit
    }

    // ---- J58: the playing-card challenge ----

    static PlayingCardManManager CardGame => LVManager.Inst.playingCardMan.GetComponent<PlayingCardManManager>();

    // Plays until a card is asked for (at most 5 s) and gives its index.
    static int Asked()
    {
        // 300 steps of 1/60 s make the 5 s limit, and a card counts as asked for while its getCard
        // marker shows.
        for (int f = 0; f < 300; f++)
        {
            int i = System.Array.FindIndex(CardGame.playingCards, c => c.getCard.activeSelf);
            if (i >= 0) return i;
            Engine.Step();
        }
        throw new System.Exception("no card asked for");
    }

    [Fact]
    public void TheCardMansChallengeRewardsOneMissAndItsClipClosesThePanel()
    {
        Shift(2, "CardMan");
        LVManager.Inst.creationTimer = 0.05f;
        UnitManager cardMan = Play.Visitor();
        // Holding the button 0.7 s on the visitor opens the card game and hides the visitor.
        Play.Hold(0, 0.7f);
        Assert.True(LVManager.Inst.playingCardMan.activeSelf);
        Assert.False(cardMan.gameObject.activeSelf);
        // ShowBack before the appear clip is ignored, so CardOpen stays false.
        CardGame.ShowBack(); // before the appear clip: not ready
        Assert.False(Panel(LVManager.Inst.playingCardMan).unitAnim.GetBool("CardOpen"));

        Engine.Run(1.1f);
        CardGame.ShowBack();
        // The three cards cost 1, 2 and 3.
        Assert.Equal(new[] { 1, 2, 3 }, CardGame.playingCards.Select(c => c.cardCost).OrderBy(c => c));
        int first = Asked();
        CardGame.SelectCard((first + 1) % 3); // a wrong card: marked, and the round is missed
        Assert.True(CardGame.CardXText[(first + 1) % 3].activeSelf);
        Engine.Run(1.1f);
        Assert.Equal(1, CardGame.warningCount);
        // Two correct picks finish the game with the one miss, and the cards are closed again.
        CardGame.SelectCard(Asked());
        CardGame.SelectCard(Asked());
        Engine.Run(1.1f);
        Assert.Equal(1, CardGame.warningCount);
        Assert.False(Panel(LVManager.Inst.playingCardMan).unitAnim.GetBool("CardOpen"));

        // 0.6 s later the O result shows. After another second, one miss earns 1 point and 5
        // coins, and 0.5 s after that the panel is gone.
        Engine.Run(0.6f);
        Assert.True(CardGame.oXText[0].activeSelf); // O
        Engine.Run(1f);
        Assert.Equal(1, Gm.point);
        Assert.Equal(5, Gm.coin);
        Engine.Run(0.5f);
        Assert.False(LVManager.Inst.playingCardMan.activeSelf);
    }

    [Fact]
    public void TheCardResultGoesByTheMisses()
    {
        Shift();
        PlayingCardManManager game = CardGame;
        Gm.HP = 2;
        game.warningCount = 0;
        // With no misses, Decision heals 1 HP and gives 1 point and 10 coins.
        game.Decision();
        Assert.Equal((3f, 1, 10), (Gm.HP, Gm.point, Gm.coin));

        // Two misses change nothing, and Decision hides the X that ShowOX showed.
        game.warningCount = 2;
        game.ShowOX();
        Assert.True(game.oXText[1].activeSelf); // X
        game.Decision();
        Assert.Equal((3f, 1, 10), (Gm.HP, Gm.point, Gm.coin));
        Assert.False(game.oXText[1].activeSelf);

        // Three misses cost 1 HP and 1 point and write the damage log.
        game.warningCount = 3;
        game.Decision();
        Assert.Equal((2f, 0, 10), (Gm.HP, Gm.point, Gm.coin));
        Assert.True(Logged("eventATKLog"));
    }

    // ---- J59: the altar ----

    [Fact]
    public void TheAltarsEyeDecidesARewardOrAPenaltyAndThePanelCloses()
    {
        Shift(4, "Altar");
        LVManager.Inst.creationTimer = 0.05f;
        Play.Visitor();
        Play.Hold(0, 0.7f);
        GameObject monitor = LVManager.Inst.altarMonitor;
        AltarManager altar = monitor.GetComponent<AltarManager>();
        bool rewarded = false, punished = false;
        // Up to 20 rounds are played until both outcomes have appeared, and each round starts from
        // 2 HP and 5 points.
        for (int round = 0; round < 20 && !(rewarded && punished); round++)
        {
            Assert.True(monitor.activeSelf);
            Gm.HP = 2;
            Gm.point = 5;
            // UseItem shows exactly one of the two eyes. SetItem then applies it and closes the
            // monitor: the reward eye gives +1 HP and +1 point, and the other takes one of each.
            altar.UseItem();
            bool reward = altar.eyeReward[0].activeSelf;
            Assert.NotEqual(reward, altar.eyeReward[1].activeSelf);
            altar.SetItem();
            Assert.False(monitor.activeSelf);
            Assert.Equal(reward ? (3f, 6) : (1f, 4), (Gm.HP, Gm.point));
            rewarded |= reward;
            punished |= !reward;
            monitor.SetActive(true); // the next altar visitor
        }
        Assert.True(rewarded && punished);
        Assert.True(Logged("eventATKLog"));
    }

    // ---- J60: the security-alarm dots ----

    static SecurityAlarmManager Alarm()
    {
        // Cutting the visitor timer makes the alarm event arrive within 0.2 s.
        LVManager.Inst.creationTimer = 0.05f;
        Engine.Run(0.2f);
        SecurityAlarmManager alarm = Object.FindObjectOfType<SecurityAlarmManager>();
        Assert.NotNull(alarm);
        return alarm;
    }

    [Fact]
    public void ClearingTheAlarmsDotsEndsItAndTimingOutHurts()
    {
        Shift(3, "Event_SecurityAlarm");
        SecurityAlarmManager alarm = Alarm();
        // The alarm shows 6 to 9 dots, one active child of scansPos for each count, and locks
        // every door.
        Assert.InRange(alarm.scanCount, 6, 9);
        Assert.Equal(alarm.scanCount, alarm.scansPos.Cast<Transform>().Count(d => d.gameObject.activeSelf));
        Assert.All(LVManager.Inst.doorsPos, p => Assert.True(p.door.doorNoOpen));
        // Calling Scanning once per dot clears them all. On the next frame the alarm ends with no
        // damage and the doors unlock.
        for (int n = alarm.scanCount; n > 0; n--) alarm.Scanning();
        Engine.Step();
        Assert.False(alarm.gameObject.activeSelf);
        Assert.Equal(3, Gm.HP);
        Assert.All(LVManager.Inst.doorsPos, p => Assert.False(p.door.doorNoOpen));

        int goal = Gm.pointMax;
        alarm = Alarm();
        // Left alone, the alarm is still up at 6.5 s and gone by 6.8 s. Timing out raises the
        // point goal by one and costs 1 HP.
        Engine.Run(6.5f);
        Assert.True(alarm.gameObject.activeSelf);
        Engine.Run(0.3f);
        Assert.False(alarm.gameObject.activeSelf);
        Assert.Equal(goal + 1, Gm.pointMax);
        Assert.Equal(2, Gm.HP);
        Assert.True(Logged("eventATKLog"));
        Assert.Equal(3, GameManager.creationUnit); // the visitor timer set to 0: the next came at once
    }

    // ---- J61: the vent door ----

    [Fact]
    public void HoldingTheVentDoorShutsItAndItSlidesOpenAgainButNotWhileAPanelIsShown()
    {
        Shift();
        VentManager vent = Object.FindObjectOfType<VentManager>();
        // After holding for 1 s the count is between 2.3 and 3, and the door's y offset is half of
        // what remains to the maximum.
        vent.CloseVentDoor(true);
        Engine.Run(1f);
        Assert.InRange(vent.inDoorCount, 2.3f, 3f);
        Assert.Equal((vent.inDoorCountMax - vent.inDoorCount) / 2, vent.ventDoor.anchoredPosition.y, 1);
        // By 5 s the count is at its maximum and the door at y 0, and the close sound has played
        // once.
        Engine.Run(4f);
        Assert.Equal(vent.inDoorCountMax, vent.inDoorCount, 1);
        Assert.Equal(0f, vent.ventDoor.anchoredPosition.y, 1);
        Assert.Equal(1, Engine.Lines.Count(l => l == "sound: wellClose")); // once, though held on

        // Two seconds after release the count is near 9, and while the trader is open it stays
        // frozen for the next second.
        vent.CloseVentDoor(false);
        Engine.Run(2f);
        Assert.InRange(vent.inDoorCount, 8.9f, 9.1f);
        OpenTrader();
        float held = vent.inDoorCount;
        Engine.Run(1f);
        Assert.Equal(held, vent.inDoorCount);
    }
}

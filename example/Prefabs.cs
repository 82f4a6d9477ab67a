// The prefabs the scene's fields point at, made in code and kept out of the scene (Engine.Prefab): the
// door visitors (each with UnitManager, its behaviour and the parts it uses, named with its
// death code, which the scanner reads), the day unit lists, the side-room units and artworks,
// posters, coins, item boxes, the security-alarm event and small effect objects.
using System;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Wiring;

public static class Prefabs
{
    // Fills every game behaviour on the prefab's objects, then takes the prefab out of the scene.
    static GameObject Done(GameObject go)
    {
        foreach (MonoBehaviour m in go.GetComponentsInChildren<MonoBehaviour>(true))
            if (m.GetType().Assembly == typeof(GameManager).Assembly) Fill(m);
        Engine.Prefab(go);
        return go;
    }

    // A door visitor: a sprite, UnitManager with its countdown, then the behaviour T.
    static GameObject Unit(string name, float inDoorCount = 10f, UnitManager.type type = UnitManager.type.none)
    {
        GameObject go = Go(name);
        go.AddComponent<SpriteRenderer>();
        var unit = go.AddComponent<UnitManager>();
        unit._Type = type;
        unit.inDoorCount = inDoorCount;
        return go;
    }

    static GameObject Unit<T>(string name, float inDoorCount = 10f) where T : MonoBehaviour
    {
        GameObject go = Unit(name, inDoorCount);
        go.AddComponent<T>();
        return go;
    }

    static AudioSource OwnSound(GameObject go, string name)
    {
        var s = go.AddComponent<AudioSource>();
        s.clip = Clip(name);
        return s;
    }

    // ---- door visitors ----

    static GameObject Outsider() => Done(Unit("E1_Outsider", 8f, UnitManager.type.outsider));

    static GameObject OpenMan() => Done(Unit("D1_OpenMan", 10f, UnitManager.type.openman));

    static GameObject FakeItemBox()
    {
        GameObject go = Unit("FakeItemBox", 10f, UnitManager.type.itemBox);
        go.AddComponent<ItemBoxManager>()._Fake = true;
        return Done(go);
    }

    // Its clip: ReadyJump once the door is open (the animator runs only then), then the jump clip
    // locks the door and lands the hit.
    static GameObject Insider()
    {
        GameObject go = Unit("E2_Insider");
        Animator anim = go.AddComponent<Animator>();
        anim.AddEffect("", 0.8f, "ReadyJump");
        anim.AddEffect("jump", 0.1f, "NoCloseDoor");
        anim.AddEffect("jump", 0.4f, "StartJump");
        go.AddComponent<Insider>();
        return Done(go);
    }

    static GameObject OpenAppear()
    {
        GameObject go = Unit("E3_OpenAppear");
        go.AddComponent<Animator>();
        go.AddComponent<OpenAppear>();
        return Done(go);
    }

    static GameObject BehindCloser()
    {
        GameObject go = Unit("E4_BehindCloser");
        go.AddComponent<BehindCloser>().behindCloser = Add<SpriteRenderer>("Body", go.transform);
        return Done(go);
    }

    static GameObject DoorBreaker()
    {
        GameObject go = Unit("E5_DoorBreaker");
        go.AddComponent<Animator>();
        OwnSound(go, "knockBreaking");
        go.AddComponent<DoorBreaker>().inDoorCount = 3f;
        return Done(go);
    }

    static GameObject OutsideRunner()
    {
        // Its count (10 s) ends before the open doors' own 11 s close, so waiting it out is a loss.
        GameObject go = Unit("E6_OutsideRunner");
        go.AddComponent<OutsideRunner>().runner = Go("Runner", go.transform, false);
        return Done(go);
    }

    static GameObject VisceraDoor()
    {
        GameObject go = Unit("E7_VisceraDoor");
        go.AddComponent<Animator>();
        go.AddComponent<VisceraDoor>().visceras = Go("Visceras", go.transform, false);
        return Done(go);
    }

    static GameObject Downer()
    {
        GameObject go = Unit("E8_Downer");
        var d = go.AddComponent<Downer>();
        d._Uper = Go("Uper", go.transform, false);
        d._GoUp = 5;
        return Done(go);
    }

    static GameObject ProOpener() => Done(Unit<ProOpener>("D2_ProOpener"));

    static GameObject FakeDoor()
    {
        GameObject go = Unit("D3_FakeDoor");
        go.AddComponent<FakeDoor>().bloodDoor = Go("BloodDoor", go.transform, false);
        return Done(go);
    }

    static GameObject DoorShaker()
    {
        GameObject go = Unit("D4_DoorShaker");
        go.AddComponent<Animator>();
        go.AddComponent<DoorShaker>();
        return Done(go);
    }

    static GameObject NoCloseMan() => Done(Unit<NoCloseMan>("D5_NoCloseMan"));

    static GameObject WalkerHunter()
    {
        GameObject go = Unit("D5_WalkerHunter");
        OwnSound(go, "breath");
        var w = go.AddComponent<WalkerHunter>();
        w.speed = 3f;
        w.hand = Add<SpriteRenderer>("Hand", go.transform);
        return Done(go);
    }

    static GameObject DoorMan()
    {
        GameObject go = Unit("D6_DoorMan");
        go.AddComponent<Animator>();
        go.AddComponent<DoorMan>();
        return Done(go);
    }

    static GameObject Healer(ItemBoxManager box)
    {
        GameObject go = Unit("D6_Healer", 16f);
        var h = go.AddComponent<Healer>();
        h._Text = Text("Text", go.transform);
        h.ItemBox = box;
        return Done(go);
    }

    static GameObject ADimensionDoor()
    {
        GameObject go = Unit("D7_ADimensionDoor");
        OwnSound(go, "adWind");
        var a = go.AddComponent<ADimensionDoor>();
        a.repeatGageBar = Add<Image>("Gage", go.transform);
        a._ADimension = Go("ADimension", go.transform, false);
        // The click prompt is part of the other dimension, shown with it.
        a.clickB = Add<Animator>("ClickB", a._ADimension.transform);
        return Done(go);
    }

    // Its clip opens the mouth (DoorMouth) once the opened door starts it.
    static GameObject AnotherWall()
    {
        GameObject go = Unit("D7_AnotherWall");
        go.AddComponent<Animator>().AddEffect("", 0.5f, "DoorMouth");
        go.AddComponent<AnotherWall>();
        return Done(go);
    }

    static GameObject ErrorTarget()
    {
        GameObject go = Unit("I4_ErrorTarget");
        var e = go.AddComponent<ErrorTarget>();
        e.timer = 8f;
        e.cam = Ui("ErrorCanvas", go.transform).GetComponent<RectTransform>();
        GameObject error = Ui("ErrorTarget");
        error.AddComponent<Image>();
        Engine.Prefab(error);
        e.errorTg = error.GetComponent<RectTransform>();
        return Done(go);
    }

    static GameObject EyeBlinker()
    {
        GameObject go = Unit("I4_EyeBlinker");
        GameObject eye = Go("EyeBlink");
        eye.AddComponent<SpriteRenderer>();
        Engine.Prefab(eye);
        go.AddComponent<EyeBlinker>().eyeBlink = eye;
        return Done(go);
    }

    static GameObject ProKnocker()
    {
        GameObject go = Unit("I1_ProKnocker");
        OwnSound(go, "abnormal");
        GameObject illusionGo = Go("Illusion");
        var illusion = illusionGo.AddComponent<IllusionManager>();
        illusion.illusionText = new[] { "...", "?" };
        illusion._Text = Text("Text", illusionGo.transform);
        Set(illusion, "rain", Go("Rain", illusionGo.transform, false));
        go.AddComponent<ProKnocker>().illusion = illusion;
        Done(illusionGo);
        return Done(go);
    }

    static GameObject ShadowMan() => Done(Unit<ShadowMan>("I2_ShadowMan"));

    static GameObject FakeItem()
    {
        GameObject go = Unit("I3_FakeItem");
        go.AddComponent<Animator>();
        go.AddComponent<FakeItem>().posters = Many<Sprite>("Poster", 2, null);
        return Done(go);
    }

    static GameObject NoLighter() => Done(Unit<NoLighter>("I5_NoLighter"));

    // The trap clip: TrapHim after the jump; while trapped its attack clip hits, and the last hit ends it.
    static GameObject DarkLord()
    {
        GameObject go = Unit("I6_DarkLord");
        Animator anim = go.AddComponent<Animator>();
        anim.AddEffect("jump", 1f, "TrapHim");
        anim.AddEffect("trap", 5f, "ATK", "0");
        anim.AddEffect("trap", 10f, "ATK", "1");
        go.AddComponent<DarkLord>().alarmAnim = Add<Animator>("Alarm", go.transform);
        return Done(go);
    }

    static GameObject Underwater() => Done(Unit<Underwater>("I7_Underwater"));

    // Its attack clip: ATK once it has waited long enough (it is ready after 2.2 s).
    static GameObject Echoing()
    {
        GameObject go = Unit("U3_Echoing");
        go.AddComponent<Animator>().AddEffect("", 7f, "ATK");
        go.AddComponent<Echoing>();
        return Done(go);
    }

    static GameObject CardMan(string name, CardMan.type id)
    {
        GameObject go = Unit(name);
        go.AddComponent<CardMan>().id = id;
        return Done(go);
    }

    // The security-alarm event: a panel that comes as a visitor (its name holds "Event").
    static GameObject SecurityAlarm()
    {
        GameObject go = Unit("Event_SecurityAlarm");
        Animator anim = go.AddComponent<Animator>();
        var unit = go.AddComponent<EventUnitManager>();
        unit.unitAnim = anim;
        unit.plusCreationTimer = 2f;
        var alarm = go.AddComponent<SecurityAlarmManager>();
        Set(alarm, "eventUnit", unit);
        alarm.scansPos = Go("Dots", go.transform).transform;
        alarm.scans = Go("Dot", go.transform, false);
        alarm.scanCountText = Text("Count", go.transform);
        alarm.scansGageBar = Add<Image>("Gage", go.transform);
        alarm.scansGageBar.fillAmount = 0f;
        alarm.scansGageText = Text("GageText", go.transform);
        return Done(go);
    }

    // ---- day lists: the visitors each day adds to the manual, kept from day to day; list 6 for day 7 on ----

    public static AbnormalData[] DayUnits()
    {
        ItemBoxManager box = ItemBox("HealerItemBox", false);
        GameObject[] day0 = { Outsider(), Insider(), OpenMan(), ProKnocker() };
        GameObject[] day1 = { OpenAppear(), BehindCloser() };
        GameObject[] day2 = { ProOpener(), DoorBreaker(), ShadowMan(), FakeItemBox(), CardMan("CardMan", global::CardMan.type.CardMan) };
        GameObject[] day3 = { OutsideRunner(), FakeDoor(), DoorShaker(), FakeItem(), ErrorTarget(), EyeBlinker(), SecurityAlarm(), CardMan("Scan", global::CardMan.type.Scan) };
        GameObject[] day4 = { VisceraDoor(), NoCloseMan(), WalkerHunter(), DoorMan(), Healer(box), NoLighter(), DarkLord(), CardMan("Altar", global::CardMan.type.Altar) };
        GameObject[] day5 = { Downer(), ADimensionDoor(), AnotherWall(), Underwater() };
        GameObject[] later = { Echoing() };
        var lists = new AbnormalData[7];
        var all = new System.Collections.Generic.List<GameObject>();
        GameObject[][] days = { day0, day1, day2, day3, day4, day5, later };
        // GAME_VISITOR (a prefab name, e.g. E2_Insider) makes it the only visitor of every day.
        string only = Environment.GetEnvironmentVariable("GAME_VISITOR");
        GameObject[] one = Array.FindAll(Array.ConvertAll(days, d => Array.Find(d, u => u.name == only)), u => u != null);
        // The boss's alter egos (A1_Cassian1 to 3) may be picked the same way.
        if (one.Length == 0 && only != null) one = Array.FindAll(CassianUnits().abnormalData, u => u.name == only);
        for (int d = 0; d < 7; d++)
        {
            all.AddRange(days[d]);
            lists[d] = Units(one.Length > 0 ? one : all.ToArray());
            lists[d].name = "Day" + d;
        }
        return lists;
    }

    // Boss stage: Cassian's alter egos (a1 opens three doors, a2 leaves at once, a3 waits).
    public static AbnormalData CassianUnits()
    {
        var units = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Unit("A1_Cassian" + (i + 1));
            var c = go.AddComponent<BossUnitCassian>();
            c._Type = (BossUnitCassian.type)i;
            // a1's alter egos are shown: the code only moves them to the two doors it opens.
            c.alterEgo = new[] { Go("AlterEgo0", go.transform, i == 0), Go("AlterEgo1", go.transform, i == 0) };
            foreach (GameObject ego in c.alterEgo) ego.AddComponent<SpriteRenderer>();
            units[i] = Done(go);
        }
        return Units(units);
    }

    // ---- side room ----

    static GameObject SideUnit(string name, params Type[] behaviours)
    {
        GameObject go = Go(name);
        go.AddComponent<SpriteRenderer>();
        foreach (Type t in behaviours) go.AddComponent(t);
        return go;
    }

    public static AbnormalData SideRoomUnits()
    {
        GameObject coder = SideUnit("D1_RandomCoder", typeof(EHWUnitManager));
        OwnSound(coder, "runnig");
        coder.AddComponent<RandomCoder>();
        // AbaddonClone's own timer is an inspector value: 5 s, as EchoUnradar's.
        GameObject abaddon = SideUnit("D1_AbaddonClone", typeof(EHWUnitManager), typeof(AbaddonClone));
        abaddon.GetComponent<AbaddonClone>().timer = 5f;
        return Units(
            Done(SideUnit("D1_EHWUnit", typeof(EHWUnitManager))),
            Done(abaddon),
            Done(SideUnit("D1_EchoUnradar", typeof(EHWUnitManager), typeof(EchoUnradar))),
            Done(coder),
            Done(SideUnit("D1_NonExistent", typeof(EHWUnitManager), typeof(NonExistent))),
            // NeckOpener's click hides the radar before its EHWUnitManager shows the code.
            Done(SideUnit("D7_NeckOpener", typeof(NeckOpener), typeof(EHWUnitManager))),
            Done(SideUnit("EHWPoster", typeof(EHWPosterManager))),
            Done(SideUnit("D7_EHWFakePoster", typeof(EHWFakePoster))),
            Done(SideUnit("D1_ErrorDoor", typeof(ErrorDoor))));
    }

    static GameObject Artwork(string name, Type variant, bool animated = false)
    {
        GameObject go = Go(name);
        go.AddComponent<SpriteRenderer>();
        if (animated) go.AddComponent<Animator>();
        var art = go.AddComponent<ArtWorkUnitManager>();
        art.startCountBar = Add<Image>("StartCountBar", go.transform, false);
        // Degrees per unit of "Mouse X" while dragging (0.1 a pixel): 100 px turn it 20 degrees.
        art.rotationSpeed = 2f;
        go.AddComponent(variant);
        return Done(go);
    }

    public static AbnormalData Artworks() => Units(
        Artwork("D1_DoNotTouchMe", typeof(DoNotTouchMe)),
        Artwork("D1_LongTimeNoLife", typeof(LongTimeNoLife), true),
        Artwork("D1_ErrorArtwork", typeof(ErrorArtwork)),
        Artwork("D1_YourPoster", typeof(YourPoster)));

    // ---- posters, coins, item boxes ----

    public static PosterManager Poster(string name, bool coin)
    {
        GameObject go = Go(name);
        go.AddComponent<SpriteRenderer>();
        var p = go.AddComponent<PosterManager>();
        p.coin = coin;
        Done(go);
        return p;
    }

    public static ItemBoxManager ItemBox(string name, bool fake)
    {
        GameObject go = Go(name);
        go.AddComponent<SpriteRenderer>();
        var b = go.AddComponent<ItemBoxManager>();
        b._Fake = fake;
        Done(go);
        return b;
    }

    // ---- effects ----

    // A full-screen filter (damage red, recovery) whose clip switches it off when it has played.
    public static GameObject Filter(string name)
    {
        GameObject go = Go(name);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>().AddEffect("", 1f, go, false);
        Engine.Prefab(go);
        return go;
    }

    // The scanner's ping: an Animator with two coloured sprites, switched off when its clip ends.
    public static Animator Ping()
    {
        GameObject go = Go("Ping");
        Animator anim = go.AddComponent<Animator>();
        anim.AddEffect("", 1f, go, false);
        Add<SpriteRenderer>("Color", go.transform);
        Add<SpriteRenderer>("Color2", go.transform);
        Engine.Prefab(go);
        return anim;
    }
}

// The "MainGame" scene, made in code as the scene file would hold it:
// every manager on its GameObject, the serialized fields the scripts read pointing at the right objects,
// the inspector values the code needs, panels inactive, prefabs kept out of the scene (Prefabs.cs).
// "CreditScene" is the same scene with MainManuManager.mainGame off.
using System.Collections.Generic;
using Febucci.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.UI;
using static Wiring;

/// <summary>
/// Builds the same object tree as the main game with mainGame false; inside this builder that
/// changes only menu.mainGame and RadiosManager.story, which becomes true.
/// </summary>
public static class CreditScene
{
    // The radio plays at once (RadiosManager's !mainGame branch) and returns to MainGame at its end.
    public static void Build() => MainGameScene.Build(false);
}

/// <summary>
/// Builds the scene top-down: the camera and canvases first, then the world doors, then each
/// manager with its fields. Objects made early are handed to later managers: the fade, the HUD
/// transform `ui`, the in-game HUD `hudT`, the ping prefab and the doors array. The static helpers
/// below build subpanels and return the root object or component the caller stores.
/// </summary>
public static class MainGameScene
{
    /// <summary>
    /// Entry point for the main game: passes true, so menu.mainGame is true and radio.story is
    /// false.
    /// </summary>
    public static void Build() => Build(true);

    /// <summary>
    /// Order matters here: texts that a manager relies on are created before that manager's
    /// component is added. GameManager's fields are finished piecemeal, with scanner, bossUnit,
    /// manualUI and lobbyUI assigned further down, before gm is filled near the end.
    /// </summary>
    public static void Build(bool mainGame)
    {
        // ---- camera rig: Camera tagged MainCamera, creak AudioSource, camAnim Animator, 2D light ----
        GameObject camGo = Go("Main Camera");
        // Unity's Camera.main looks cameras up by this tag.
        camGo.tag = "MainCamera";
        // A z of -10 keeps the camera behind the z = 0 plane that the doors and other world
        // objects are placed on.
        camGo.transform.position = new Vector3(0f, 1.4f, -10f);
        Camera cam = camGo.AddComponent<Camera>();
        // Half the view height in world units, so the view is 24 units tall.
        cam.orthographicSize = 12f;
        // The creak clip goes on the camera's own AudioSource, not on a separate object.
        camGo.AddComponent<AudioSource>().clip = Clip("creak");
        Animator camAnim = camGo.AddComponent<Animator>();
        var camera = camGo.AddComponent<CameraManager>();
        camera.cam = cam;
        camera.camAnim = camAnim;
        camera.noCam = true;
        camera.lighter = Add<Light2D>("Light", camGo.transform);
        Fill(camera);

        // ---- canvases: the HUD ones are tagged "UI" for F8 ----
        GameObject hud = Ui("Canvas");
        // Only this canvas gets the tag; MenuCanvas and the Cursor canvas stay untagged, so
        // lookups by "UI" do not find them.
        hud.tag = "UI";
        hud.AddComponent<Canvas>();
        // Most panels below are parented here.
        Transform ui = hud.transform;
        GameObject menuGo = Ui("MenuCanvas");
        menuGo.AddComponent<Canvas>();

        // ---- world: doors, flashlight, lights ----
        Transform world = Go("World").transform;
        // One x per door, with index 0 centred and mirrored pairs at ±6 and ±12.5. The index
        // becomes the doorID inside Door(), so doors[3] stands at x 12.5 with doorID 3.
        float[] doorX = { 0f, -6f, 6f, 12.5f, -12.5f };
        var doors = new DoorsPos[5];
        // Each CreationPos shares its door's x, so doors[i].creationPos lines up with
        // doors[i].door.
        for (int i = 0; i < 5; i++) doors[i] = new DoorsPos { door = Door(i, world, doorX[i]), creationPos = Go("CreationPos" + i, world, doorX[i], 0f).transform };

        // ---- shared parts ----
        FadeActivate fade = Add<FadeActivate>("Fade", ui);
        // Both fade children are created inactive under the Fade object.
        fade.fadeIn = Ui("FadeIn", fade.transform, false);
        fade.fadeOut = Ui("FadeOut", fade.transform, false);

        // ---- MainManuManager: on a GameObject with a Canvas, the title state on ----
        var menu = menuGo.AddComponent<MainManuManager>();
        // True for MainGame and false for CreditScene, which is the only input that tells the two
        // builds apart.
        menu.mainGame = mainGame;
        menu.title = true;
        menu.statData = new AchievementData(true, new List<int>(), 0, 1, 0, "");
        menu.ManuSet = Ui("ManuSet", menuGo.transform, false);
        // PauseSet is created active, under ManuSet, which starts inactive.
        menu.pauseSet = Ui("PauseSet", menu.ManuSet.transform);
        menu.OptionSet = Ui("OptionSet", menu.ManuSet.transform, false);
        menu.FPSSet = Ui("FPSSet", menuGo.transform, false);
        // Three underbar objects, all inactive, under ManuSet.
        menu._ManuUnderBar = Many<GameObject>("UnderBar", 3, menu.ManuSet.transform, false);
        Transform options = menu.OptionSet.transform;

        // Options: language dropdown, cursor lock toggle, the feedback form.
        GameObject locGo = Go("Localization");
        // The Localization object sits at the root, not under a canvas; its two
        // LocalizationManagers are children with different data types.
        var loc = locGo.AddComponent<LocalizationDrop>();
        loc.UiText = Add<LocalizationManager>("UIText", locGo.transform);
        loc.UiText.textDataType = LocalizationManager.dataType.UIText;
        loc.Story = Add<LocalizationManager>("Story", locGo.transform);
        loc.Story.textDataType = LocalizationManager.dataType.Story;
        var dropdown = Add<TMP_Dropdown>("LanguageDropdown", options);
        // Fields passed to Set by name instead of being assigned directly are wired the same way
        // throughout this file.
        Set(loc, "LocalizationDropdown", dropdown);
        // The new dropdown index is discarded, so SelectButton is called with no argument.
        dropdown.onValueChanged.AddListener(_ => loc.SelectButton()); // the dropdown's On Value Changed

        var gamePlay = Go("SetGamePlay").AddComponent<SetGamePlay>();
        var cursorLock = Add<Toggle>("CursorLockToggle", options);
        Set(gamePlay, "mousetrap_Toggle", cursorLock);
        // The toggle's bool goes straight into CursorLockBtn as its argument.
        cursorLock.onValueChanged.AddListener(gamePlay.CursorLockBtn); // the toggle's On Value Changed

        GameObject feedbackGo = Ui("Feedback", options);
        var feedback = feedbackGo.AddComponent<FeedbackManager>();
        Set(feedback, "_FeedbackUI", Add<TMP_InputField>("FeedbackInput", feedbackGo.transform));
        feedback.categoryBug = Add<Toggle>("CategoryBug", feedbackGo.transform);
        feedback.categoryFeedback = Add<Toggle>("CategoryFeedback", feedbackGo.transform);
        feedback.SendFeedbackUI = Ui("SendFeedbackUI", feedbackGo.transform, false);
        // The third argument is the text authored on the object, which a LocalizedText takes as
        // its key.
        feedback.SendFeedbackText = LText("SendFeedbackText", feedback.SendFeedbackUI.transform, "SendFeedback");
        Fill(feedback);

        // ---- GameManager and its HUD ----
        var gm = Go("GameManager").AddComponent<GameManager>();
        gm.gameModes = GameManager.mode.normal;
        gm.pointMax = 5; // > point at the title, or the win check fires there
        // Starts as an empty list, not null.
        gm.posters = new List<GameObject>();
        gm.fade = fade;

        // The title UI is created active, so the title screen shows at load.
        GameObject titleGo = Ui("TitleUI", ui);
        gm.titleUI = titleGo.AddComponent<Animator>();
        gm.verText = Text("Version", titleGo.transform);
        Set(gm, "dayText", Text("Day", titleGo.transform));
        gm.startText = LText("StartText", titleGo.transform, "StartDoor");
        gm.startText2 = LText("StartText2", titleGo.transform, "DoorKnock");
        // Three stars, all inactive, under the title.
        gm.stars = Many<GameObject>("Star", 3, titleGo.transform, false);
        // IconUIs belong to the title (hidden on entering the lobby, shown back at the title); the manual
        // and eye buttons are the shift's, hidden only by the day-9 ending.
        gm.IconUIs = Ui("IconUIs", ui);
        Set(gm, "manualBTN", Ui("ManualButton", ui));
        Set(gm, "eyeBTN", Ui("EyeButton", ui));
        // The radar HUD is active from the start, unlike the panels below it.
        gm._RaderUI = Ui("RaderUI", ui);
        gm.newManual = Ui("NewManual", ui, false);
        gm.unendingBTN = Ui("UnendingButton", ui, false);
        // An inactive Animator object that carries the end-content UI.
        gm.endContentUI = Add<Animator>("EndContentUI", ui, false);

        // The in-game HUD starts inactive; every HUD child below is parented to it through hudT,
        // and rectPos is its own RectTransform.
        GameObject inGame = Ui("InGameUI", ui, false);
        Transform hudT = inGame.transform;
        gm.InGameUI = inGame;
        gm.rectPos = inGame.GetComponent<RectTransform>();
        gm.dayText2 = Text("Day", hudT);
        gm.TimeText = Text("Time", hudT);
        Set(gm, "pointText", Text("Points", hudT));
        Set(gm, "coinText", Text("Coins", hudT));
        Set(gm, "oxygenNameText", Text("OxygenName", hudT));
        Set(gm, "oxygenText", Text("Oxygen", hudT));
        // Three HP bars, created active inside the inactive HUD.
        gm.HPBar = Many<GameObject>("HPBar", 3, hudT);
        gm.soulHPBar = Ui("SoulHPBar", hudT, false);
        Set(gm, "HPBarAnim", Add<Animator>("HPBarAnim", hudT));
        gm.refilOxygenGage = Ui("RefilGage", hudT); // GameManager.Start hides it, after its text's Start
        Set(gm, "refilOxygenGageText", Text("RefilTime", gm.refilOxygenGage.transform));
        gm.refilOxygenNameText = Text("RefilName", gm.refilOxygenGage.transform);
        gm.refilText = LText("RefilText", gm.refilOxygenGage.transform, "RefilOxygen");
        gm.tranningGuideT = Ui("TrainingGuide", hudT, false);
        Set(gm, "easterEgg", Ui("EasterEgg", ui, false));
        Set(gm, "easterEggImage", Ui("EasterEggImage", ui, false));
        // These two share the name "EasterEggImage" with the single object set just above; the
        // fields point at the objects themselves, so the duplicate names do not mix them up.
        Set(gm, "easterEggImages", Many<GameObject>("EasterEggImage", 2, ui, false));

        // Log boxes: inactive templates whose text is set before each copy; copies go under logBoxtr.
        gm.logBoxtr = Ui("Logs", ui).GetComponent<RectTransform>();
        Set(gm, "logBox", LogTemplate("ManualLog", ui));
        Set(gm, "logBox2", LogTemplate("Log", ui));
        // The filters are prefabs kept out of the scene, not children of the canvas.
        Set(gm, "damageFilter", Prefabs.Filter("DamageFilter"));
        Set(gm, "recoveryFilter", Prefabs.Filter("RecoveryFilter"));

        // Flashlight and BgLight start active, while OpenLight, Fan and Gas start inactive.
        gm.flashlight = Go("Flashlight", world).transform;
        gm.openLight = Go("OpenLight", world, false);
        gm.bgLight = Go("BgLight", world);
        gm.fan = Go("Fan", world, false);
        gm.gas = Go("Gas", world, false);

        // ---- LVManager: the five doors (doorID = index), seven unit lists, the two event panels ----
        var lv = Go("LVManager").AddComponent<LVManager>();
        // This is the same array built at the top, so doors[i].door.doorID equals i.
        lv.doorsPos = doors;
        // Seven lists, each adding its day's visitors to those of earlier days. Units starts on
        // the day-0 list, which holds four visitors unless GAME_VISITOR picks one.
        lv.unitsData = Prefabs.DayUnits();
        lv.units = lv.unitsData[0];
        lv.creationTimer = 15f;
        // Spawning starts off; the 15 s is the creation interval it uses once creation is on.
        lv.creation = false;
        // Both event panels are built inactive under the HUD canvas.
        lv.playingCardMan = PlayingCardPanel(ui);
        lv.altarMonitor = AltarPanel(ui);
        Fill(lv);

        // ---- RouletteManager: poster, coin and item-box prefabs; trader and item-card panels ----
        var roulette = Go("RouletteManager").AddComponent<RouletteManager>();
        // One poster prefab with coin false, and two coin prefabs with coin true.
        roulette.items = Prefabs.Poster("Poster", false);
        Set(roulette, "coin", Prefabs.Poster("Coin", true));
        Set(roulette, "coin2", Prefabs.Poster("Coin2", true));
        // The item box prefab here is a real box (fake false), unlike the FakeItemBox visitor.
        Set(roulette, "itemBoxs", Prefabs.ItemBox("ItemBox", false));
        // Two separate intervals, 8 s and 5 s.
        roulette.creationTimer = 8f;
        roulette.creationTimer2 = 5f;
        roulette.trader = TraderPanel(ui);
        roulette.itemCardBox = ItemCardPanel(ui);
        Fill(roulette);

        // ---- ItemManager: two slots, 18 item icons, 4 sell/upgrade buttons ----
        // The description panel comes first: its texts' Start (which takes the authored text as key) runs
        // before ItemManager.Start hides it, not at the first hover, after the hover has set the keys.
        GameObject itemDesc = Ui("ItemDesc", ui);
        LocalizedText itemName = LText("ItemName", itemDesc.transform);
        LocalizedText itemDescText = LText("ItemDescText", itemDesc.transform);
        var items = Go("ItemManager").AddComponent<ItemManager>();
        Transform slots = Ui("ItemSlots", ui).transform;
        // Two slots: itemID holds the slot index (0 or 1), while iD starts at -1 and each box
        // starts inactive.
        items.ItemsID = new IDs[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject box = Ui("ItemBox" + i, slots, false);
            items.ItemsID[i] = new IDs { itemBox = box, itemIcon = Add<Image>("Icon", box.transform), _UpgradeText = Ui("Upgrade", box.transform, false), itemID = i, iD = -1 };
        }
        // Two ints, zero by default.
        items.id = new int[2];
        // Eighteen sprites with no parent object.
        items.ItemIcons = Many<Sprite>("Item", 18, null);
        items.ItemRemoveBTN = Many<GameObject>("RemoveButton", 4, slots, false);
        items.itemDesc = itemDesc;
        items.itemNameText = itemName;
        items.itemDescText = itemDescText;
        items._ItemSlot = Add<Image>("ScannerSlot", slots, false);
        items._ItemSlot2 = Add<Image>("ScannerSlot2", slots, false);

        // ---- ProposalManager: no reward picked (-1), five rule flags ----
        var proposal = Go("ProposalManager").AddComponent<ProposalManager>();
        proposal.proposalID = new List<int>();
        // The chained assignment sets both reward IDs to -1.
        proposal.rewardID = proposal.rewardID2 = -1;
        // Five flags, all false by default.
        Set(proposal, "gameMode", new bool[5]);

        // ---- EnvironmentManager ----
        GameObject envGo = Go("Environment", world);
        var env = envGo.AddComponent<EnvironmentManager>();
        Set(env, "gateText", Text("GateText", envGo.transform));
        // The field takes the text component that LText returns, not the LocalizedText itself.
        Set(env, "gateIDText", LText("GateIDText", envGo.transform, "GateIDText").text);
        Set(env, "dayIDText", LText("DayID", envGo.transform, "toDay0"));
        // Five ice doors, matching the five entries of doorX, plus two ruin doors, all inactive.
        Set(env, "iceDoor", Many<GameObject>("IceDoor", 5, envGo.transform, false));
        Set(env, "ruinDoors", Many<GameObject>("RuinDoor", 2, envGo.transform, false));
        Fill(env);

        // ---- CursorManager (persistent): icon with an Image, the item prompt ----
        GameObject cursorGo = Ui("Cursor");
        cursorGo.AddComponent<Canvas>();
        var cursor = cursorGo.AddComponent<CursorManager>();
        // The field stores the icon Image's RectTransform, not the Image.
        Set(cursor, "cursorIcon", Add<Image>("CursorIcon", cursorGo.transform).GetComponent<RectTransform>());
        Set(cursor, "cursorSmallImage", Add<Image>("CursorSmall", cursorGo.transform));
        cursor.itemGetUI = Ui("ItemGetUI", cursorGo.transform, false);
        // A plain text with a fixed English prompt, not a LocalizedText.
        Text("Text", cursor.itemGetUI.transform, "[RMB]: Get");

        // ---- Mic: its AudioSource holds only what it records ----
        Go("Mic").AddComponent<AudioSource>().gameObject.AddComponent<Mic>();

        // ---- ScannerManager (the scanner drone) and its HUD ----
        GameObject scannerGo = Go("Scanner", world, 7.12f, 1.93f);
        var scanner = scannerGo.AddComponent<ScannerManager>();
        // Each pair sets a lower and an upper bound: 4 to 6 for speed and 1 to 3 s for idle time.
        scanner.moveSpeedMin = 4f;
        scanner.moveSpeedMax = 6f;
        scanner.minIdleTime = 1f;
        scanner.maxIdleTime = 3f;
        // The same ping prefab is handed to AnotherPlayerCursor1 further down.
        Animator ping = Prefabs.Ping();
        Set(scanner, "pingObj", ping);
        // Child 0 is "Color" and child 1 is "Color2", in the order Prefabs.Ping adds them;
        // reordering those children swaps the two fields.
        Set(scanner, "pingColor", ping.transform.GetChild(0).GetComponent<SpriteRenderer>());
        Set(scanner, "pingColor2", ping.transform.GetChild(1).GetComponent<SpriteRenderer>());
        Set(scanner, "scan", Add<Animator>("Scan", scannerGo.transform, false));
        GameObject scannerUi = Ui("ScannerUI", hudT);
        LocalizedText sayText = LText("ScannerSay", scannerUi.transform, "", false, LocalizedText.type.Story);
        // The scanner's speech switches itself off 3 s after each time it is shown.
        SelfOff(sayText.gameObject, 3f);
        Set(scanner, "_Text", sayText);
        Set(scanner, "oxygenUI", Ui("ScannerOxygen", scannerUi.transform));
        // oxygenUI is only reachable through Set, so GetGo reads the object back from the field
        // that was just written.
        scanner.nameText = Text("ScannerName", GetGo(scanner, "oxygenUI").transform);
        Set(scanner, "oxygenText", Text("Oxygen", GetGo(scanner, "oxygenUI").transform));
        scanner.commanderAllUI = Ui("Commander", scannerUi.transform);
        Set(scanner, "commanderList", Ui("CommanderList", scanner.commanderAllUI.transform, false));
        scanner.guideT = Ui("ScannerGuide", scannerUi.transform, false);
        Fill(scanner);
        // This ties the scanner to GameManager; the reverse link is not set here.
        gm.scanner = scanner;

        // ---- BossUnitManager ----
        var boss = Go("BossUnitManager").AddComponent<BossUnitManager>();
        // The boss starts at ID 0, and its Cassian units come from a separate prefab list.
        boss.bossID = 0;
        Set(boss, "anotherCassianUnits", Prefabs.CassianUnits());
        Fill(boss, ui);
        gm.bossUnit = boss;

        // ---- ManualManager on manualUI (active); the panel itself starts hidden ----
        gm.manualUI = Manual(ui);

        // ---- RadiosManager: dialogue box, typewriter wired to inTextEventShow, speakers ----
        Radio(ui, fade, mainGame);

        // ---- GameOverManager ----
        GameOver(ui);

        // ---- the lobby (inactive; LobbyManager added after its texts so their Start runs first) ----
        gm.lobbyUI = Lobby(ui);
        // GameManager is filled only here, after scanner, bossUnit, manualUI and lobbyUI have been
        // assigned.
        Fill(gm, ui, "units");

        // ---- side room: door, radar, EHWManager (switches itself off), artworks ----
        GameObject sideRoom = Go("SideRoom", world, -20f, 0f);
        var ehwDoor = sideRoom.AddComponent<EHWDoorManager>();
        ehwDoor.doorClose = true;
        ehwDoor.rectTransform = Ui("SideDoor", ui).GetComponent<RectTransform>();
        Fill(ehwDoor);
        // The radar panel is inactive and goes to EHWManager as its target.
        GameObject radarGo = Ui("RadarUI", ui, false);
        var radar = radarGo.AddComponent<RadarUI>();
        Fill(radar);
        var ehw = Add<EHWManager>("EHWManager", sideRoom.transform);
        ehw.targetRadarUI = radar;
        ehw.creationPos = Go("EHWCreationPos", sideRoom.transform).transform;
        ehw.units = Prefabs.SideRoomUnits();
        // Both side-room managers spawn every 4 s.
        ehw.creationTimer = 4f;
        Fill(ehw);
        var art = Add<ArtWorkManager>("ArtWorkManager", sideRoom.transform);
        art.creationPos = Go("ArtCreationPos", sideRoom.transform).transform;
        art.artWork = Prefabs.Artworks();
        // Four artwork sprites, the same count as the four prefabs Prefabs.Artworks returns.
        art.artWorks = Many<Sprite>("ArtWork", 4, null);
        art.creationTimer = 4f;
        Fill(art);

        // ---- the rest ----
        var vent = Go("VentManager").AddComponent<VentManager>();
        // The vent door is a HUD element, so its RectTransform is stored.
        vent.ventDoor = Ui("VentDoor", ui).GetComponent<RectTransform>();
        vent.inDoorCountMax = 10f;
        Fill(vent);

        var ai = Go("AnotherPlayerCursor").AddComponent<AnotherPlayerCursor1>();
        // This shares the ping prefab with the scanner.
        ai.pingObj = ping;
        Fill(ai);

        var statistics = Go("StatisticsManager").AddComponent<StatisticsManager>();
        // Eight stat texts under a Statistics panel inside the options page.
        statistics.statTexts = Many<TMP_Text>("Stat", 8, Ui("Statistics", options).transform);
        // EyeManager on the eye button: its EventTrigger calls Imagination(true/false) on press and release.
        var eye = GetGo(gm, "eyeBTN").AddComponent<EyeManager>();
        eye.guideT = Ui("EyeGuide", ui, false);
        Fill(eye);
        Fill(Go("SteamAchievement").AddComponent<SteamAchievement>());
        Fill(Go("SteamLeaderboard").AddComponent<SteamLeaderboard>());
        Fill(Go("DiscordController").AddComponent<DiscordController>());
        Fill(menu, menuGo.transform);
        Fill(loc);
        Fill(gamePlay);
    }

    /// <summary>
    /// Casts whatever Get returns; a null field gives null, and a field of another type throws
    /// InvalidCastException.
    /// </summary>
    static GameObject GetGo(Component c, string field) => (GameObject)Get(c, field);

    // An Animator clip that switches its own object off `after` seconds after it comes on.
    static void SelfOff(GameObject go, float after)
    {
        Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        a.AddEffect("", after, go, false);
    }

    /// <summary>
    /// A door at x, with child objects for the outside, side door, count bar, animation and sounds;
    /// doorID is the index the caller passes.
    /// </summary>
    static DoorManager Door(int id, Transform parent, float x)
    {
        GameObject go = Go("Door" + id, parent, x, 0f);
        var d = go.AddComponent<DoorManager>();
        d.doorID = id;
        Set(d, "outDoor", Go("OutDoor", go.transform));
        d.sideDoor = Go("SideDoor", go.transform, false);
        d.startCountBar = Add<Image>("StartCountBar", go.transform, false);
        Animator anim = Add<Animator>("DoorAnim", go.transform);
        // A disabled Animator does not update, so the door's clip stays still until something
        // enables it.
        anim.enabled = false;
        Set(d, "doorAnim", anim);
        Set(d, "doorHandle", Go("DoorHandle", anim.transform));
        // Five AudioSources under the door, one per sound name.
        d.knock = Sound("knock", go.transform);
        d.knock2 = Sound("knock2", go.transform);
        Set(d, "open", Sound("open", go.transform));
        Set(d, "close", Sound("close", go.transform));
        Set(d, "doorOpennig", Sound("doorOpennig", go.transform));
        // Both lists start empty, not null.
        d.itemInDoor = new List<PosterManager>();
        d.itemBoxInDoor = new List<GameObject>();
        return d;
    }

    /// <summary>
    /// Copies of this inactive template keep its Animator, so each copy switches itself off 3 s
    /// after it appears.
    /// </summary>
    static LogBox LogTemplate(string name, Transform parent)
    {
        GameObject t = Ui(name, parent, false);
        SelfOff(t, 3f);
        // The code writes a key into the text before each copy; the copy's LocalizedText looks it up.
        return new LogBox { _LogBoxUI = t, _LogText = LText("Text", t.transform).text };
    }

    // An event panel: its own Animator (unitAnim) whose clip calls ShowReady once it appears.
    static (GameObject go, EventUnitManager unit) EventPanel(string name, Transform parent)
    {
        // Each event panel starts inactive under the HUD canvas.
        GameObject go = Ui(name, parent, false);
        Animator anim = go.AddComponent<Animator>();
        anim.AddEffect("", 1f, "ShowReady");
        var unit = go.AddComponent<EventUnitManager>();
        unit.unitAnim = anim;
        // Two seconds, the same value SecurityAlarm uses.
        unit.plusCreationTimer = 2f;
        return (go, unit);
    }

    /// <summary>
    /// Trader event: after its "OnMonitor" clip plays for 1 s the panel switches off; four item
    /// slots with icons and sold markers.
    /// </summary>
    static GameObject TraderPanel(Transform parent)
    {
        (GameObject go, EventUnitManager unit) = EventPanel("Trader", parent);
        go.GetComponent<Animator>().AddEffect("OnMonitor", 1f, go, false);
        var trader = go.AddComponent<TraderManager>();
        Set(trader, "eventUnit", unit);
        trader.cost = new[] { 5, 3, 3, 0, 3 };
        trader.itemID = new int[4];
        // Four icons and four inactive "Sold" markers, one per entry of itemID.
        trader.itemIcon = Many<Image>("ItemIcon", 4, go.transform);
        trader.buyItem = Many<GameObject>("Sold", 4, go.transform, false);
        trader.coinText = Text("Coins", go.transform);
        trader.reRollCostText = Text("ReRollCost", go.transform);
        Fill(trader);
        return go;
    }

    /// <summary>
    /// Item card event: the panel switches off 1 s into its "CardOpen" clip; three cards, each with
    /// an icon.
    /// </summary>
    static GameObject ItemCardPanel(Transform parent)
    {
        (GameObject go, EventUnitManager unit) = EventPanel("ItemCardBox", parent);
        go.GetComponent<Animator>().AddEffect("CardOpen", 1f, go, false);
        var cards = go.AddComponent<ItemCardManager>();
        Set(cards, "eventUnit", unit);
        cards.itemCards = new ItemCard[3];
        for (int i = 0; i < 3; i++) cards.itemCards[i] = new ItemCard { itemCardIcon = Add<Image>("Card" + i, go.transform) };
        // The reroll button starts hidden.
        cards.Reroll = Ui("Reroll", go.transform, false);
        Fill(cards);
        return go;
    }

    /// <summary>
    /// Playing-card event with three cards whose costs are 1, 2 and 3 (i + 1).
    /// </summary>
    static GameObject PlayingCardPanel(Transform parent)
    {
        (GameObject go, EventUnitManager unit) = EventPanel("PlayingCardMan", parent);
        // The closing clip, when the third round sets CardOpen false: the O/X mark, the result, the panel off.
        Animator anim = go.GetComponent<Animator>();
        // The three effects fire in time order: ShowOX at 0.5 s, Decision at 1.5 s, then the panel
        // switches off at 2 s.
        anim.AddEffect("!CardOpen", 0.5f, "ShowOX");
        anim.AddEffect("!CardOpen", 1.5f, "Decision");
        anim.AddEffect("!CardOpen", 2f, go, false);
        var man = go.AddComponent<PlayingCardManManager>();
        Set(man, "eventUnit", unit);
        man.playingCards = new PlayingCard[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject card = Ui("Card" + i, go.transform);
            man.playingCards[i] = new PlayingCard { card = card, getCard = Ui("GetCard", card.transform, false), cardCost = i + 1 };
        }
        // Index 0 is the O mark and index 1 is the X mark.
        man.oXText = new[] { Ui("O", go.transform, false), Ui("X", go.transform, false) };
        // One inactive X per card.
        man.CardXText = Many<GameObject>("CardX", 3, go.transform, false);
        man.OXText = Text("OXText", go.transform);
        Fill(man);
        return go;
    }

    /// <summary>
    /// An inactive altar panel with two eye-reward objects, both hidden.
    /// </summary>
    static GameObject AltarPanel(Transform parent)
    {
        GameObject go = Ui("AltarMonitor", parent, false);
        var altar = go.AddComponent<AltarManager>();
        altar.eyeReward = Many<GameObject>("EyeReward", 2, go.transform, false);
        return go;
    }

    // The handbook: pages E, D, I, U, (page 4), collection; entries named E1..E8, D1..D8, I1..I8, U1..U5.
    // The panel is on at load, so that its texts' Start (which takes the authored text as key) runs
    // before ManualManager.Start keys the entries by day; its Animator starts with "NoShow" set, so
    // ManualManager.FixedUpdate hides the panel 0.5 s later.
    static GameObject Manual(Transform parent)
    {
        GameObject go = Ui("ManualUI", parent);
        GameObject panel = Ui("ManualPanel", go.transform);
        var scroll = Add<ScrollRect>("Scroll", panel.transform);
        Transform content = scroll.content;
        // Six pages: entries go on pages 0 to 3, page 4 gets none, and page 5 holds the
        // collection.
        GameObject[] pages = Many<GameObject>("Page", 6, content);
        var entries = new List<LocalizedText>();
        string[] letters = { "E", "D", "I", "U" };
        int[] counts = { 8, 8, 8, 5 };
        // 8 + 8 + 8 + 5 = 29 entries in order, so _ManualLogTexts[8] is D1 and [24] is U1.
        for (int p = 0; p < 4; p++)
            for (int n = 1; n <= counts[p]; n++)
                entries.Add(LText(letters[p] + n, pages[p].transform, "ManualAccessDenied"));
        var collection = new CollectionItem[3];
        // Three collection rows on page 5, each with an active title, an inactive item and a
        // LearnMore text under the title.
        for (int i = 0; i < 3; i++)
        {
            GameObject title = Ui("CollectionTitle" + i, pages[5].transform);
            collection[i] = new CollectionItem
            {
                _CollectionTitle = title,
                _CollectionItem = Ui("CollectionItem" + i, pages[5].transform, false),
                _CollectionLearnMore = LText("LearnMore", title.transform, "LearnMore"),
            };
        }
        var manual = go.AddComponent<ManualManager>();
        manual.scroll = scroll;
        manual.rectTransform = panel.GetComponent<RectTransform>();
        manual.manuals = pages;
        // Six page buttons, one per page.
        manual.manualBTN = Many<GameObject>("PageButton", 6, panel.transform);
        // The highlight starts hidden, and its RectTransform is stored.
        manual.manualHilight = Ui("Hilight", panel.transform, false).GetComponent<RectTransform>();
        manual._ManualLogTexts = entries.ToArray();
        manual._CollectionItem = collection;
        Animator anim = panel.AddComponent<Animator>();
        anim.SetBool("NoShow", true);
        Set(manual, "anim", anim);
        manual.easterEgg = Ui("EasterEgg", panel.transform, false);
        return go;
    }

    // Outside the main game the story is on from the start, so clicks advance the lines.
    static void Radio(Transform parent, FadeActivate fade, bool mainGame)
    {
        GameObject box = Ui("DialogBox", parent);
        Animator boxAnim = box.AddComponent<Animator>();
        // The dialogue box switches itself off 0.5 s into its "end" clip.
        boxAnim.AddEffect("end", 0.5f, box, false);
        LocalizedText line = LText("Line", box.transform, "", true, LocalizedText.type.Story);
        // The typewriter sits on the line's own object.
        var typewriter = line.gameObject.AddComponent<TextAnimatorPlayer>();
        LocalizedText speaker = LText("Name", box.transform, "", true, LocalizedText.type.Story);

        var radio = Go("RadiosManager").AddComponent<RadiosManager>();
        // Each time the typewriter finishes showing a line, RadiosManager.inTextEventShow is
        // called.
        typewriter.onTextShowed.AddListener(radio.inTextEventShow);
        radio.dialogBox = boxAnim;
        // story is on only outside the main game.
        radio.story = !mainGame;
        Set(radio, "_Text", line);
        Set(radio, "_NameText", speaker);
        Set(radio, "fade", fade);
        Set(radio, "bg", Ui("Bg", parent, false));
        radio.skipBTN = Ui("SkipButton", box.transform, false);
        Set(radio, "nextReadyImage", Ui("NextReady", box.transform, false));
        GameObject choice = Ui("Choice", box.transform, false);
        Set(radio, "_ChoiceBTN", choice);
        Set(radio, "_ChoiceBTNText", LText("Choice1", choice.transform, "", true, LocalizedText.type.Story));
        Set(radio, "_ChoiceBTNText2", LText("Choice2", choice.transform, "", true, LocalizedText.type.Story));
        GameObject choice3 = Ui("Choice3", box.transform, false);
        Set(radio, "_ChoiceBTN3", choice3);
        Set(radio, "_ChoiceBTNText3", LText("Choice3Text", choice3.transform, "", true, LocalizedText.type.Story));
        // Character portraits live under Character_Morgana, which starts hidden.
        radio.Character_Morgana = Ui("Character", parent, false);
        radio._MorganaCassian = Ui("MorganaCassian", parent, false);
        Set(radio, "pastScene", Ui("PastScene", parent, false));
        Set(radio, "showGimic", Ui("Gimic", parent, false));
        Set(radio, "showFirewall", Add<Animator>("Firewall", parent, false));
        Set(radio, "showStar", Add<Image>("GoldStar", parent, false));
        Set(radio, "showEnding1", Add<Animator>("Ending1", parent, false));
        Set(radio, "showEnding2", Ui("Ending2", parent, false));
        Set(radio, "glitch", Clip("glitch"));
        // One Characters entry per speaker index, four in all.
        var speakers = new Characters[Speakers];
        for (int i = 0; i < speakers.Length; i++)
        {
            Image portrait = Add<Image>("Character" + i, radio.Character_Morgana.transform, false);
            speakers[i] = new Characters
            {
                character = portrait,
                characterAnim = portrait.gameObject.AddComponent<Animator>(),
                expres = i == 1 || i == 2,
                characterExpres = Many<Sprite>("Expression", 4, null),
            };
        }
        Set(radio, "characters", speakers);
        Fill(radio);
    }

    // Dialogue speakers: <chat0> to <chat3> in the story data; 1 and 2 change expression (<expr0..3>).
    const int Speakers = 4;

    static void GameOver(Transform parent)
    {
        var over = Go("GameOverManager").AddComponent<GameOverManager>();
        // The ending day is 7.
        over._EndingDay = 7;
        // The game-over panel starts inactive and has its own Animator.
        GameObject lost = Ui("GameOverUI", parent, false);
        lost.AddComponent<Animator>();
        over.gameOverUI = lost;
        Set(over, "gameOverTitleText", Text("Title", lost.transform));
        Set(over, "_DeathInforText", Text("DeathInfo", lost.transform));
        over._DeathMessageText = Text("DeathMessage", lost.transform);
        // The code writes a key into these texts before the panel's first showing (their Start).
        Set(over, "deathTextText", LText("DeathText", lost.transform, "UI_GameOver"));
        Set(over, "_TIPText", LText("Tip", lost.transform, "TIP_0"));
        over.easterEgg = Ui("EasterEgg", lost.transform, false);

        // The win panel's texts, buttons and star; the buttons and star start hidden.
        GameObject win = Ui("GameWinUI", parent, false);
        Set(over, "gameWinUI", win);
        Set(over, "_InfoText", Text("Info", win.transform));
        // The total text is created inactive, unlike its neighbours.
        Set(over, "_TotalText", Text("Total", win.transform, "", false));
        Set(over, "nextDayBTN", Ui("NextDayButton", win.transform, false));
        Set(over, "skipBTN", Ui("SkipButton", win.transform, false));
        Set(over, "showStar", Ui("Star", win.transform, false));
        Set(over, "_Day5NectDayext", Text("NextDay", win.transform));

        // The error panel with its text, unauthorized text, image and three error sprites.
        GameObject err = Ui("ErrUI", parent, false);
        Set(over, "errUI", err);
        Set(over, "errUIText", Text("Text", err.transform));
        Set(over, "UnauthorizedText", Text("Unauthorized", err.transform));
        Set(over, "errUIimage", Add<Image>("Image", err.transform));
        Set(over, "errUIimages", Many<Sprite>("Error", 3, null));
        // The boss-clear panel starts hidden.
        over.BossClearUI = Ui("BossClearUI", parent, false);
        Fill(over, parent);
    }

    /// <summary>
    /// Builds the inactive lobby: its texts and panels first, then LobbyManager with every field
    /// set by name.
    /// </summary>
    static GameObject Lobby(Transform parent)
    {
        GameObject go = Ui("LobbyUI", parent, false);
        Transform t = go.transform;
        TMP_Text day = Text("Day", t);
        // The goal starts on the training key, of type UI.
        LocalizedText goal = LText("Goal", t, "goalDayTRAINING", true, LocalizedText.type.UI);
        LocalizedText memo = LText("Memo", t, "ManualTuto");
        TMP_Text newManual = Text("NewManual", t, "", false);
        GameObject nameUi = Ui("NameUI", t, false);
        Animator nameAnim = nameUi.AddComponent<Animator>();
        // The name panel's clip, played when SetName enables the animator: the panel closes at its end
        // (ResetName's one-frame pulse does not reach it).
        nameAnim.AddEffect("", 0.5f, nameUi, false);
        TMP_InputField nameInput = Add<TMP_InputField>("NameInput", nameUi.transform);
        TMP_Text name = Text("Name", t);
        GameObject rewards = Ui("Rewards", t);
        GameObject scanners = Ui("AddScanner", t, false);

        var lobby = go.AddComponent<LobbyManager>();
        Set(lobby, "rectPos", go.GetComponent<RectTransform>());
        Set(lobby, "dayLobbyText", day);
        Set(lobby, "dayGoalText", goal);
        Set(lobby, "MemoText", memo);
        Set(lobby, "_NewManualText", newManual);
        Set(lobby, "nameUI", nameAnim);
        Set(lobby, "_NameSetUI", nameInput);
        Set(lobby, "_NameText", name);
        // Four reward slots and four scanner slots, all hidden.
        Set(lobby, "_rewardUIs", Many<GameObject>("Reward", 4, rewards.transform, false));
        Set(lobby, "rewardCountText", Text("RewardCount", rewards.transform));
        Set(lobby, "_NoRewardUI", Ui("NoReward", rewards.transform, false));
        Set(lobby, "_ScannerAddUI", scanners);
        Set(lobby, "_addScannerUIs", Many<GameObject>("Scanner", 4, scanners.transform, false));
        Set(lobby, "addScannerCountText", Text("ScannerCount", scanners.transform));
        // Six NoDay objects, created active, unlike the other lobby panels.
        Set(lobby, "_NoDayUIs", Many<GameObject>("NoDay", 6, t, true));
        Set(lobby, "_NoPropUI", Ui("NoProposal", t, false));
        Set(lobby, "_NoPropUI2", Ui("NoProposal2", t, false));
        Set(lobby, "_Day7UI", Ui("Day7", t, false));
        Set(lobby, "_NoBossUI", Ui("NoBoss", t, false));
        Fill(lobby);
        return go;
    }
}

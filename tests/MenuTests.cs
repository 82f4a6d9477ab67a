// J1 to J14: the pause menu, its buttons, the F7/F8 keys, the language, the localized texts, the cursor lock,
// the custom cursor and the item prompt, played through the start's MainGame scene.
using System.IO;
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the pause menu and its buttons, the F7 and F8 keys, the language choice, the cursor lock,
/// the custom cursor and the item prompt through scripted input on the MainGame scene. Loads counts
/// the "scene: MainGame" lines in the engine log, so the start itself counts as one and each reload
/// adds one. Most tests make a fresh save, start the game, then press keys or call MainManuManager
/// methods directly, stepping the engine so that frame updates take effect. Time.timeScale,
/// MainManuManager.Manu and the activeSelf of ManuSet, OptionSet and pauseSet together show whether
/// the game is paused and which panel is up.
/// </summary>
public class MenuTests
{
    static MainManuManager Menu => MainManuManager.Inst;
    static int Loads => Engine.Lines.Count(l => l == "scene: MainGame");

    // From the title into the lobby (title off), as the player opens a door.
    static void ToLobby()
    {
        // A 1 s hold on door 0 opens it, and hovering nothing afterwards takes the pointer off the
        // door.
        Play.Open(Play.Door(0), 1);
        Play.Hover(null);
    }

    [Fact]
    public void EscapeOnTheTitleOpensTheOptionsAndAgainClosesTheMenu()
    {
        Play.NewSave();
        Play.Start();
        // An under-bar is turned on so the test can see Escape hide it.
        Menu._ManuUnderBar[1].SetActive(true);

        // On the title, Escape pauses at timeScale 0 and opens the options instead of the pause
        // panel.
        Play.Key(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(MainManuManager.Manu);
        Assert.True(Menu.ManuSet.activeSelf && Menu.OptionSet.activeSelf);
        Assert.False(Menu.pauseSet.activeSelf);
        Assert.False(Menu._ManuUnderBar[1].activeSelf);

        // Escape again while the title's options are open closes the whole menu.
        Play.Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MainManuManager.Manu);
        Assert.False(Menu.ManuSet.activeSelf || Menu.OptionSet.activeSelf);
        Assert.True(Menu.pauseSet.activeSelf);
    }

    [Fact]
    public void EscapeInTheLobbyPausesAndTheErrorScreenClosesTheMenu()
    {
        Play.NewSave(2);
        Play.Start();
        ToLobby();

        // In the lobby, Escape opens the pause panel without the options, and a second Escape
        // resumes.
        Play.Key(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Menu.ManuSet.activeSelf && Menu.pauseSet.activeSelf);
        Assert.False(Menu.OptionSet.activeSelf);
        Play.Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Menu.ManuSet.activeSelf);

        // While the ending's error screen shows, GameOverManager shuts a menu opened over it.
        ((GameObject)Wiring.Get(GameOverManager.Inst, "errUI")).SetActive(true);
        Play.Key(KeyCode.Escape);
        Assert.False(MainManuManager.Manu);
        Assert.False(Menu.ManuSet.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void OptionsToggleInThePauseMenuAndClosingThemOnTheTitleResumes()
    {
        Play.NewSave(2);
        Play.Start();
        ToLobby();
        Play.Key(KeyCode.Escape);
        // Option shows the options over the pause panel and hides them again, while the menu stays
        // open and the game stays paused.
        Menu.Option();
        Assert.True(Menu.OptionSet.activeSelf && Menu.pauseSet.activeSelf);
        Menu.Option();
        Assert.False(Menu.OptionSet.activeSelf);
        Assert.True(Menu.ManuSet.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        // Back on the title, where Escape opens straight into the options, Option closes the whole
        // menu and resumes.
        Play.Start();
        Play.Key(KeyCode.Escape);
        Menu.Option();
        Assert.False(Menu.ManuSet.activeSelf || Menu.OptionSet.activeSelf || Menu.pauseSet.activeSelf);
        Assert.False(MainManuManager.Manu);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ContinueClosesTheMenuAndDoesNothingWhenItIsShut()
    {
        Play.NewSave(2);
        Play.Start();
        ToLobby();
        Play.Key(KeyCode.Escape);
        Menu.Option();

        // GameContinue resumes and closes every panel; a second call with the menu already shut
        // leaves time at 1 and opens nothing.
        Menu.GameContinue();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MainManuManager.Manu);
        Assert.False(Menu.ManuSet.activeSelf || Menu.OptionSet.activeSelf);

        Menu.GameContinue();
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Menu.ManuSet.activeSelf);
    }

    [Fact]
    public void RDuringAShiftAndTheMenusRetryReloadMainGame()
    {
        Play.NewSave(2);
        Play.Start();
        Play.Key(KeyCode.R); // on the title: no shift, no reload
        Assert.Equal(1, Loads);

        // R during a shift reloads MainGame and returns to the title with no shift running.
        Play.Shift(null);
        Assert.True(GameManager.startGame);
        Play.Key(KeyCode.R);
        Assert.Equal(2, Loads);
        Assert.True(Menu.title);
        Assert.False(GameManager.startGame);

        // GameRetry from the pause menu also reloads, and leaves the game unpaused with the menu
        // closed.
        Play.Key(KeyCode.Escape);
        Menu.GameRetry();
        Engine.Step();
        Assert.Equal(3, Loads);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MainManuManager.Manu);
    }

    [Fact]
    public void RetryAfterADeathReloadsOnceAfterTheFade()
    {
        Play.Shift(null);
        GameOverManager.deathMessage = "E1";
        // Three hits in a row end the shift, and the game-over panel is up within half a second.
        for (int i = 0; i < 3; i++) GameManager.Inst.DamageType(0);
        Engine.Run(0.5f);
        Assert.True(GameOverManager.Inst.gameOverUI.activeSelf);
        Play.Key(KeyCode.R); // the shift is over: R does nothing here
        Assert.Equal(1, Loads);

        // Two Retry calls start one fade: the reload comes after more than 1.9 s and by 2.1 s, and
        // no second reload follows in the next 2.5 s.
        GameOverManager.Inst.Retry();
        GameOverManager.Inst.Retry(); // pressed twice
        Assert.True(GameManager.Inst.fade.fadeOut.activeSelf);
        Engine.Run(1.9f);
        Assert.Equal(1, Loads);
        Engine.Run(0.2f);
        Assert.Equal(2, Loads);
        Engine.Run(2.5f);
        Assert.Equal(2, Loads);
        Assert.False(GameOverManager.Inst.gameOverUI.activeSelf);
    }

    [Fact]
    public void CreditsPlayTheRadioAndComeBackToMainGame()
    {
        Play.NewSave(4);
        Play.Start();
        Play.Key(KeyCode.Escape);
        // CreditsScene loads the credit scene, clears mainGame and runs at time scale 1.
        Menu.CreditsScene();
        Engine.Run(0.5f);
        Assert.True(Play.Printed("scene: CreditScene"));
        Assert.False(Menu.mainGame);
        Assert.Equal(1f, Time.timeScale);
        // Wiring.Get reads RadiosManager's private text field so its key can be checked.
        LocalizedText line = (LocalizedText)Wiring.Get(RadiosManager.Inst, "_Text");
        Assert.Equal("S22-1", line.key); // days 3 to 5 play the set S22

        Play.Click(); // a click while the line types finishes it
        Assert.Equal("S22-1", line.key);
        // A click after the line has finished moves on to the next line of the set.
        Play.Click();
        Assert.Equal("S22-2", line.key);

        // Left Shift ends the credits; MainGame loads again after more than 1.9 s and by 2.1 s,
        // and mainGame is set again.
        Play.Key(KeyCode.LeftShift);
        Engine.Run(1.9f);
        Assert.Equal(1, Loads);
        Engine.Run(0.2f);
        Assert.Equal(2, Loads);
        Assert.True(Menu.mainGame);
    }

    [Fact]
    public void CreditsOnTheFirstDayPlayThatDaysLines()
    {
        // On day 1 the credits play that day's S1 lines instead of the S22 set.
        Play.NewSave(1);
        Play.Start();
        Menu.CreditsScene();
        Engine.Run(0.5f);
        Assert.Equal("S1-1", ((LocalizedText)Wiring.Get(RadiosManager.Inst, "_Text")).key);
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        Play.NewSave();
        Play.Start();
        Play.Key(KeyCode.Escape);
        // GameExit sets the engine's quit flag and logs "quit".
        Menu.GameExit();
        Assert.True(Engine.Quit);
        Assert.True(Play.Printed("quit"));
    }

    [Fact]
    public void BothLinkButtonsOpenTheirAddress()
    {
        Play.NewSave();
        Play.Start();
        // Each OnClick_Links call logs "url: " followed by the address it was given, unchanged.
        Menu.OnClick_Links("https://example.org/menu");
        GameOverManager.Inst.OnClick_Links("https://example.org/over");
        Assert.True(Play.Printed("url: https://example.org/menu"));
        Assert.True(Play.Printed("url: https://example.org/over"));
    }

    [Fact]
    public void DeletingTheSaveGoesBackToDayZeroAndReloads()
    {
        string dir = Play.NewSave(3, "KIM");
        Play.Start();
        // A save with a collection item, a later day and a name is written first, so the delete
        // has something to clear.
        Menu.statData.Save(new System.Collections.Generic.List<int> { 4 }, 3, 2, 1, "KIM");
        Play.Key(KeyCode.Escape);

        // DeleteSaveData rewrites StatData.json with day 0, difficulty 1, story choice 0, an empty
        // name and no items, then reloads MainGame.
        Menu.DeleteSaveData();
        Engine.Step();
        Assert.Equal(2, Loads);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Menu.statData._Day);
        Assert.Equal("", Menu.statData._Name);
        Assert.Equal("{\"_Day\":0,\"_Difficulty\":1,\"_StoryChoice\":0,\"_Name\":\"\",\"_CollectionItemIDs\":[]}",
            File.ReadAllText(dir + "/SaveData/StatData.json"));

        // Deleting an already new save changes nothing but reloads.
        Menu.DeleteSaveData();
        Engine.Step();
        Assert.Equal(3, Loads);
        Assert.Equal(0, Menu.statData._Day);
    }

    [Fact]
    public void F7ShowsAndHidesTheFpsPanelAlsoWhilePaused()
    {
        Play.NewSave();
        Play.Start();
        // F7 toggles the FPS panel, and the second press still works with the menu open at
        // timeScale 0.
        Play.Key(KeyCode.F7);
        Assert.True(Menu.FPSSet.activeSelf);
        Play.Key(KeyCode.Escape);
        Play.Key(KeyCode.F7);
        Assert.False(Menu.FPSSet.activeSelf);
    }

    [Fact]
    public void F8HidesAndShowsOnlyTheCanvasesTaggedUI()
    {
        Play.NewSave();
        Play.Start();
        // uiList holds exactly the Canvas components of objects tagged UI, in the order
        // FindGameObjectsWithTag returns them; tagged objects with no Canvas are left out.
        Canvas[] tagged = GameObject.FindGameObjectsWithTag("UI").Select(g => g.GetComponent<Canvas>()).Where(c => c != null).ToArray();
        Assert.NotEmpty(tagged);
        Assert.Equal(tagged, Menu.uiList);

        // F8 disables each tagged canvas, and a second press enables them again.
        Play.Key(KeyCode.F8);
        Assert.All(tagged, c => Assert.False(c.enabled));
        Assert.True(Menu.GetComponent<Canvas>().enabled); // the menu's canvas is not tagged
        Play.Key(KeyCode.F8);
        Assert.All(tagged, c => Assert.True(c.enabled));
    }

    [Fact]
    public void ChoosingTheLanguageReloadsTheTextsAndApplyReloadsTheScene()
    {
        string dir = Play.NewSave();
        // A stored index past the only option (1, as on a Korean system) and a language with no data.
        File.WriteAllText(dir + "/PlayerPrefs.txt", "LocalizationDropdown\t1\nLocalized\tEN\n");
        Play.Start();
        TMP_Text start = GameManager.Inst.startText.text;
        TMP_Dropdown dropdown = (TMP_Dropdown)Wiring.Get(LocalizationDrop.Inst, "LocalizationDropdown");
        // The stored index past the last option falls back to 0, and with no data for EN the start
        // text shows missingTextString while a TextAsset error is logged.
        Assert.Equal(0, dropdown.value);
        Assert.Equal(LocalizationManager.missingTextString, start.text);
        Assert.True(Play.Printed("error: TextAsset"));

        // SelectButton stores dropdown index 0 and the matching language code, and within 0.1 s
        // the start text holds a real localized value.
        LocalizationDrop.Inst.SelectButton();
        Assert.Equal(0, PlayerPrefs.GetInt("LocalizationDropdown"));
        Assert.Equal("KR", PlayerPrefs.GetString("Localized"));
        Engine.Run(0.1f);
        Assert.Equal(LocalizationDrop.Inst.UiText.GetLocalizedValue("StartDoor"), start.text);
        Assert.DoesNotContain(LocalizationManager.missingTextString, start.text);

        // ChangeLanguage reloads MainGame to apply the choice.
        LocalizationDrop.Inst.ChangeLanguage();
        Engine.Step();
        Assert.Equal(2, Loads);
    }

    [Fact]
    public void TheCursorLockIsKeptOverANewRun()
    {
        Play.NewSave();
        Play.Start();
        Toggle toggle = (Toggle)Wiring.Get(Play.Find<SetGamePlay>(), "mousetrap_Toggle");
        // Turning the toggle on confines the cursor at once and stores 1 under IscursorLock.
        toggle.isOn = true;
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.Equal(1, PlayerPrefs.GetInt("IscursorLock"));

        Cursor.lockState = CursorLockMode.None; // a new run of the game starts with a free cursor
        // On a new start the stored lock is not yet applied after 0.05 s but is by 0.1 s, and the
        // toggle is read back as on.
        Play.Start(0.05f);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Engine.Run(0.1f);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        toggle = (Toggle)Wiring.Get(Play.Find<SetGamePlay>(), "mousetrap_Toggle");
        Assert.True(toggle.isOn);

        // Turning the toggle off frees the cursor and stores 0, and a new start leaves the cursor
        // free.
        toggle.isOn = false;
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Play.Start();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(0, PlayerPrefs.GetInt("IscursorLock"));
    }

    [Fact]
    public void TheCursorFollowsThePointerAndTiltsOnEachButton()
    {
        Play.NewSave();
        Play.Start();
        // The system cursor is hidden, and the icon moves to the mouse position on the next frame.
        Assert.False(Cursor.visible);
        var icon = (RectTransform)Wiring.Get(CursorManager.Inst, "cursorIcon");
        var small = (Image)Wiring.Get(CursorManager.Inst, "cursorSmallImage");
        Engine.MousePosition = new Vector3(300, 200, 0);
        Engine.Step();
        Assert.Equal(new Vector3(300, 200, 0), icon.position);

        // The left button tilts the icon to 7 degrees and dims its image to half cyan, the right
        // button tilts it to 353 degrees (that is, -7) and dims the small image, and the middle
        // button dims both; each release brings back full cyan.
        Engine.SetMouseButton(0, true);
        Engine.Step();
        Assert.Equal(7f, icon.rotation.eulerAngles.z, 3);
        Assert.Equal(new Color(0, 0.5f, 0.5f, 1), icon.GetComponent<Image>().color);
        Engine.SetMouseButton(0, false);
        Engine.Step();
        Assert.Equal(0f, icon.rotation.eulerAngles.z, 3);
        Assert.Equal(new Color(0, 1, 1, 1), icon.GetComponent<Image>().color);

        Engine.SetMouseButton(1, true);
        Engine.Step();
        Assert.Equal(353f, icon.rotation.eulerAngles.z, 3);
        Assert.Equal(new Color(0, 0.5f, 0.5f, 1), small.color);
        Engine.SetMouseButton(1, false);
        Engine.Step();
        Assert.Equal(new Color(0, 1, 1, 1), small.color);

        Engine.SetMouseButton(2, true);
        Engine.Step();
        Assert.Equal(new Color(0, 0.5f, 0.5f, 1), small.color);
        Assert.Equal(new Color(0, 0.5f, 0.5f, 1), icon.GetComponent<Image>().color);
        Engine.SetMouseButton(2, false);
        Engine.Step();
        Assert.Equal(new Color(0, 1, 1, 1), small.color);
    }

    [Fact]
    public void TheItemPromptShowsWhileAnItemBoxIsBehindTheHoveredOpenDoor()
    {
        Play.Shift(null);
        // createPoster(true, false) makes an item box that Find picks up; its trader flag is
        // cleared and its door opened, and the prompt shows a frame later.
        RouletteManager.Inst.createPoster(true, false);
        ItemBoxManager box = Play.Find<ItemBoxManager>();
        box.trader = false;
        GameObject prompt = CursorManager.Inst.itemGetUI;
        Play.Open(box.door);
        Assert.True(box.door.doorIsOpen);
        Engine.Step();
        Assert.True(prompt.activeSelf);

        // Two frames after the pointer leaves the door the prompt is gone, and two frames after it
        // comes back the prompt shows again.
        Play.Hover(null);
        Engine.Step();
        Engine.Step();
        Assert.False(prompt.activeSelf);

        Play.Hover(box.door);
        Engine.Step();
        Engine.Step();
        Assert.True(prompt.activeSelf);
        Play.Click(1); // takes the box: the item cards come up, the prompt goes
        Engine.Step();
        Assert.False(CursorManager.itemGet);
        Assert.False(prompt.activeSelf);
        Assert.True(RouletteManager.Inst.itemCardBox.activeSelf);
    }

    [Fact]
    public void AnItemPromptLeftOverAReloadGoesAtAKey()
    {
        Play.NewSave();
        Play.Start();
        CursorManager cursor = CursorManager.Inst;
        // itemGet is static, so it outlives the reload started by GameRetry; the same
        // CursorManager instance stays as the only one, and its prompt is still showing.
        CursorManager.itemGet = true;
        Menu.GameRetry();
        Engine.Run(0.2f);
        Assert.Same(cursor, CursorManager.Inst);
        Assert.Single(Object.FindObjectsOfType<CursorManager>());
        Assert.True(cursor.itemGetUI.activeSelf);

        // Space clears the static flag and hides the prompt.
        Play.Key(KeyCode.Space);
        Engine.Step();
        Assert.False(CursorManager.itemGet);
        Assert.False(cursor.itemGetUI.activeSelf);
    }
}

/*
 * Runs the in-game and title menus. Escape toggles pause and the menu panels, F7 toggles an FPS
 * display, and F8 toggles the Canvas on each object tagged UI. Pausing sets Time.timeScale to 0,
 * and the static Manu flag records the state, which seeManu, Option and GameContinue keep in step.
 * It also loads the shared save record into statData, resets it on request, and starts scene
 * changes and quitting.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MainManuManager : MonoBehaviour
{
    public static MainManuManager Inst { get; private set; }
    /// <summary>
    /// Static, so it can be read without the instance; Start resets it to false in each new scene.
    /// </summary>
    public static bool Manu = false;
    public GameObject ManuSet;
    public GameObject OptionSet;
    public GameObject pauseSet;
    public List<Canvas> uiList = new List<Canvas>();
    Canvas can;
    public bool title = false;
    public bool mainGame = false;
    public GameObject FPSSet;
    public AchievementData statData;
    public GameObject[] _ManuUnderBar;

    private void Awake()
    {
        Inst = this;
        // Loaded in Awake so Inst.statData is filled before other objects run Start; Start loads
        // it again.
        Load();
    }

    public void Load()
    {
        if (!File.Exists(Application.persistentDataPath + "/SaveData/StatData.json"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/SaveData");
            statData.NewSaveData();
        }
        else
        {
            AchievementData json1 = JsonManager.LoadJsonFile<AchievementData>(Application.persistentDataPath, "/SaveData/StatData");
            json1.SetAchievements(json1._CollectionItemIDs, json1._Day, json1._Difficulty, json1._StoryChoice, json1._Name, statData);
        }
    }

    public void DeleteSaveData()
    {
        // Writes the default record, then reloads the main scene, which reads the record again.
        statData.NewSaveData();
        GameRetry();
    }

    void Start()
    {
        can = GetComponent<Canvas>();
        can.worldCamera = Camera.main;
        Load();
        Manu = false;
        pauseSet.SetActive(true);
        ManuSet.SetActive(false);
        OptionSet.SetActive(false);
        Time.timeScale = 1f;

        // Collected once in Start, so canvases created later are not toggled by F8.
        GameObject[] uiObjects = GameObject.FindGameObjectsWithTag("UI");

        uiList.Clear();
        foreach (GameObject obj in uiObjects)
        {
            Canvas c = obj.GetComponent<Canvas>();
            if (c != null)
            {
                uiList.Add(c);
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            seeManu();
        }

        if (Input.GetKeyDown(KeyCode.F7))
        {
            FPSSet.SetActive(!FPSSet.activeSelf);
        }
        if (Input.GetKeyDown(KeyCode.F8))
        {
            foreach (var ui in uiList)
            {
                // Each canvas is flipped on its own, so a canvas that was already hidden becomes
                // visible while the others hide.
                ui.enabled = !ui.enabled;
            }
        }
    }
    public void seeManu()
    {
        if (Manu == true)
        {
            Time.timeScale = 1f;
            Manu = false;

            ManuSet.SetActive(false);
            OptionSet.SetActive(false);
            pauseSet.SetActive(true);
        }
        else if (Manu == false)
        {
            Time.timeScale = 0f;
            Manu = true;

            ManuSet.SetActive(true);
            pauseSet.SetActive(true);

            // On the title screen the menu opens with options shown and the pause panel hidden.
            if (title)
            {
                OptionSet.SetActive(true);
                pauseSet.SetActive(false);
            }
        }
        // The underbars are hidden both when the menu opens and when it closes.
        foreach (var UnderBar in _ManuUnderBar)
        {
            UnderBar.SetActive(false);
        }
    }

    public void Option()
    {
        if (OptionSet.activeSelf)
        {
            OptionSet.SetActive(false);
            // On the title, closing options also closes the whole menu and resumes time, matching
            // seeManu, which opens options together with the menu there.
            if (title)
            {
                Time.timeScale = 1f;
                Manu = false;

                ManuSet.SetActive(false);
                pauseSet.SetActive(false);
            }
        }
        else
        {
            OptionSet.SetActive(true);
            pauseSet.SetActive(true);
        }
    }

    public void GameContinue()
    {
        // Resumes without touching pauseSet, unlike the close branch of seeManu, which turns it
        // on.
        Time.timeScale = 1f;
        Manu = false;

        ManuSet.SetActive(false);
        OptionSet.SetActive(false);
    }

    public void GameRetry()
    {
        LoadingScene.LoadScene("MainGame");
    }
    public void CreditsScene()
    {
        LoadingScene.LoadScene("CreditScene");
    }

    public void GameExit()
    {
        Application.Quit();
    }

    public void OnClick_Links(string link)
    {
        Application.OpenURL(link);
    }
}

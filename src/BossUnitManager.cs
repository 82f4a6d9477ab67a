/*
 * Runs a paged boss encounter. SetBoss arms an id and shows the start UI, StartBossSet shuts the
 * doors, and StartBoss queues the story dialogue, oxygen and manual keys. While startGame and
 * GameManager.startGame are both true, Update moves page 1 to 2 to 3 to 4 as GameManager's point
 * reaches 10, 20 and 29. Each move shuts and locks the doors, hides props, queues the next radio
 * day and clears GameManager.startGame. For boss 1, FixedUpdate flickers noSignal and drains
 * oxygen from page 2, and StartBossCutScene plays a timed camera cutscene that swaps the level's
 * unit data and reopens the doors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;


public class BossUnitManager : MonoBehaviour
{
    /// <summary>
    /// 1 turns on the noSignal timer and the time-scale effects, -1 skips the manual rekey in
    /// StartBoss, and ReSetBoss returns it to 0.
    /// </summary>
    public int bossID; // 보스ID 
    public int page; // 페이지 수
    public bool startGame; // 보스 시작
    public bool cutScence; // 엔딩인가

    [SerializeField] GameObject startBossUI;

    [SerializeField] GameObject bossDayUI;
    /// <summary>
    /// Seconds left until the next noSignal toggle for boss 1.
    /// </summary>
    float inDoorCount;

    [Header("필연적 직면::껍데기")]
    [SerializeField] GameObject boss1Line;
    [SerializeField] GameObject reminiscence;
    [SerializeField] GameObject noSignal;

    [SerializeField] GameObject anotherCassian;
    [SerializeField] AbnormalData anotherCassianUnits;
    [SerializeField] RuntimeAnimatorController bossAnim;


    /// <summary>
    /// Shows boss1Line and anotherCassian under the boss camera animator for timer seconds. It then
    /// restores the main animator, swaps the level's unit data, re-enables the menu UI, restarts
    /// the game and clears cutScence. Three seconds later it lifts the door locks and turns
    /// creation back on.
    /// </summary>
    public IEnumerator ShowBossCutScenes(float timer)
    {
        GameManager.Inst.fade.fadeIn.SetActive(true);
        boss1Line.SetActive(true);
        anotherCassian.SetActive(true);
        CameraManager.Inst.camAnim.runtimeAnimatorController = bossAnim;
        yield return new WaitForSeconds(timer);
        anotherCassian.SetActive(false);
        CameraManager.Inst.camAnim.runtimeAnimatorController = CameraManager.Inst.camMainAnim;
        // From here LVManager draws units from anotherCassianUnits.
        LVManager.Inst.units = anotherCassianUnits;
        foreach (var f in MainManuManager.Inst.uiList)
        {
            f.enabled = true;
        }
        bossDayUI.SetActive(true);
        GameManager.Inst.dayText2.gameObject.SetActive(true);
        boss1Line.SetActive(false);
        GameManager.Inst.fade.fadeIn.SetActive(true);
        // Setting GameManager.startGame again lets Update resume, and clearing cutScence stops
        // Update from re-shutting the doors.
        GameManager.startGame = true;
        RadiosManager.Inst.story = false;
        cutScence = false;
        yield return new WaitForSeconds(3f);
        // Clears the noDoor and doorNoOpen flags that Update's cutscene branch set on every door.
        for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
        {
            LVManager.Inst.doorsPos[i].door.noDoor = false;
            LVManager.Inst.doorsPos[i].door.doorNoOpen = false;
        }
        LVManager.Inst.creation = RouletteManager.Inst.creation = true;
        StopAllCoroutines();
    }

    private void Start()
    {
        // Page 1 means Update's first threshold is 10 points.
        page = 1;
    }

    /// <summary>
    /// For boss 1, this queues radio day 7 with 42 lines, sets both oxygen values to 50, rolls the
    /// first flicker delay and resets every manual entry to ManualNo.
    /// </summary>
    public void StartBoss()
    {
        if (bossID == 1)
        {
            RadiosManager.Inst.story = true;
            RadiosManager.Inst.day = 7;
            RadiosManager.Inst.countMax = 42;
            RadiosManager.Inst.count = 1;
            RadiosManager.Inst.SeeDialogue();
            GameManager.Inst.noStory = false;
            startGame = true;
            reminiscence.SetActive(true);
            GameManager.Inst.scanner.oxygen = GameManager.Inst.oxygen = 50;
            // Integer Random.Range excludes its max, so the first flicker comes after 5 to 15
            // whole seconds.
            this.inDoorCount = UnityEngine.Random.Range(5, 16);
            foreach (var t in GameManager.manual._ManualLogTexts)
            {
                string name = t.gameObject.name;
                t.key = $"ManualNo";
                t.p = 0;
            }
        }
        // This runs for boss 1 as well and overrides the entries named U1 to U5. For bossID 1, an
        // entry named U3 ends with key Manual-Boss1-3, and any other entry keeps ManualNo.
        if (bossID != -1)
        {
            foreach (var t in GameManager.manual._ManualLogTexts)
            {
                string name = t.gameObject.name;
                if (name == "U1")
                {
                    t.key = $"Manual-Boss{bossID.ToString()}-1";
                }
                if (name == "U2")
                {
                    t.key = $"Manual-Boss{bossID.ToString()}-2";
                }
                if (name == "U3")
                {
                    t.key = $"Manual-Boss{bossID.ToString()}-3";
                }
                if (name == "U4")
                {
                    t.key = $"Manual-Boss{bossID.ToString()}-4";
                }
                if (name == "U5")
                {
                    t.key = $"Manual-Boss{bossID.ToString()}-5";
                }
                t.p = 0;
            }
        }
    }
    /// <summary>
    /// Closes every door. For any positive boss id it also marks each door noDoor while clearing
    /// doorNoOpen.
    /// </summary>
    public void StartBossSet()
    {
        startBossUI.SetActive(false);
        for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
        {
            LVManager.Inst.doorsPos[i].door.Door(false);
            if (bossID >= 1)
            {
                LVManager.Inst.doorsPos[i].door.doorNoOpen = false;
                LVManager.Inst.doorsPos[i].door.noDoor = true;
            }
        }
    }

    /// <summary>
    /// Arms the boss id and shows the start UI, which ReSetBoss hides again after zeroing the id.
    /// </summary>
    public void SetBoss(int id)
    {
        bossID = id;
        startBossUI.SetActive(true);
    }
    public void ReSetBoss()
    {
        bossID = 0;
        startBossUI.SetActive(false);
    }

    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed step, so the flicker countdown still
    /// runs in seconds.
    /// </summary>
    private void FixedUpdate()
    {
        if (startGame && GameManager.startGame && bossID >= 1)
        {
            if (bossID == 1)
            {
                ReminiscenceTimer();
            }
        }
    }

    /// <summary>
    /// Everything here needs both start flags and a positive id. Clearing GameManager.startGame at
    /// a page change therefore freezes the page checks until ShowBossCutScenes sets it again.
    /// </summary>
    private void Update()
    {
        if (startGame && GameManager.startGame && bossID >= 1)
        {
            if (bossID == 1)
            {
                ReminiscencePassive();
            }
            // Page 1 ends at 10 points. The transition hides units and posters, locks every door,
            // hides the trader, card box and card man, and starts radio day 8 with 47 lines. It
            // also stops unit creation and clears GameManager.startGame.
            if (page == 1 && GameManager.Inst.point >= 10)
            {
                if (GameManager.Inst.units != null) // 사운드 초기화
                {
                    GameManager.Inst.units.SetActive(false);
                }
                for (int i = 0; i < GameManager.Inst.posters.Count; i++)
                {
                    if (GameManager.Inst.posters[i] != null)
                    {
                        GameManager.Inst.posters[i].SetActive(false);
                    }
                }

                // noDoor, doorNoOpen and doorOpenReady together keep each door shut while the
                // story plays.
                for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
                {
                    LVManager.Inst.doorsPos[i].door.Door(false);
                    LVManager.Inst.doorsPos[i].door.noDoor = true;
                    LVManager.Inst.doorsPos[i].door.doorNoOpen = true;
                    LVManager.Inst.doorsPos[i].door.doorOpenReady = false;
                }
                RouletteManager.Inst.trader.SetActive(false);
                RouletteManager.Inst.itemCardBox.SetActive(false);
                LVManager.Inst.playingCardMan.SetActive(false);

                GameManager.Inst.noStory = false;
                RadiosManager.Inst.day = 8;
                RadiosManager.Inst.countMax = 47;
                RadiosManager.Inst.count = 1;
                RadiosManager.Inst.SeeDialogue();
                RadiosManager.Inst.story = true;
                LVManager.Inst.creation = RouletteManager.Inst.creation = false;
                GameManager.startGame = false;
                if (bossID == 1)
                {
                    ReminiscenceNextPage();
                }
                GameManager.Inst.fade.fadeIn.SetActive(true);
                // Points are pinned to the threshold, so reaching 12 points still leaves 10 and
                // page 2 needs exactly 10 more.
                GameManager.Inst.point = 10;
                page = 2;
            }
            // Page 2 ends at 20 points with the same shutdown. It queues day 9 with 29 lines and
            // forces HP to 3 before PlusHP runs.
            if (page == 2 && GameManager.Inst.point >= 20)
            {
                if (GameManager.Inst.units != null) // 사운드 초기화
                {
                    GameManager.Inst.units.SetActive(false);
                }
                for (int i = 0; i < GameManager.Inst.posters.Count; i++)
                {
                    if (GameManager.Inst.posters[i] != null)
                    {
                        GameManager.Inst.posters[i].SetActive(false);
                    }
                }

                for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
                {
                    LVManager.Inst.doorsPos[i].door.Door(false);
                    LVManager.Inst.doorsPos[i].door.noDoor = true;
                    LVManager.Inst.doorsPos[i].door.doorNoOpen = true;
                    LVManager.Inst.doorsPos[i].door.doorOpenReady = false;
                }
                RouletteManager.Inst.trader.SetActive(false);
                RouletteManager.Inst.itemCardBox.SetActive(false);
                LVManager.Inst.playingCardMan.SetActive(false);

                GameManager.Inst.noStory = false;
                RadiosManager.Inst.day = 9;
                RadiosManager.Inst.countMax = 29;
                RadiosManager.Inst.count = 1;
                RadiosManager.Inst.SeeDialogue();
                RadiosManager.Inst.story = true;
                LVManager.Inst.creation = RouletteManager.Inst.creation = false;
                GameManager.startGame = false;
                GameManager.Inst.HP = 3;
                GameManager.Inst.PlusHP();
                if (bossID == 1)
                {
                    ReminiscenceNextPage();
                }
                GameManager.Inst.fade.fadeIn.SetActive(true);
                GameManager.Inst.point = 20;
                page = 3;
            }
            // Page 3 ends at 29 points. It raises pointMax to 99 and sets infinityPoint before the
            // same shutdown with day 10. Page 4 matches no threshold, so page changes stop here.
            if (page == 3 && GameManager.Inst.point >= 29)
            {
                GameManager.Inst.pointMax = 99;
                GameManager.Inst.infinityPoint = true;
                if (GameManager.Inst.units != null) // 사운드 초기화
                {
                    GameManager.Inst.units.SetActive(false);
                }
                for (int i = 0; i < GameManager.Inst.posters.Count; i++)
                {
                    if (GameManager.Inst.posters[i] != null)
                    {
                        GameManager.Inst.posters[i].SetActive(false);
                    }
                }

                for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
                {
                    LVManager.Inst.doorsPos[i].door.Door(false);
                    LVManager.Inst.doorsPos[i].door.noDoor = true;
                    LVManager.Inst.doorsPos[i].door.doorNoOpen = true;
                    LVManager.Inst.doorsPos[i].door.doorOpenReady = false;
                }
                RouletteManager.Inst.trader.SetActive(false);
                RouletteManager.Inst.itemCardBox.SetActive(false);
                LVManager.Inst.playingCardMan.SetActive(false);

                GameManager.Inst.noStory = false;
                RadiosManager.Inst.day = 10;
                RadiosManager.Inst.countMax = 29;
                RadiosManager.Inst.count = 1;
                RadiosManager.Inst.SeeDialogue();
                RadiosManager.Inst.story = true;
                LVManager.Inst.creation = RouletteManager.Inst.creation = false;
                GameManager.startGame = false;
                if (bossID == 1)
                {
                    ReminiscenceNextPage();
                }
                GameManager.Inst.fade.fadeIn.SetActive(true);
                GameManager.Inst.point = 29;

                page = 4;
            }

            // While a cutscene is flagged, this re-shuts the doors and clears
            // GameManager.startGame. That fails the outer check, so the branch stays idle until
            // the coroutine restores the flags.
            if (cutScence)
            {
                for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
                {
                    LVManager.Inst.doorsPos[i].door.Door(false);
                    LVManager.Inst.doorsPos[i].door.noDoor = true;
                    LVManager.Inst.doorsPos[i].door.doorNoOpen = true;
                    LVManager.Inst.doorsPos[i].door.doorOpenReady = false;
                }
                LVManager.Inst.creation = RouletteManager.Inst.creation = false;
                GameManager.startGame = false;
            }
        }
    }

    /// <summary>
    /// On a boss 1 page change, this hides the noSignal overlay and refills both oxygen values to
    /// 50.
    /// </summary>
    void ReminiscenceNextPage()
    {
        noSignal.SetActive(false);
        GameManager.Inst.oxygen = GameManager.Inst.scanner.oxygen = 50;
    }
    /// <summary>
    /// Each frame for boss 1, this hides noSignal once HP is zero or less and hides every child of
    /// the log box.
    /// </summary>
    void ReminiscencePassive()
    {
        if (GameManager.Inst.HP <= 0 && noSignal.activeSelf)
        {
            noSignal.SetActive(false);
        }
        if (GameManager.Inst.logBoxtr.childCount > 0)
        {
            foreach (var v in GameManager.Inst.logBoxtr.transform)
            {
                ((Transform)v).gameObject.SetActive(false);
            }
        }

        // Time scale changes only when it is exactly 1, so a paused game at 0 or an already raised
        // scale is left alone. Page 1 sets 1.25, page 2 sets 1.4, page 3 sets 1.6, and page 4
        // changes nothing.
        switch (page)
        {
            case 1:
                if (Time.timeScale != 0 && Time.timeScale == 1f && Time.timeScale != 1.35f)
                {
                    Time.timeScale = 1.25f;
                }
                break;
            case 2:
                if (Time.timeScale != 0 && Time.timeScale == 1f && Time.timeScale != 1.35f)
                {
                    Time.timeScale = 1.4f;
                }
                break;
            case 3:
                if (Time.timeScale != 0 && Time.timeScale == 1f && Time.timeScale != 1.35f)
                {
                    Time.timeScale = 1.6f;
                }
                break;
        }
    }
    /// <summary>
    /// At zero, this toggles noSignal and rolls a new delay, short while shown and longer while
    /// hidden. The ranges are 0.5 to 1 s and 5 to 15 s on page 1, 1 to 1.5 s and 3 to 10 s on page
    /// 2, and 1 to 1.8 s and 2 to 8 s on page 3.
    /// </summary>
    void ReminiscenceTimer()
    {
        if (inDoorCount > 0)
        {
            inDoorCount -= 1 * Time.deltaTime;
        }
        else if (inDoorCount <= 0)
        {
            // Page 4 has no case, so the count stays at zero and noSignal keeps its last state.
            switch (page)
            {
                case 1:
                    if (!noSignal.activeSelf)
                    {
                        noSignal.SetActive(true);
                        inDoorCount = UnityEngine.Random.Range(0.5f, 1);
                    }
                    else
                    {
                        noSignal.SetActive(false);
                        inDoorCount = UnityEngine.Random.Range(5f, 15f);
                    }
                    break;
                // Each toggle subtracts 0 or 1 from each oxygen value with separate rolls, so the
                // two values can drift apart. On page 3 the rolls give 1 or 2.
                case 2: // 이제 OXYGEN 차감
                    GameManager.Inst.oxygen -= UnityEngine.Random.Range(0, 2);
                    GameManager.Inst.scanner.oxygen -= UnityEngine.Random.Range(0, 2);
                    if (!noSignal.activeSelf)
                    {
                        noSignal.SetActive(true);
                        inDoorCount = UnityEngine.Random.Range(1, 1.5f);
                    }
                    else
                    {
                        noSignal.SetActive(false);
                        inDoorCount = UnityEngine.Random.Range(3f, 10f);
                    }
                    break;
                case 3:
                    GameManager.Inst.oxygen -= UnityEngine.Random.Range(1, 3);
                    GameManager.Inst.scanner.oxygen -= UnityEngine.Random.Range(1, 3);
                    if (!noSignal.activeSelf)
                    {
                        noSignal.SetActive(true);
                        inDoorCount = UnityEngine.Random.Range(1, 1.8f);
                    }
                    else
                    {
                        noSignal.SetActive(false);
                        inDoorCount = UnityEngine.Random.Range(2f, 8f);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// This runs only on page 3 with no cutscene already running. Page 3 begins with point at 20,
    /// so the points check holds for the whole page. It disables every menu UI entry and plays an
    /// 11-second cutscene.
    /// </summary>
    public void StartBossCutScene()
    {
        if (page == 3 && GameManager.Inst.point >= 20 && !cutScence)
        {
            cutScence = true;
            foreach (var f in MainManuManager.Inst.uiList)
            {
                f.enabled = false;
            }
            StartCoroutine(ShowBossCutScenes(11.0f));
        }
    }
}

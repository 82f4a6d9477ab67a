/*
 * Spawns one unit at a time behind one of five doors, on a countdown whose length depends on the
 * day and game mode. Start sets the first delay. Update counts it down only while creation is on,
 * every door is closed, no door count bar is showing and the game is not ending. Each spawn links
 * the unit and its door both ways, avoids repeating the previous unit, may play a panned movement
 * sound through MoveUnits, and rolls the next delay. It then clears creation, so counting waits
 * until creation is set true again.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Rendering.Universal;
using Febucci.UI;
using Steamworks;

public class LVManager : MonoBehaviour
{
    public AbnormalData[] unitsData;
    private int day;

    public DoorsPos[] doorsPos;
    [Tooltip("스폰될 유닛")]
    public AbnormalData units;
    [Tooltip("생성 타이머")]
    public float creationTimer;
    [Tooltip("키면 생성, 끄면 안생성")]
    public bool creation;

    public static LVManager Inst { get; private set; }

    [SerializeField]
    private AudioSource moveUnit;

    public GameObject playingCardMan;
    public GameObject altarMonitor;

    /// <summary>
    /// Index of the most recently spawned unit, passed to GetRandomNumber as the excluded value so
    /// the same unit never spawns twice in a row. The -1 set in Start excludes nothing.
    /// </summary>
    [SerializeField]
    private int notReadyUnit;
    /// <summary>
    /// Door index of the last spawn, shared between the spawn step and the MoveUnits call.
    /// </summary>
    private int i;

    /// <summary>
    /// One cached two-second wait, reused by every MoveUnits run.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(2);

    private void Awake()
    {
        Inst = this;
    }
    private void Start()
    {

        day = MainManuManager.Inst.statData._Day;


        // Random.Range with ints excludes its upper bound, so day 1 gives 9, 10 or 11 seconds and
        // day 5 or later gives 2 to 5. Hard mode ignores the day.
        if (GameManager.Inst.gameModes == GameManager.mode.normal)
        {
            if (day <= 0)
            {
                creationTimer = 15;
            }
            if (day == 1)
            {
                creationTimer = UnityEngine.Random.Range(9, 12);
            }
            if (day == 2)
            {
                creationTimer = UnityEngine.Random.Range(8, 11);
            }
            if (day == 3)
            {
                creationTimer = UnityEngine.Random.Range(7, 10);
            }
            if (day == 4)
            {
                creationTimer = UnityEngine.Random.Range(6, 9);
            }
            if (day >= 5)
            {
                creationTimer = UnityEngine.Random.Range(2, 6);
            }
        }
        if (GameManager.Inst.gameModes == GameManager.mode.hard)
        {
            creationTimer = UnityEngine.Random.Range(2, 6);
        }
        notReadyUnit = -1;
    }

    private void Update()
    {
        if (creation == true)
        {
            // Indexes 0 to 4 are read directly, so doorsPos must hold at least five entries.
            if (!doorsPos[0].door.doorIsOpen && !doorsPos[1].door.doorIsOpen && !doorsPos[2].door.doorIsOpen &&
                !doorsPos[3].door.doorIsOpen && !doorsPos[4].door.doorIsOpen &&
                !doorsPos[0].door.startCountBar.gameObject.activeSelf && !doorsPos[1].door.startCountBar.gameObject.activeSelf && !doorsPos[2].door.startCountBar.gameObject.activeSelf &&
                !doorsPos[3].door.startCountBar.gameObject.activeSelf && !doorsPos[4].door.startCountBar.gameObject.activeSelf && !GameManager.Inst.ending)
            {
                creationTimer -= 1 * Time.deltaTime;
                if (creationTimer <= 0)
                {
                    if (!CameraManager.creak.isPlaying)
                    {
                        // Range(0, 101) yields 0 to 100, so 21 of 101 values pass, about a 21%
                        // chance, and only when the creak is not already playing.
                        if (UnityEngine.Random.Range(0, 101) <= 20)
                        {
                            CameraManager.creak.Play();
                        }
                    }

                    // _max is the array length, so every prefab index is a candidate except the
                    // previous one. With a single prefab that one index is excluded, and
                    // GetRandomNumber logs an error and falls back to 0.
                    int unitIndex = GetRandomNumber(0, this.units.abnormalData.Length, notReadyUnit);
                    GameObject units;
                    units = Instantiate(this.units.abnormalData[unitIndex]);


                    i = UnityEngine.Random.Range(0, doorsPos.Length);

                    units.transform.SetParent(doorsPos[i].creationPos);
                    units.transform.position = doorsPos[i].creationPos.position;
                    // Only units carrying a UnitManager get the door link, set on both sides so
                    // the door and the unit can reach each other.
                    if (units.GetComponent<UnitManager>() == true)
                    {
                        UnitManager unit;
                        unit = units.GetComponent<UnitManager>();
                        unit.door = doorsPos[i].door;
                        doorsPos[i].door.unitInDoor = unit;
                    }

                    GameManager.Inst.units = units;

                    GameManager.creationUnit += 1;

                    notReadyUnit = unitIndex;

                    // 36 of 101 rolls pass, about a 36% chance of the movement sound.
                    if (UnityEngine.Random.Range(0, 101) <= 35)
                    {

                        StartCoroutine(MoveUnits(i));
                    }

                    // Later delays are shorter than the first; for example, day 2 gives 3, 4 or 5
                    // seconds.
                    if (GameManager.Inst.gameModes == GameManager.mode.normal)
                    {
                        if (day <= 1)
                        {
                            creationTimer = UnityEngine.Random.Range(4, 7);
                        }
                        if (day == 2)
                        {
                            creationTimer = UnityEngine.Random.Range(3, 6);
                        }
                        if (day == 3)
                        {
                            creationTimer = UnityEngine.Random.Range(2, 6);
                        }
                        if (day == 4)
                        {
                            creationTimer = UnityEngine.Random.Range(2, 5);
                        }
                        if (day >= 5)
                        {
                            creationTimer = UnityEngine.Random.Range(2, 4);
                        }
                    }
                    if (GameManager.Inst.gameModes == GameManager.mode.hard)
                    {
                        creationTimer = UnityEngine.Random.Range(2, 6);
                    }
                    // An active fan cuts the rolled delay by 40%, so a delay of 5 becomes 3.
                    if (GameManager.Inst.fan.activeSelf == true)
                    {
                        creationTimer -= creationTimer * 0.4f;
                    }
                    // Clearing creation stops both the countdown and the right-button speed-up
                    // until creation is set true again.
                    creation = false;
                }
            }
        }
        // Near the end of the countdown, each left click while any door's startCount is zero or
        // more pushes the spawn back by a quarter second.
        if (Input.GetMouseButtonDown(0) == true && creationTimer <= 1)
        {
            if (doorsPos[0].door.startCount >= 0f || doorsPos[1].door.startCount >= 0f || doorsPos[2].door.startCount >= 0f ||
                doorsPos[3].door.startCount >= 0f || doorsPos[4].door.startCount >= 0f)
            {
                creationTimer += 0.25f;
            }
        }

        // Holding the right button takes 7 extra seconds per second off the countdown while at
        // least a second remains. This block does not check the door conditions above.
        if (creation == true && Input.GetMouseButton(1) == true && creationTimer >= 1)
        {
            creationTimer -= 7 * Time.deltaTime;
        }
    }

    /// <summary>
    /// Builds the integers from _min up to _max - 1, drops the excluded ones and picks one
    /// uniformly; for 0 and 3 excluding 1, the result is 0 or 2. If nothing remains it logs an
    /// error and returns _min. _max must not be below _min, since Enumerable.Range rejects a
    /// negative count.
    /// </summary>
    public int GetRandomNumber(int _min, int _max, params int[] excludeInts)
    {
        var exclude = new HashSet<int>(excludeInts);

        List<int> available = Enumerable.Range(_min, _max - _min)
                                        .Where(i => !exclude.Contains(i))
                                        .ToList();

        if (available.Count == 0)
        {
            Debug.LogError("GetRandomNumber: 모든 숫자가 제외되어 선택할 수 없습니다.");
            return _min;
        }

        int idx = UnityEngine.Random.Range(0, available.Count);
        return available[idx];
    }

    /// <summary>
    /// Pans the movement sound toward the spawning door: centre for 0, left for 1 and 4, right for
    /// 2 and 3, with 3 and 4 nearest the edges. It then plays the sound for two seconds and stops
    /// it. Any other index keeps the previous pan.
    /// </summary>
    public IEnumerator MoveUnits(int i)
    {
        if (i == 0)
        {
            moveUnit.panStereo = 0;
        }
        if (i == 1)
        {
            moveUnit.panStereo = UnityEngine.Random.Range(-0.7f, -0.5f);
        }
        if (i == 2)
        {
            moveUnit.panStereo = UnityEngine.Random.Range(0.5f, 0.7f);
        }
        if (i == 3)
        {
            moveUnit.panStereo = UnityEngine.Random.Range(0.8f, 1f);
        }
        if (i == 4)
        {
            moveUnit.panStereo = UnityEngine.Random.Range(-1f, -0.8f);
        }
        moveUnit.Play();

        yield return wait;

        moveUnit.Stop();
    }
}

/*
 * Drives an on-screen scanner helper that idles, wanders near the world origin or travels to
 * points below doors, where it scans a closed door and reacts to what the door holds. Each frame
 * Update runs Move, then checks the scanner's own oxygen, the player's oxygen and HP and an
 * imagination flag, switching cursorMode and calling SetNextCursorTarget to pick a new
 * destination. Move then acts on arrival by scanning, idling or starting a refill. Commander
 * carries out numbered orders, and the scanner can park an item id and later hand it into the
 * first free inventory box. State is shared with GameManager, LVManager, ItemManager and
 * RouletteManager through their Inst singletons, and EnterIdle must run to set move, which Start
 * does from day 1 on.
 */
using Febucci.TextAnimatorForUnity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScannerManager : MonoBehaviour
{
    /// <summary>
    /// Index into LVManager.Inst.doorsPos of the door being visited or scanned; -1 means none.
    /// PintThisPos and AnomalieDoorSet index with it directly, so they need it set to a real door.
    /// </summary>
    private int doorID;
    public bool move;
    /// <summary>
    /// Current errand. SetNextCursorTarget picks the destination from it, and Move decides on
    /// arrival what to do next.
    /// </summary>
    public Mode cursorMode;
    public enum Mode
    {
        normal,
        thisDoor,
        moveDown,
        oxygenPlus,
        hpPlus
    }
    /// <summary>
    /// The scanner's own oxygen, shown as a percentage. At 5 or less it heads down and stops
    /// reacting to door contents, and at -5 or less it shuts down unless addScanner is 3.
    /// </summary>
    public int oxygen;
    public int oxygenMax;
    public TMP_Text nameText;
    [SerializeField] private TMP_Text oxygenText;

    /// <summary>
    /// Stage value tested as 1, 2, 3 and 4 in this class. The branches for 3 and 4 set it to 9 so
    /// they run once, and finishing an HP trip sets it to 0.
    /// </summary>
    public int addScanner;
    public bool storyMove;
    public float moveSpeed;
    public float moveSpeedMin;
    public float moveSpeedMax;
    private float speedVariation;
    public float minIdleTime, maxIdleTime;
    private float idleTimer;
    public bool isIdle;
    /// <summary>
    /// Wandering targets lie on a ring between these distances from the world origin, not from the
    /// scanner's position.
    /// </summary>
    private float minRadius = 1.5f;
    private float maxRadius = 3.2f;
    /// <summary>
    /// True when heading for a door or a mode's fixed point; false means wandering, and arrival
    /// then just idles.
    /// </summary>
    public bool moveToTarget;
    public Vector2 targetPos;

    public GameObject guideT;
    public GameObject commanderAllUI;
    [SerializeField] private GameObject oxygenUI;
    [SerializeField] private GameObject commanderList;
    [SerializeField] private Animator pingObj;
    [SerializeField] private Animator scan;
    [SerializeField] private AudioSource oxygenCanister;
    [SerializeField] private SpriteRenderer pingColor;
    [SerializeField] private SpriteRenderer pingColor2;

    [SerializeField] private LocalizedText _Text;

    /// <summary>
    /// Cached 0.5 s realtime wait that CloseDoor yields before closing the door.
    /// </summary>
    WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.5f);

    /// <summary>
    /// Latch for the oxygen warnings: 1 after the low warning, 2 after the critical one, and back
    /// to 0 only once oxygen reaches oxygenMax.
    /// </summary>
    int oxygenNo;
    /// <summary>
    /// Item ids parked on the scanner, -1 when empty; Update hands them into a free inventory box.
    /// </summary>
    public int setItemSlot;
    public int setItemSlot2;
    // Set when command 6 parked setItemSlot: it stays parked until command 5 asks it back.
    bool setItemHeld;

    private void Start()
    {
        // -1 marks an empty parked item and no current door; Update and SetNextCursorTarget test
        // for it.
        setItemSlot = setItemSlot2 = doorID = -1;
        commanderList.SetActive(false);
        guideT.SetActive(false);
        oxygenUI.SetActive(true);

        oxygenNo = 0;
        oxygen = oxygenMax = 100;
        nameText.text = "V.E.I.L.";

        // From day 1 on, a 3 s idle also sets move, so Update starts driving the scanner. On day 0
        // or earlier the scanner, its oxygen UI and the command UI are switched off.
        if (MainManuManager.Inst.statData._Day >= 1)
        {
            EnterIdle(3);
        }
        else if (MainManuManager.Inst.statData._Day <= 0)
        {
            oxygenUI.SetActive(false);
            gameObject.SetActive(false);
            commanderAllUI.SetActive(false);
        }
    }
    public void CommanderUI(bool a)
    {
        commanderList.SetActive(a);
    }
    private void Update()
    {
        // The readout refreshes whenever the game has started, even while move is false.
        if (GameManager.startGame)
            oxygenText.text = oxygen.ToString() + "%";
        if (GameManager.startGame && move)
        {
            Move();

            if (addScanner == 4)//냉각제 지급 이후
            {
                // Raises both the current oxygen and the maximum to 150, then moves addScanner to
                // 9 so this runs once.
                oxygen = oxygenMax = 150;
                addScanner = 9;
            }

            // While the imagination flag holds, this runs every frame and draws a new random low
            // point each time. Oxygen refill trips are not interrupted.
            if (EyeManager._Imagination && cursorMode != Mode.oxygenPlus)
            {
                cursorMode = Mode.moveDown;
                moveToTarget = true;
                SetNextCursorTarget();
            }

            if (addScanner == 1)//방호복 지급 이후
            {
                // The hpPlus check stops this from restarting every frame once the trip has begun.
                // Random.Range(0, 101) yields 0 to 100, so <= 40 hits 41 of 101 values.
                if (GameManager.Inst.HP == 1.0f && cursorMode != Mode.hpPlus && cursorMode != Mode.oxygenPlus
                    && oxygen > 5)
                {
                    if (Random.Range(0, 101) <= 40)
                        SeeCustDialogue("sayNoHPPlus", Random.Range(0, 3));
                    GameManager.Inst.refilText.key = "RefilHP";
                    GameManager.Inst.refilText.p = 0;
                    GameManager.Inst.oxygenSecond = 3.0f;
                    cursorMode = Mode.hpPlus;
                    GameManager.Inst.refilOxygenNameText.text = "[ " + MainManuManager.Inst.statData._Name + " ]";
                    moveToTarget = true;
                    SetNextCursorTarget();
                }
                if (oxygen <= 5)
                {
                    cursorMode = Mode.moveDown;
                    moveToTarget = true;
                    SetNextCursorTarget();
                }
            }

            // Player oxygen at 20 or below sends the scanner on a refill trip through
            // Commander(3), but only while the scanner has more than 5 oxygen and no refill is
            // running.
            if (GameManager.Inst.oxygen <= 20f && cursorMode != Mode.oxygenPlus
                && oxygen > 5 && GameManager.Inst.oxygenPlus == false)
            {
                Commander(3);
            }

            // At 5 or less the scanner drops to the low strip, redrawing its target every frame.
            // This replaces any current mode, refill trips included.
            if (oxygen <= 5)
            {
                cursorMode = Mode.moveDown;
                moveToTarget = true;
                SetNextCursorTarget();
            }

            // Example: oxygen falling through 20 plays the low warning once, and reaching 5 plays
            // the critical one once. Climbing back from 5 into 6–20 with no refill running plays
            // the low warning again, since oxygenNo is then 2.
            if (oxygenNo != 1 && oxygen <= 20 && oxygen > 5 && GameManager.Inst.oxygenPlus == false)
            {
                SeeCustDialogue("sayNoOxygen20", Random.Range(0, 3));
                oxygenNo = 1;
            }
            else if (oxygenNo != 2 && oxygen <= 5 && GameManager.Inst.oxygenPlus == false)
            {
                SeeCustDialogue("sayNoOxygen", Random.Range(0, 3));
                oxygenNo = 2;
            }
            else if (oxygenNo != 0 && oxygen >= oxygenMax)
            {
                oxygenNo = 0;
            }

            // The text stays at 0% while oxygen is between 0 and -4; only at -5 or below does
            // anything else happen.
            if (oxygen <= 0f)
            {
                oxygenText.text = "0%";
                if (oxygen <= -5)
                {
                    // Any stage other than 3 shuts the scanner down. The parked item is dropped,
                    // its UI is hidden, and disabling this component stops Update, so none of this
                    // runs again until the component is re-enabled.
                    if (addScanner != 3)
                    {
                        setItemSlot = -1; //스캐너 데이터 없애기
                        setItemHeld = false;
                        ItemManager.Inst._ItemSlot.gameObject.SetActive(false);

                        commanderList.SetActive(false);
                        commanderAllUI.SetActive(false);
                        SeeCustDialogue("sayDieNoOxygen", Random.Range(0, 3));
                        nameText.text = "[ NONE ]";
                        oxygenText.text = "<size=8>Null%";
                        transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-80, 81)));
                        this.enabled = false;
                    }
                    else
                    {
                        // Stage 3 gives one revival: oxygen refills to oxygenMax and addScanner
                        // becomes 9, so the next time oxygen runs out the shutdown branch is
                        // taken.
                        GameManager.Inst.fade.fadeIn.gameObject.SetActive(true);
                        oxygen = oxygenMax;
                        addScanner = 9;
                    }
                }
            }

            // Steps away from the current door once it is doorOpenReady with a positive
            // startCount. This is checked every frame, so it can retarget repeatedly while both
            // conditions hold.
            if (moveToTarget && doorID != -1 && cursorMode != Mode.oxygenPlus
                && LVManager.Inst.doorsPos[doorID].door.doorOpenReady && LVManager.Inst.doorsPos[doorID].door.startCount > 0)
            {
                SetNextCursorTarget();
            }

            // Items parked on the scanner move into the first free inventory box, 0 before 1. If
            // both boxes are full, the item stays parked until one opens up; one parked by
            // command 6 stays until command 5.
            if (setItemSlot != -1 && !setItemHeld)
            {
                if (!ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(0, setItemSlot);
                    setItemSlot = -1;
                    ItemManager.Inst._ItemSlot.gameObject.SetActive(false);
                }
                else if (!ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(1, setItemSlot);
                    setItemSlot = -1;
                    ItemManager.Inst._ItemSlot.gameObject.SetActive(false);
                }
            }

            // The second parked id has no hold flag and uses _ItemSlot2, so it moves into the
            // first free box as soon as one exists.
            if (setItemSlot2 != -1)
            {
                if (!ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(0, setItemSlot2);
                    setItemSlot2 = -1;
                    ItemManager.Inst._ItemSlot2.gameObject.SetActive(false);
                }
                else if (!ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(1, setItemSlot2);
                    setItemSlot2 = -1;
                    ItemManager.Inst._ItemSlot2.gameObject.SetActive(false);
                }
            }
        }
        // Story movement runs regardless of startGame and move. It glides to a fixed point and
        // clears storyMove once within 0.05 units.
        if (storyMove)
        {
            float currentSpeed = moveSpeed + Mathf.Sin(Time.time * Random.Range(1f, 3f)) * speedVariation;
            Vector2 newPos = new Vector2(7.12f, 1.93f);
            transform.position = Vector2.MoveTowards(transform.position, newPos, currentSpeed * Time.deltaTime);
            if (Vector2.Distance(transform.position, newPos) < 0.05f)
            {
                storyMove = false;
            }
        }
    }
    /// <summary>
    /// Scans door id after the scanner arrives below it. It shows the scan effect there, may
    /// shorten LVManager's creation timer and, with more than 5 oxygen, reacts to the door's
    /// contents. AnomalieDoorSet and PintThisPos read doorID rather than id, so callers pass
    /// doorID, as Move does.
    /// </summary>
    private void FullScan(int id)
    {
        LVManager.Inst.doorsPos[id].door.doorOnCursorAI = true;
        // With creationTimer at 1.0 or less and any of doors 0–4 at a startCount of 0 or more,
        // each scan takes 0.2 off the timer; e.g. 0.9 becomes 0.7.
        if (LVManager.Inst.creationTimer <= 1.0f)
        {
            if (LVManager.Inst.doorsPos[0].door.startCount >= 0f || LVManager.Inst.doorsPos[1].door.startCount >= 0f
            || LVManager.Inst.doorsPos[2].door.startCount >= 0f || LVManager.Inst.doorsPos[3].door.startCount >= 0f
            || LVManager.Inst.doorsPos[4].door.startCount >= 0f)
            {
                LVManager.Inst.creationTimer -= 0.2f;
            }
        }
        scan.gameObject.SetActive(true);
        // Rebind restarts the scan animation from the beginning each time the object is reused.
        scan.Rebind();
        scan.transform.position = LVManager.Inst.doorsPos[id].door.transform.position;
        if (oxygen > 5)
        {
            if (LVManager.Inst.doorsPos[id].door.itemInDoor.Count != 0 && LVManager.Inst.doorsPos[id].door.unitInDoor == null)
            {
                // Walks the items from last to first. Each non-coin item gets its own 71-in-101
                // roll, so a door holding several can ping more than once. The first coin item
                // that wins its 51-in-101 roll starts CloseDoor and ends the loop.
                for (int i = LVManager.Inst.doorsPos[id].door.itemInDoor.Count - 1; i >= 0; i--)
                {
                    if (!LVManager.Inst.doorsPos[id].door.itemInDoor[i].coin)
                    {
                        if (Random.Range(0, 101) <= 70)
                        {
                            LVManager.Inst.doorsPos[id].door.Door(true);
                            LVManager.Inst.doorsPos[id].door.doorOnCursorAI = true;
                            PintThisPos(2);
                        }
                    }
                    else
                    {
                        if (Random.Range(0, 101) <= 50)
                        {
                            StartCoroutine(CloseDoor(id));
                            break;
                        }
                    }
                }
            }

            // Item boxes always open the door and ping, with no roll, as long as no unit is
            // inside.
            if (LVManager.Inst.doorsPos[id].door.itemBoxInDoor.Count != 0 && LVManager.Inst.doorsPos[id].door.unitInDoor == null)
            {
                LVManager.Inst.doorsPos[id].door.Door(true);
                LVManager.Inst.doorsPos[id].door.doorOnCursorAI = true;
                PintThisPos(3);
            }

            // A unit behind a door that is still closed is handled by AnomalieDoorSet, which
            // reacts according to the unit's name.
            if (LVManager.Inst.doorsPos[id].door.unitInDoor != null && !LVManager.Inst.doorsPos[id].door.doorIsOpen)
            {
                AnomalieDoorSet();
            }
        }
    }
    /// <summary>
    /// Opens the door, waits 0.3–0.8 s of real time, collects coin items, then closes the door
    /// after 0.5 s. It stops early, leaving the door open and doorOnCursorAI set, when it meets a
    /// non-coin item while walking back from the last item, or when item boxes remain with no unit
    /// inside.
    /// </summary>
    IEnumerator CloseDoor(int id)
    {
        if (!LVManager.Inst.doorsPos[id].door.doorIsOpen)
        {
            LVManager.Inst.doorsPos[id].door.Door(true);
            LVManager.Inst.doorsPos[id].door.doorOnCursorAI = true;
        }
        yield return new WaitForSecondsRealtime(Random.Range(0.3f, 0.8f));
        //GetItem (-1 부터)
        for (int i = LVManager.Inst.doorsPos[id].door.itemInDoor.Count - 1; i >= 0; i--)
        {
            if (LVManager.Inst.doorsPos[id].door.itemInDoor[i].coin)
            {
                LVManager.Inst.doorsPos[id].door.itemInDoor[i].GetItem();
            }
            else if (!LVManager.Inst.doorsPos[id].door.itemInDoor[i].coin)
            {
                yield break;
            }
        }
        if (LVManager.Inst.doorsPos[id].door.itemBoxInDoor.Count != 0 && LVManager.Inst.doorsPos[id].door.unitInDoor == null)
        {
            yield break;
        }
        yield return wait;
        if (LVManager.Inst.doorsPos[id].door.doorIsOpen)
        {
            LVManager.Inst.doorsPos[id].door.Door(false);
        }
        LVManager.Inst.doorsPos[id].door.doorOnCursorAI = false;
    }
    /// <summary>
    /// Chooses a reaction to the unit in doorID's door by testing its name for code substrings in a
    /// fixed order. The first group that matches wins, and a name matching none gets no reaction.
    /// The door-opening branches are skipped while the door is doorOpenReady; the rest knock or
    /// only ping, always with a red ping.
    /// </summary>
    private void AnomalieDoorSet()
    {
        if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("D3") || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("E4")
        || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("D7") || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("I3")
        || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("D8"))
        {
            // 81 of the 101 values from Random.Range(0, 101) pass, about 80%.
            if (Random.Range(0, 101) <= 80 && !LVManager.Inst.doorsPos[doorID].door.doorOpenReady)
            {
                LVManager.Inst.doorsPos[doorID].door.Door(true);
                PintThisPos(1);
            }
        }
        else if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("E3") && !LVManager.Inst.doorsPos[doorID].door.doorOpenReady)
        {
            // This group opens with no roll and adds 0.5 to the unit's inDoorCount on every such
            // scan.
            LVManager.Inst.doorsPos[doorID].door.unitInDoor.inDoorCount += 0.5f;
            LVManager.Inst.doorsPos[doorID].door.Door(true);
            PintThisPos(1);
        }
        else if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("E2") || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("I2"))
        {
            PintThisPos(1);
        }
        else if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("E1") || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("D4") 
        || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("I1") || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("E7")
        || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("E8") || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("I6"))
        {
            LVManager.Inst.doorsPos[doorID].door.KnockDoor();
            PintThisPos(1);
        }
        else if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("I4"))
        {
            LVManager.Inst.doorsPos[doorID].door.KnockDoor();
            PintThisPos(1);
        }
    }
    /// <summary>
    /// Called each frame from Update. While idle it counts down, and it also cuts the idle short
    /// when a knocking I4 unit sits at another door. While travelling it steps toward targetPos
    /// and, within 0.05 units, acts according to moveToTarget and cursorMode. Several of the
    /// arrival checks below can run in the same call.
    /// </summary>
    private void Move()//움직임
    {
        if (isIdle)
        {
            idleTimer -= Time.deltaTime;
            if (idleTimer <= 0)
            {
                isIdle = false;
                SetNextCursorTarget();
            }
            // Only doors other than doorID count, so the scanner does not keep retargeting the I4
            // door it is already at.
            for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
            {
                if (doorID != i && LVManager.Inst.doorsPos[i].door.unitInDoor != null 
                    && LVManager.Inst.doorsPos[i].door.unitInDoor.knock && LVManager.Inst.doorsPos[i].door.unitInDoor.name.Contains("I4"))
                {
                    SetNextCursorTarget();
                    break;
                }
            }
        }
        else
        {
            // MoveTowards never overshoots, so the 0.05 arrival test is met once the remaining
            // distance is covered.
            float currentSpeed = moveSpeed + Mathf.Sin(Time.time * Random.Range(1f, 3f)) * speedVariation;
            transform.position = Vector2.MoveTowards(transform.position, targetPos, currentSpeed * Time.deltaTime);
            if (Vector2.Distance(transform.position, targetPos) < 0.05f)
            {
                // Arriving after wandering just idles for a random time.
                if (!moveToTarget)
                {
                    EnterIdle(0);
                }
                else
                {
                    // Arriving below a door scans it only if it is closed, then idles either way.
                    if (doorID != -1 && cursorMode != Mode.oxygenPlus)
                    {
                        if (!LVManager.Inst.doorsPos[doorID].door.doorIsOpen)
                        {
                            FullScan(doorID);
                        }
                        EnterIdle(0);
                    }

                    // Once imagination ends, the moveDown stint ends. GetRandomNumber(0, Length,
                    // 0) picks any door except index 0, e.g. 1–4 with five doors, and the next
                    // normal trip advances from that door.
                    if (!EyeManager._Imagination && cursorMode == Mode.moveDown)
                    {
                        doorID = GetRandomNumber(0, LVManager.Inst.doorsPos.Length, 0);
                        cursorMode = Mode.normal;
                        EnterIdle(0);
                    }
                    // At the refill point with HP still at 1.0, the HP refill starts: refilID 1,
                    // refilPlayer 0, and oxygenPlus set true inside the SetActive call, which also
                    // blocks new oxygen orders. The retarget keeps the scanner at the same fixed
                    // point.
                    if (GameManager.Inst.HP == 1.0f && cursorMode == Mode.hpPlus)
                    {
                        GameManager.Inst.refilText.key = "RefilHP";
                        GameManager.Inst.refilText.p = 0;

                        GameManager.Inst.refilID = 1;
                        GameManager.Inst.refilPlayer = 0;
                        GameManager.Inst.refilOxygenGage.SetActive(GameManager.Inst.oxygenPlus = true);
                        SetNextCursorTarget();
                    }
                    else if (GameManager.Inst.HP > 1.0f && cursorMode == Mode.hpPlus)
                    {
                        // Once HP is above 1.0 the trip ends; setting addScanner to 0 also stops
                        // Update's stage-1 HP checks.
                        addScanner = 0;
                        cursorMode = Mode.normal;
                        moveToTarget = false;
                    }

                    // Same pattern as the HP refill, with refilID 0. The canister sound starts
                    // only if it is not already playing.
                    if (GameManager.Inst.oxygen != 100 && cursorMode == Mode.oxygenPlus)
                    {
                        GameManager.Inst.refilText.key = "RefilOxygen";
                        GameManager.Inst.refilText.p = 0;
                        if (!oxygenCanister.isPlaying)
                        {
                            oxygenCanister.Play();
                        }

                        GameManager.Inst.refilID = 0;
                        GameManager.Inst.refilPlayer = 0;
                        GameManager.Inst.refilOxygenGage.SetActive(GameManager.Inst.oxygenPlus = true);
                        SetNextCursorTarget();
                    }
                    else if (GameManager.Inst.oxygen >= 100 && cursorMode == Mode.oxygenPlus)
                    {
                        // Player oxygen at 100 or more ends the trip and returns the scanner to
                        // wandering.
                        cursorMode = Mode.normal;
                        moveToTarget = false;
                    }

                    // While RouletteManager's creation2 is false, a normal arrival never heads for
                    // doors, so the scanner keeps wandering.
                    if (!RouletteManager.Inst.creation2 && cursorMode == Mode.normal)
                    {
                        cursorMode = Mode.normal;
                        moveToTarget = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Puts the scanner into idle and sets move so Update drives it. A timer of 0 draws a random
    /// time between minIdleTime and maxIdleTime; any other value is used as seconds, e.g. Start's
    /// 3.
    /// </summary>
    public void EnterIdle(int timer)
    {
        move = true;
        isIdle = true;
        if (timer == 0)
        {
            idleTimer = Random.Range(minIdleTime, maxIdleTime);
        }
        else
        {
            idleTimer = timer;
        }
    }
    /// <summary>
    /// Picks the next destination from cursorMode and moveToTarget, hides the scan effect and
    /// redraws the travel speed. A knocking I4 unit at any door overrides whatever was chosen. The
    /// result is clamped to x -20..20 and y -8..3 before it is stored in targetPos.
    /// </summary>
    private void SetNextCursorTarget()
    {
        scan.gameObject.SetActive(false);
        isIdle = false;
        moveSpeed = Random.Range(moveSpeedMin, moveSpeedMax);
        if (cursorMode == Mode.normal)
        {
            // In normal mode the choice between door and wandering is rolled here: 81 in 101 to
            // visit a door, and only while creation2 is set.
            if (Random.Range(0, 101) <= 80 && RouletteManager.Inst.creation2)
            {
                moveToTarget = true;
            }
            else
            {
                moveToTarget = false;
            }
        }

        Vector2 _targetPos = Vector2.zero;

        if (moveToTarget)
        {
            switch (cursorMode)
            {
                case Mode.normal:
                    // Doors are visited in index order, wrapping around; from -1 the first trip
                    // goes to door 0. Targets land up to 1 unit either side of the door and 3.5 to
                    // 6.35 below it.
                    doorID++;
                    if (doorID >= LVManager.Inst.doorsPos.Length)
                        doorID = 0;
                    _targetPos = new Vector2(LVManager.Inst.doorsPos[doorID].door.transform.position.x + Random.Range(-1f, 1f),
                        LVManager.Inst.doorsPos[doorID].door.transform.position.y + Random.Range(-6.35f, -3.5f));
                    break;
                case Mode.thisDoor:
                    for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
                    {
                        // There is no break, so when several doors are doorOpenReady the highest
                        // index wins. If none is ready, doorID keeps its previous value; with no
                        // previous door (-1) the scanner goes back to wandering.
                        if (LVManager.Inst.doorsPos[i].door.doorOpenReady)
                        {
                            doorID = i;
                        }
                    }
                    if (doorID == -1)
                    {
                        cursorMode = Mode.normal;
                        moveToTarget = false;
                        break;
                    }
                    _targetPos = new Vector2(LVManager.Inst.doorsPos[doorID].door.transform.position.x + Random.Range(-1f, 1f),
                        LVManager.Inst.doorsPos[doorID].door.transform.position.y + Random.Range(-6.35f, -3.5f));
                    break;
                case Mode.moveDown:
                    // Integer Random.Range excludes its upper bound, so x is a whole number from
                    // -16 to 16 and y is -8, -7 or -6.
                    _targetPos = new Vector2(Random.Range(-16, 17), Random.Range(-8, -5));
                    doorID = -1;
                    break;
                case Mode.oxygenPlus:
                    // Both refill modes share this fixed point, which lies inside the clamp range.
                    _targetPos = new Vector2(-20.0f, -7.5f);
                    doorID = -1;
                    break;
                case Mode.hpPlus:
                    _targetPos = new Vector2(-20.0f, -7.5f);
                    doorID = -1;
                    break;
            }

        }
        else
        {
            // Wandering picks a point 1.5 to 3.2 units from the world origin in a random
            // direction, not relative to the scanner.
            _targetPos = Random.insideUnitCircle.normalized * Random.Range(minRadius, maxRadius);
        }


        // This runs for every mode, refill and moveDown trips included, and the lowest index with
        // a knocking I4 unit wins.
        for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
        {
            if (LVManager.Inst.doorsPos[i].door.unitInDoor != null && LVManager.Inst.doorsPos[i].door.unitInDoor.knock && LVManager.Inst.doorsPos[i].door.unitInDoor.name.Contains("I4"))
            {
                doorID = i;
                _targetPos = new Vector2(LVManager.Inst.doorsPos[i].door.transform.position.x + Random.Range(-1f, 1f),
                         LVManager.Inst.doorsPos[i].door.transform.position.y + Random.Range(-6.35f, -3.5f));
                break;
            }
        }
        // Example: a door at y 5 with an offset of -3.5 gives 1.5, which is kept; a door at y 8
        // gives 4.5, which is clamped to 3.
        _targetPos.x = Mathf.Clamp(_targetPos.x, -20, 20);
        _targetPos.y = Mathf.Clamp(_targetPos.y, -8, 3);
        targetPos = _targetPos;
    }

    /// <summary>
    /// Returns a value in [_min, _max) that is not in excludeInts; e.g. (0, 5, 0) picks from 1, 2,
    /// 3 and 4 with equal chance. If nothing is left, as when _max equals _min or every value is
    /// excluded, it logs an error and returns _min.
    /// </summary>
    public int GetRandomNumber(int _min, int _max, params int[] excludeInts)
    {
        // Enumerable.Range 로 _min 에서 _max 까지의 정수 생성 후
        // Where 를 거쳐서 excludeInts에 포함되지 않는 정수만 남기고
        // ToList() 로 List<int>로 만든다.

        HashSet<int> exclude = new HashSet<int>(excludeInts);

        List<int> list = Enumerable.Range(_min, _max - _min)
                                   .Where(i => !exclude.Contains(i))
                                   .ToList();

        // 제외 범위가 모든 숫자를 포함하여 선택할 숫자가 없다면 에러 출력

        if (list.Count == 0)
        {
            Debug.LogError("GetRandomNumber: 모든 숫자가 제외되어 선택할 수 없습니다.");
            return _min;
        }

        // 0부터 리스트.Count(정수 개수) - 1 중 하나 선택

        int index = Random.Range(0, list.Count);

        return list[index];
    }
    /// <summary>
    /// Carries out numbered orders, but only once the game has started: 0 visit a ready door, 1
    /// open all doors, 2 close doors 0–4, 3 go for an oxygen refill, 4 refill on the spot, 5
    /// release the parked item, 6 park an item from the inventory. Orders 1 and 2 are ignored
    /// during an oxygen trip, 3 and 4 while a refill runs, 5 with nothing parked and 6 with
    /// something parked.
    /// </summary>
    public void Commander(int i)
    {
        if (GameManager.startGame)
        {
            if (i == 0)
            {
                moveToTarget = true;
                cursorMode = Mode.thisDoor;
                SetNextCursorTarget();
            }
            else if (i == 1 && cursorMode != Mode.oxygenPlus)//SCU
            {
                // Doors are opened one at a time, so doors before an E5 unit's door are already
                // open when it is found. They are then closed along with the rest of doors 0–4,
                // and the order ends. The 41-in-101 dialogue roll is made once per door.
                for (int s = 0; s < LVManager.Inst.doorsPos.Length; s++)
                {
                    if (LVManager.Inst.doorsPos[s].door.unitInDoor != null && LVManager.Inst.doorsPos[s].door.unitInDoor.name.Contains("E5"))
                    {
                        SeeCustDialogue("sayNo", 0);
                        LVManager.Inst.doorsPos[0].door.Door(false);
                        LVManager.Inst.doorsPos[1].door.Door(false);
                        LVManager.Inst.doorsPos[2].door.Door(false);
                        LVManager.Inst.doorsPos[3].door.Door(false);
                        LVManager.Inst.doorsPos[4].door.Door(false);
                        return;
                    }
                    else
                    {
                        if (Random.Range(0, 101) <= 40f)
                        {
                            SeeCustDialogue("sayOpenAll", Random.Range(0, 3));
                        }
                        LVManager.Inst.doorsPos[s].door.Door(true);
                    }
                }
            }
            else if (i == 2 && cursorMode != Mode.oxygenPlus)//SCU
            {
                if (Random.Range(0, 101) <= 40f)
                {
                    SeeCustDialogue("sayCloseAll", Random.Range(0, 3));
                }
                LVManager.Inst.doorsPos[0].door.Door(false);
                LVManager.Inst.doorsPos[1].door.Door(false);
                LVManager.Inst.doorsPos[2].door.Door(false);
                LVManager.Inst.doorsPos[3].door.Door(false);
                LVManager.Inst.doorsPos[4].door.Door(false);
            }
            else if (i == 3 && GameManager.Inst.oxygenPlus == false)
            {
                if (Random.Range(0, 101) <= 40f)
                {
                    SeeCustDialogue("sayRefillOxygen", Random.Range(0, 3));
                }
                // With addScanner 2, the faster 2.5 s rate applies only when player oxygen is 50
                // or less; above that, oxygenSecond keeps its previous value.
                if (addScanner != 2)
                    GameManager.Inst.oxygenSecond = 5.0f;
                else if (addScanner == 2 && GameManager.Inst.oxygen <= 50)
                    GameManager.Inst.oxygenSecond = 2.5f;

                cursorMode = Mode.oxygenPlus;
                GameManager.Inst.refilOxygenNameText.text = "[ " + MainManuManager.Inst.statData._Name + " ]";
                moveToTarget = true;
                SetNextCursorTarget();
            }
            else if (i == 4 && GameManager.Inst.oxygenPlus == false)
            {
                if (Random.Range(0, 101) <= 50)
                {
                    SeeCustDialogue("sayThankOxygen", Random.Range(0, 3));
                }
                // Unlike order 3, this check uses the scanner's own oxygen.
                if (addScanner != 2)
                    GameManager.Inst.oxygenSecond = 5.0f;
                else if (addScanner == 2 && oxygen <= 50)
                    GameManager.Inst.oxygenSecond = 2.5f;

                GameManager.Inst.refilText.key = "RefilOxygen";
                GameManager.Inst.refilText.p = 0;
                if (!oxygenCanister.isPlaying)
                {
                    oxygenCanister.Play();
                }
                // The refill starts at once, with no trip. refilPlayer is 1 here, against 0 in
                // Move's refill, and the gauge shows the scanner's name instead of the player's.
                GameManager.Inst.refilOxygenGage.SetActive(GameManager.Inst.oxygenPlus = true);
                GameManager.Inst.refilOxygenNameText.text = "[ " + nameText.text + " ]";
                GameManager.Inst.refilID = 0;
                GameManager.Inst.refilPlayer = 1;
            }
            else if (i == 5 && setItemSlot != -1)
            {
                // Clearing the hold first means that, when both boxes are full, Update's transfer
                // keeps trying and moves the item once a box frees up.
                setItemHeld = false;
                if (!ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(0, setItemSlot);
                    setItemSlot = -1;
                    ItemManager.Inst._ItemSlot.gameObject.SetActive(false);
                }
                else if (!ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(1, setItemSlot);
                    setItemSlot = -1;
                    ItemManager.Inst._ItemSlot.gameObject.SetActive(false);
                }
            }
            else if (i == 6 && setItemSlot == -1)
            {
                // Box 0 is emptied first, and box 1 only if box 0 is empty. The box's id, type,
                // icon and upgrade flag are cleared, and its itemBox is deactivated, which is what
                // the transfer code tests to find a free box.
                if (ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
                {
                    GameManager.Inst.scanner.setItemSlot = ItemManager.Inst.id[0];
                    ItemManager.Inst._ItemSlot.sprite = ItemManager.Inst.ItemIcons[ItemManager.Inst.id[0]];
                    ItemManager.Inst._ItemSlot.gameObject.SetActive(true);
                    ItemManager.Inst.ItemsID[0].itemType = IDs.type.none;
                    ItemManager.Inst.ItemsID[0].iD = -1;
                    ItemManager.Inst.id[0] = -1;
                    ItemManager.Inst.ItemsID[0].itemIcon.sprite = null;
                    ItemManager.Inst.ItemsID[0].itemIcon.color = new Color(1, 1, 1, 1);
                    ItemManager.Inst.ItemsID[0].itemBox.SetActive(false);
                    ItemManager.Inst.ItemsID[0]._UpgradeText.SetActive(ItemManager.Inst.ItemsID[0].plus = false);
                }
                else
                {
                    if (ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
                    {
                        GameManager.Inst.scanner.setItemSlot = ItemManager.Inst.id[1];
                        ItemManager.Inst._ItemSlot.sprite = ItemManager.Inst.ItemIcons[ItemManager.Inst.id[1]];
                        ItemManager.Inst._ItemSlot.gameObject.SetActive(true);
                        ItemManager.Inst.ItemsID[1].itemType = IDs.type.none;
                        ItemManager.Inst.ItemsID[1].iD = -1;
                        ItemManager.Inst.id[1] = -1;
                        ItemManager.Inst.ItemsID[1].itemIcon.sprite = null;
                        ItemManager.Inst.ItemsID[1].itemIcon.color = new Color(1, 1, 1, 1);
                        ItemManager.Inst.ItemsID[1].itemBox.SetActive(false);
                        ItemManager.Inst.ItemsID[1]._UpgradeText.SetActive(ItemManager.Inst.ItemsID[1].plus = false);
                    }
                }
                // The hold is set only if an id was parked; with both boxes empty nothing changes.
                // The id above is written through GameManager.Inst.scanner, while this line reads
                // this instance's field.
                setItemHeld = setItemSlot != -1;
            }
        }
    }
    /// <summary>
    /// Shows a ping near the door at doorID and plays a matching line: 1 is red with one of four
    /// anomaly lines, 2 and 3 are cyan. Any other value leaves the ping cyan with no line. Each
    /// call instantiates a new copy of pingObj, placed up to 1.6 units either side of the door and
    /// from 3 below to 3.5 above it.
    /// </summary>
    private void PintThisPos(int i)
    {
        pingColor.color = new Color(0, 1, 1, 1);
        pingColor2.color = new Color(0, 1, 1, 1);
        if (i == 1)
        {
            SeeCustDialogue("sayThisDoorAnomaie", Random.Range(0, 4));
            pingColor.color = new Color(1, 0, 0, 1);
            pingColor2.color = new Color(1, 0, 0, 1);
        }
        else if (i == 2)
        {
            SeeCustDialogue("sayThisDoorPoster", Random.Range(0, 4));
            pingColor.color = new Color(0, 1, 1, 1);
            pingColor2.color = new Color(0, 1, 1, 1);
        }
        else if (i == 3)
        {
            SeeCustDialogue("sayThisDoorItemBox", Random.Range(0, 3));
            pingColor.color = new Color(0, 1, 1, 1);
            pingColor2.color = new Color(0, 1, 1, 1);
        }
        Animator m = Instantiate(pingObj);
        m.transform.position = new Vector2(LVManager.Inst.doorsPos[doorID].door.transform.position.x + Random.Range(-1.6f, 1.6f),
            LVManager.Inst.doorsPos[doorID].door.transform.position.y + Random.Range(-3.0f, 3.5f));
        m.Rebind();
        m.gameObject.SetActive(true);
    }
    /// <summary>
    /// Shows the localized line whose key is id, a dash and the variant; e.g. ("sayNoOxygen", 2)
    /// gives sayNoOxygen-2. A new call replaces the previous key.
    /// </summary>
    public void SeeCustDialogue(string id, int id2)
    {
        _Text.gameObject.SetActive(true);
        _Text.key = id + "-" + id2.ToString();
        _Text.p = 0;
    }
}

/*
 * Runs a computer-controlled second cursor that wanders near the world origin, walks to doors to
 * work them, and reacts each frame to oxygen, HP, the security scan and the imagination flag read
 * from other singletons. Update first lets those global conditions choose a Mode. It then either
 * works the door at doorID while openDoor is set, or moves the cursor through MoveLikeHumanCursor.
 * Arriving at a door in a door mode sets openDoor. SetNextCursorTarget is where targetPos and
 * doorID are chosen, and it also resets openDoor, idling and the door timer. Commander lets
 * outside code switch modes or start oxygen refills, and PintThisPos plays a radio line and shows
 * a ping at the cursor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnotherPlayerCursor1 : MonoBehaviour
{
    /// <summary>
    /// Set to the last instance that runs Awake; Commander and the public fields are reached
    /// through it.
    /// </summary>
    public static AnotherPlayerCursor1 Inst { get; private set; }

    [Header("Movement Range (Bigger Movement)")]
    public float minRadius = 1.5f;
    public float maxRadius = 3.2f;
    /// <summary>
    /// Overwritten in SetNextCursorTarget with an integer from 20 to 44, or 30 to 34 in the
    /// all-doors modes. Start already calls it, so the inspector value never takes effect.
    /// </summary>
    public float moveSpeed = 4f;
    /// <summary>
    /// Amplitude of the sine swing added to moveSpeed each frame, so with moveSpeed 30 and 2 the
    /// step speed ranges from 28 to 32 units per second.
    /// </summary>
    public float speedVariation = 2f;

    /// <summary>
    /// Seconds left in the current pause; it is only counted down while isIdle is true.
    /// </summary>
    private float idleTimer;
    public bool isIdle;

    [Header("Idle Settings")]
    public float minIdleTime = 0.3f;
    /// <summary>
    /// Bounds for the pause length drawn in EnterIdle.
    /// </summary>
    public float maxIdleTime = 1.2f;

    public enum Mode
    {
        normal,
        doorAuto,
        moveDown,
        doorAllClose,
        doorAllOpen,
        securityScan,
        oxygenPlus
    }
    public Mode cursorMode;

    [Header("Target Move Settings")]
    public bool moveToTarget;
    public Vector2 targetPos;
    /// <summary>
    /// Index into LVManager.Inst.doorsPos. It is set to -1 in moveDown and oxygenPlus, and the
    /// arrival code checks for that before doing any door work.
    /// </summary>
    public int doorID;

    /// <summary>
    /// Set on arrival at a door in a door mode. While it is true, Update works the door instead of
    /// moving the cursor.
    /// </summary>
    public bool openDoor;
    /// <summary>
    /// Reset to 1 by every SetNextCursorTarget. OpenDoor counts it down once the door is open,
    /// takes items at 0.5 and closes the door at 0.
    /// </summary>
    public float getOpenDoorTimer = 1;

    /// <summary>
    /// Moved to the cursor and restarted by PintThisPos.
    /// </summary>
    public Animator pingObj;

    private void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// Records which low-oxygen line has played: 0 none, 1 the line at 20 or below, 2 the line at 5
    /// or below. This keeps each line from repeating every frame. The reset at full oxygen skips
    /// the value 2, so once 2 is set it stays.
    /// </summary>
    private int oxygenNo;
    public AudioSource oxygenCanister;

    void Start()
    {
        oxygenNo = 0;

        // Picks a first target and starts with a three-second pause, then hides the object. These
        // values are still in place when the object is enabled later, because Unity runs Start
        // only once.
        SetNextCursorTarget();
        isIdle = true;
        idleTimer = 3f;

        gameObject.SetActive(false);
    }

    void Update()
    {
        // The checks below override the mode in order. Imagination forces moveDown, oxygen at 20
        // or less forces oxygenPlus, 5 or less forces moveDown again, and the scan overrides all
        // of them. Each one calls SetNextCursorTarget, which clears openDoor, and this repeats
        // every frame while its condition holds.
        if (EyeManager._Imagination && cursorMode != Mode.oxygenPlus)
        {
            cursorMode = Mode.moveDown;
            moveToTarget = true;
            SetNextCursorTarget();
        }

        if (GameManager.Inst.oxygen <= 20 && cursorMode != Mode.oxygenPlus)
        {
            cursorMode = Mode.oxygenPlus;
            moveToTarget = true;
            SetNextCursorTarget();
        }

        // This check has no mode guard. At oxygen 3 the check above switches to oxygenPlus and
        // this one switches straight back to moveDown in the same frame.
        if (GameManager.Inst.oxygen <= 5)
        {
            cursorMode = Mode.moveDown;
            moveToTarget = true;
            SetNextCursorTarget();
        }

        // While the security alarm's dot scan runs, the cursor heads for the middle (0, 0 is
        // SetNextCursorTarget's point for securityScan) over whatever the checks above set, and
        // goes back to normal once the scan is over.
        bool scanning = SecurityAlarmManager.Inst != null && SecurityAlarmManager.Inst.scanning;
        if (scanning && cursorMode != Mode.securityScan)
        {
            cursorMode = Mode.securityScan;
            moveToTarget = true;
            SetNextCursorTarget();
        }
        else if(!scanning && cursorMode == Mode.securityScan)
        {
            cursorMode = Mode.normal;
            moveToTarget = false;
            SetNextCursorTarget();
        }

        // The first warning plays once above 5 and at or below 20, as long as refilPlayer is not
        // 1. The second plays once at 5 or below and also clears both AI flags on the doors.
        if (oxygenNo != 1 && GameManager.Inst.oxygen <= 20 && GameManager.Inst.oxygen > 5 && GameManager.Inst.refilPlayer != 1)
        {
            RadiosManager.Inst.SeeCustDialogue("sayNoOxygen20", Random.Range(0, 3));
            oxygenNo = 1;
        }
        else if (oxygenNo != 2 && GameManager.Inst.oxygen <= 5 && GameManager.Inst.refilPlayer != 1)
        {
            RadiosManager.Inst.SeeCustDialogue("sayNoOxygen", Random.Range(0, 3));
            // Writes indices 0 to 4 directly, so doorsPos must hold at least five entries.
            LVManager.Inst.doorsPos[0].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[1].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[2].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[3].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[4].door.doorOpenningOnCursorAI = false;
            LVManager.Inst.doorsPos[0].door.doorOnCursorAI = LVManager.Inst.doorsPos[1].door.doorOnCursorAI = LVManager.Inst.doorsPos[2].door.doorOnCursorAI = LVManager.Inst.doorsPos[3].door.doorOnCursorAI = LVManager.Inst.doorsPos[4].door.doorOnCursorAI = false;
            oxygenNo = 2;
        }
        else if (oxygenNo != 2 && GameManager.Inst.oxygen >= 100)
        {
            oxygenNo = 0;
        }

        // At oxygen -5 or lower the cursor says its last line, releases every door and deactivates
        // itself, and Unity then stops calling Update.
        if (GameManager.Inst.oxygen <= 0 && GameManager.Inst.oxygen <= -5)
        {
            RadiosManager.Inst.SeeCustDialogue("sayDieNoOxygen", Random.Range(0, 3));
            LVManager.Inst.doorsPos[0].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[1].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[2].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[3].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[4].door.doorOpenningOnCursorAI = false;
            LVManager.Inst.doorsPos[0].door.doorOnCursorAI = LVManager.Inst.doorsPos[1].door.doorOnCursorAI = LVManager.Inst.doorsPos[2].door.doorOnCursorAI = LVManager.Inst.doorsPos[3].door.doorOnCursorAI = LVManager.Inst.doorsPos[4].door.doorOnCursorAI = false;
            gameObject.SetActive(false);
        }

        // When HP reaches zero, the cursor adds one HP back, calls PlusHP, returns to normal,
        // releases every door and hides itself.
        if (GameManager.Inst.HP <= 0)
        {
            GameManager.Inst.HP++;
            GameManager.Inst.PlusHP();
            RadiosManager.Inst.SeeCustDialogue("sayYouNoDie", Random.Range(0, 3));
            cursorMode = Mode.normal;
            moveToTarget = openDoor = false;
            LVManager.Inst.doorsPos[0].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[1].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[2].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[3].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[4].door.doorOpenningOnCursorAI = false;
            LVManager.Inst.doorsPos[0].door.doorOnCursorAI = LVManager.Inst.doorsPos[1].door.doorOnCursorAI = LVManager.Inst.doorsPos[2].door.doorOnCursorAI = LVManager.Inst.doorsPos[3].door.doorOnCursorAI = LVManager.Inst.doorsPos[4].door.doorOnCursorAI = false;
            gameObject.SetActive(false);
        }

        // While openDoor holds, the cursor stays where it is. The modes not listed in the switch,
        // such as normal or oxygenPlus, do nothing until openDoor is cleared.
        if (openDoor)
        {
            switch (cursorMode)
            {
                case Mode.doorAuto:
                    OpenDoor();
                    break;
                case Mode.moveDown:
                    break;
                case Mode.doorAllClose:
                    // The assignment inside the call clears doorOnCursorAI and passes false to
                    // Door. SetNextCursorTarget then looks for the lowest-index door that is still
                    // open.
                    LVManager.Inst.doorsPos[doorID].door.Door(LVManager.Inst.doorsPos[doorID].door.doorOnCursorAI = false);
                    SetNextCursorTarget();
                    break;
                case Mode.doorAllOpen:
                    // Same step as doorAllClose but with Door(true); the next target is the
                    // lowest-index door that is still shut.
                    LVManager.Inst.doorsPos[doorID].door.doorOnCursorAI = false;
                    LVManager.Inst.doorsPos[doorID].door.Door(true);
                    SetNextCursorTarget();
                    break;
            }
        }
        else
            MoveLikeHumanCursor();
    }

    /// <summary>
    /// Runs every frame while openDoor is set in doorAuto. While the door is shut and held, it
    /// knocks, speeds up both spawn countdowns and tries to open the door. Otherwise it counts down
    /// getOpenDoorTimer, takes coins at 0.5 and closes the door at 0. In both cases a click on a
    /// ready door, spawning being off, or item boxes make it give up.
    /// </summary>
    private void OpenDoor()
    {
        // OpenDoor is only called while openDoor is true, so this sets the door's flag to true on
        // every call.
        LVManager.Inst.doorsPos[doorID].door.doorOnCursorAI = openDoor;
        if (!LVManager.Inst.doorsPos[doorID].door.doorIsOpen && LVManager.Inst.doorsPos[doorID].door.doorOnCursorAI)
        {
            if (!LVManager.Inst.doorsPos[doorID].door.knock.isPlaying)
                LVManager.Inst.doorsPos[doorID].door.KnockDoor();

            // While the cursor knocks, RouletteManager's countdown loses 2 per second while it is
            // at least 1, and LVManager's loses 4 per second while it is at least 0.5. At 60 fps
            // that is about 0.067 per frame for the second one.
            if (RouletteManager.Inst.creation && RouletteManager.Inst.creationTimer >= 1)
                RouletteManager.Inst.creationTimer -= 2 * Time.deltaTime;
            if (LVManager.Inst.creation && LVManager.Inst.creationTimer >= 0.5f)
                LVManager.Inst.creationTimer -= 4 * Time.deltaTime;

            // A unit behind the door sends the decision to AnomalieDoorSet with true, meaning the
            // door was still shut. With no unit the door is simply flagged to open.
            if (LVManager.Inst.doorsPos[doorID].door.unitInDoor != null)
                AnomalieDoorSet(true);
            else
                LVManager.Inst.doorsPos[doorID].door.doorOpenningOnCursorAI = true;
        }
        else
        {
            getOpenDoorTimer -= Time.deltaTime;

            // Passes false here, so the AnomalieDoorSet branches that would call Door(true) skip
            // it.
            if (LVManager.Inst.doorsPos[doorID].door.unitInDoor != null)
                AnomalieDoorSet(false);

            // Half a second after opening, it walks the door's items from last to first. Coins are
            // collected. The first non-coin item makes the cursor ping the poster line, drop the
            // door and pick a new target.
            if (getOpenDoorTimer <= 0.5f && LVManager.Inst.doorsPos[doorID].door.itemInDoor.Count != 0 && LVManager.Inst.doorsPos[doorID].door.doorIsOpen)
            {
                for(int i = LVManager.Inst.doorsPos[doorID].door.itemInDoor.Count - 1; i >= 0; i--)
                {
                    if (LVManager.Inst.doorsPos[doorID].door.itemInDoor[i].coin)
                        LVManager.Inst.doorsPos[doorID].door.itemInDoor[i].GetItem();
                    else
                    {
                        PintThisPos(2);
                        openDoor = false;
                        LVManager.Inst.doorsPos[doorID].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[doorID].door.doorOnCursorAI = false;
                        SetNextCursorTarget();
                        break;
                    }
                }
            }

            // At zero the door is closed and the cursor moves on. In doorAuto it keeps targeting
            // doors; in any other mode it goes back to normal.
            if (getOpenDoorTimer <= 0)
            {
                if (cursorMode == Mode.doorAuto)
                {
                    cursorMode = Mode.doorAuto;
                    moveToTarget = true;
                }
                else
                {
                    cursorMode = Mode.normal;
                    moveToTarget = false;
                }
                LVManager.Inst.doorsPos[doorID].door.Door(false);
                CancelDoor();
            }
        }

        // A held left click while the door is ready and its count bar is visible makes the cursor
        // leave this door.
        if ((Input.GetMouseButton(0) && LVManager.Inst.doorsPos[doorID].door.doorOpenReady) && LVManager.Inst.doorsPos[doorID].door.startCountBar.gameObject.activeSelf)
            CancelDoor();

        // When spawning via creation2 is off, or the open door holds item boxes, the cursor
        // returns to normal. This runs after the steps above, so it can replace a target they just
        // picked.
        if (!RouletteManager.Inst.creation2 || (LVManager.Inst.doorsPos[doorID].door.itemBoxInDoor.Count > 0 && LVManager.Inst.doorsPos[doorID].door.doorIsOpen))
        {
            cursorMode = Mode.normal;
            moveToTarget = false;

            // A door with no item boxes is closed; otherwise the item-box line is pinged and the
            // door is left as it is.
            if (LVManager.Inst.doorsPos[doorID].door.itemBoxInDoor.Count <= 0)
                LVManager.Inst.doorsPos[doorID].door.Door(false);
            else
                PintThisPos(3);

            CancelDoor();
        }
    }

    /// <summary>
    /// Chooses the response to a unit behind the door from substrings of the unit's name. The
    /// checks run in order, so a name that matches several groups takes the first. The argument is
    /// true when the door was still shut.
    /// </summary>
    private void AnomalieDoorSet(bool a)
    {
        //계속 열려잇음
        if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("G5") || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("D1") ||
            LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("Event"))
        {
            // Only flags the door to open. openDoor stays set, so OpenDoor keeps running on this
            // door.
            LVManager.Inst.doorsPos[doorID].door.doorOpenningOnCursorAI = true;
        }
        //1칸 열렷다가 닫히거나 아예안열림
        else if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("D3"))
        {
            // Opens the door only if it was still shut, then pings and leaves.
            if (a)
                LVManager.Inst.doorsPos[doorID].door.Door(true);
            PintThisPos(1);
            CancelDoor();
        }
        //죽이거나 죽인다고 들어감
        else if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("G4"))
        {
            // Raises the unit's inDoorCount and opens the door whatever the argument is.
            LVManager.Inst.doorsPos[doorID].door.unitInDoor.inDoorCount++;
            LVManager.Inst.doorsPos[doorID].door.Door(true);
            PintThisPos(1);
            CancelDoor();
        }
        //무조건 1칸 열림, 45%확률로 1칸 더 열림
        else if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("I3"))
        {
            if (a)
                LVManager.Inst.doorsPos[doorID].door.Door(true);
            // Random.Range(0, 101) gives 0 to 100, so 46 of 101 draws ping and leave the door as
            // it is, and the rest call Door(false).
            if (Random.Range(0, 101) <= 45)
                PintThisPos(1);
            else
                LVManager.Inst.doorsPos[doorID].door.Door(false);
            CancelDoor();
        }
        //문은 살짝 열리고 아예 안들어감
        else if (LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("I1") || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("G6") ||
            LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("G7") || LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("G1") ||
            LVManager.Inst.doorsPos[doorID].door.unitInDoor.name.Contains("I6"))
        {
            // Pings and leaves without touching the door.
            PintThisPos(1);
            CancelDoor();
        }
        else
        {
            // For any other name, both AI flags on the door are cleared.
            LVManager.Inst.doorsPos[doorID].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[doorID].door.doorOnCursorAI = false;

            // Random.Range(0, 5) gives 0 to 4, so 3 in 5 draws pause. EnterIdle leaves openDoor as
            // it is, while SetNextCursorTarget clears it.
            if (Random.Range(0, 5) <= 2)
                EnterIdle();
            else
                SetNextCursorTarget();
        }
    }

    /// <summary>
    /// Releases the current door and picks a new target, which also clears openDoor and every
    /// door's opening flag. doorID must be a valid index here.
    /// </summary>
    private void CancelDoor()
    {
        LVManager.Inst.doorsPos[doorID].door.doorOnCursorAI = false;
        SetNextCursorTarget();
    }

    /// <summary>
    /// Counts down a pause, or steps toward targetPos. Arriving within 0.05 units either continues
    /// the wandering or, when a target was set, starts that mode's action.
    /// </summary>
    private void MoveLikeHumanCursor()
    {
        if (isIdle)
        {
            idleTimer -= Time.deltaTime;
            if (idleTimer <= 0)
            {
                isIdle = false;
                SetNextCursorTarget();
            }
            return;
        }

        // Example: with moveSpeed 30, speedVariation 2 and a sine of 0.5, the cursor moves at 31
        // units per second this frame.
        float currentSpeed = moveSpeed + Mathf.Sin(Time.time * Random.Range(1f, 3f)) * speedVariation;
        // MoveTowards stops exactly at the target, so the distance check below is always reached.
        // Assigning the Vector2 sets z to 0.
        transform.position = Vector2.MoveTowards(transform.position, targetPos, currentSpeed * Time.deltaTime);


        if (Vector2.Distance(transform.position, targetPos) < 0.05f)
        {
            if (!moveToTarget)
            {
                if (cursorMode == Mode.normal)
                {
                    // Random.Range(0, 6) gives 0 to 5, so 5 in 6 arrivals pause and 1 in 6 pick a
                    // new point at once.
                    if (Random.Range(0, 6) <= 4)
                        EnterIdle();
                    else
                        SetNextCursorTarget();
                }
                else
                    SetNextCursorTarget();
            }
            else
            {
                // In the door modes, arrival hands the door to Update through openDoor. moveDown
                // and oxygenPlus set doorID to -1 and skip this step.
                if (doorID != -1)
                {
                    if (cursorMode == Mode.doorAuto || cursorMode == Mode.doorAllClose || cursorMode == Mode.doorAllOpen)
                    {
                        LVManager.Inst.doorsPos[doorID].door.doorOnCursorAI = true;
                        openDoor = true;
                    }
                }
                // A moveDown cursor waits at its bottom point until the imagination flag turns
                // off, then returns to normal.
                if (!EyeManager._Imagination && cursorMode == Mode.moveDown)
                {
                    cursorMode = Mode.normal;
                    moveToTarget = openDoor = false;
                }
                // At the refill point with oxygen not full, this turns refilling on and picks a
                // target again. The mode is still oxygenPlus, so that target is the same fixed
                // point, and the refill is switched on again every frame until oxygen reaches 100.
                if (GameManager.Inst.oxygen != 100 && cursorMode == Mode.oxygenPlus)
                {
                    GameManager.Inst.refilPlayer = 0;
                    GameManager.Inst.refilOxygenGage.SetActive(GameManager.Inst.oxygenPlus = true);
                    SetNextCursorTarget();
                }
                else if(GameManager.Inst.oxygen >= 100 && cursorMode == Mode.oxygenPlus)
                {
                    cursorMode = Mode.normal;
                    moveToTarget = openDoor = false;
                }

                // With spawning off, the door modes end on arrival and release the door, which
                // clears the openDoor that was just set above.
                if(!RouletteManager.Inst.creation2)
                    if(cursorMode == Mode.doorAuto || cursorMode == Mode.doorAllClose || cursorMode == Mode.doorAllOpen)
                    {
                        cursorMode = Mode.normal;
                        moveToTarget = openDoor = false;
                        LVManager.Inst.doorsPos[doorID].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[doorID].door.doorOnCursorAI = false;
                    }
            }
        }
    }

    /// <summary>
    /// Starts a pause of random length. MoveLikeHumanCursor picks a new target when it ends.
    /// </summary>
    private void EnterIdle()
    {
        isIdle = true;
        idleTimer = Random.Range(minIdleTime, maxIdleTime);
    }

    /// <summary>
    /// Clears idling and openDoor, restarts the door timer, draws a new speed, may turn normal into
    /// doorAuto, clears every door's opening flag, and then sets targetPos according to the mode.
    /// </summary>
    private void SetNextCursorTarget()
    {
        isIdle = false;
        openDoor = false;
        getOpenDoorTimer = 1;
        moveSpeed = Random.Range(20, 45);

        if (cursorMode == Mode.normal)
        {
            // Random.Range(0, 101) <= 85 is true for 86 of 101 draws, and only while creation2 is
            // on.
            if (Random.Range(0, 101) <= 85 && RouletteManager.Inst.creation2)
            {
                cursorMode = Mode.doorAuto;
                moveToTarget = true;
            }
            else
            {
                cursorMode = Mode.normal;
                moveToTarget = false;
            }
        }

        Vector2 randomOffset = Vector2.zero;

        LVManager.Inst.doorsPos[0].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[1].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[2].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[3].door.doorOpenningOnCursorAI = LVManager.Inst.doorsPos[4].door.doorOpenningOnCursorAI = false;

        if (moveToTarget)
        {
            switch (cursorMode)
            {
                case Mode.doorAuto:
                    // Passing the current doorID as the excluded value means the cursor never
                    // picks the same door twice in a row. The point is then offset by up to 1.4 on
                    // x and 2 on y around the door.
                    doorID = GetRandomNumber(0, LVManager.Inst.doorsPos.Length, doorID);
                    randomOffset = new Vector2(LVManager.Inst.doorsPos[doorID].door.transform.position.x + Random.Range(-1.4f, 1.4f), LVManager.Inst.doorsPos[doorID].door.transform.position.y + Random.Range(-2f, 2f));
                    break;
                case Mode.doorAllClose:
                    // Takes the lowest-index open door. If none is open, doorID keeps its old
                    // value, but the check below returns to normal before it is used.
                    if (LVManager.Inst.doorsPos[0].door.doorIsOpen)
                        doorID = 0;
                    else if (LVManager.Inst.doorsPos[1].door.doorIsOpen)
                        doorID = 1;
                    else if (LVManager.Inst.doorsPos[2].door.doorIsOpen)
                        doorID = 2;
                    else if (LVManager.Inst.doorsPos[3].door.doorIsOpen)
                        doorID = 3;
                    else if (LVManager.Inst.doorsPos[4].door.doorIsOpen)
                        doorID = 4;

                    moveSpeed = Random.Range(30, 35);
                    if (!LVManager.Inst.doorsPos[0].door.doorIsOpen && !LVManager.Inst.doorsPos[1].door.doorIsOpen && !LVManager.Inst.doorsPos[2].door.doorIsOpen && !LVManager.Inst.doorsPos[3].door.doorIsOpen && !LVManager.Inst.doorsPos[4].door.doorIsOpen)
                    {
                        cursorMode = Mode.normal;
                        moveToTarget = openDoor = false;
                        break;
                    }
                    randomOffset = new Vector2(LVManager.Inst.doorsPos[doorID].door.transform.position.x + Random.Range(-1.4f, 1.4f), LVManager.Inst.doorsPos[doorID].door.transform.position.y + Random.Range(-2f, 2f));
                    break;
                case Mode.doorAllOpen:
                    // Mirror of the doorAllClose search: takes the lowest-index door that is shut,
                    // and returns to normal when all five are open.
                    if (!LVManager.Inst.doorsPos[0].door.doorIsOpen)
                        doorID = 0;
                    else if (!LVManager.Inst.doorsPos[1].door.doorIsOpen)
                        doorID = 1;
                    else if (!LVManager.Inst.doorsPos[2].door.doorIsOpen)
                        doorID = 2;
                    else if (!LVManager.Inst.doorsPos[3].door.doorIsOpen)
                        doorID = 3;
                    else if (!LVManager.Inst.doorsPos[4].door.doorIsOpen)
                        doorID = 4;

                    moveSpeed = Random.Range(30, 35);
                    if (LVManager.Inst.doorsPos[0].door.doorIsOpen && LVManager.Inst.doorsPos[1].door.doorIsOpen && LVManager.Inst.doorsPos[2].door.doorIsOpen && LVManager.Inst.doorsPos[3].door.doorIsOpen && LVManager.Inst.doorsPos[4].door.doorIsOpen)
                    {
                        cursorMode = Mode.normal;
                        moveToTarget = openDoor = false;
                        break;
                    }
                    randomOffset = new Vector2(LVManager.Inst.doorsPos[doorID].door.transform.position.x + Random.Range(-1.4f, 1.4f), LVManager.Inst.doorsPos[doorID].door.transform.position.y + Random.Range(-2f, 2f));
                    break;
                case Mode.moveDown:
                    // Integer ranges: x from -16 to 16, y from -8 to -6.
                    randomOffset = new Vector2(Random.Range(-16, 17), Random.Range(-8, -5));
                    doorID = -1;
                    break;
                case Mode.oxygenPlus:
                    // The same fixed point every time, so repeated calls in oxygenPlus keep the
                    // cursor where it is.
                    randomOffset = new Vector2(-20, -7.5f);
                    doorID = -1;
                    break;
            }
        }
        else
            randomOffset = Random.insideUnitCircle.normalized * Random.Range(minRadius, maxRadius);

        // Keeps every target within x -20 to 20 and y -8 to 9, so a door point drawn at y 9.5
        // becomes 9.
        randomOffset.x = Mathf.Clamp(randomOffset.x, -20, 20);
        randomOffset.y = Mathf.Clamp(randomOffset.y, -8, 9);

        targetPos = randomOffset;
    }

    /// <summary>
    /// Returns a uniform draw from _min up to but not including _max, skipping excluded values. For
    /// example, (0, 5, 2) picks from 0, 1, 3 and 4. An empty or fully excluded range logs an error
    /// and returns _min, and a _max below _min makes Enumerable.Range throw.
    /// </summary>
    public int GetRandomNumber(int _min, int _max, params int[] excludeInts)
    {
        HashSet<int> exclude = new HashSet<int>(excludeInts);

        List<int> candidates = System.Linq.Enumerable.Range(_min, _max - _min)
            .Where(i => !exclude.Contains(i))
            .ToList();

        if (candidates.Count == 0)
        {
            Debug.LogError("GetRandomNumber: 모든 숫자가 제외되어 선택할 수 없습니다.");
            return _min;
        }

        int index = UnityEngine.Random.Range(0, candidates.Count);
        return candidates[index];
    }

    /// <summary>
    /// 0 returns to normal without picking a new target, so the current target is kept. 1 and 2
    /// start opening or closing all doors unless oxygenPlus is active. 3 sends the cursor to refill
    /// oxygen. 4 starts a refill with refilPlayer set to 1 and does not move the cursor. Any other
    /// value does nothing.
    /// </summary>
    public void Commander(int i)
    {
        if (i == 0)
        {
            cursorMode = Mode.normal;
            moveToTarget = false;
        }
        else if (i == 1 && cursorMode != Mode.oxygenPlus)
        {
            RadiosManager.Inst.SeeCustDialogue("sayOpenAll", Random.Range(0, 3));
            cursorMode = Mode.doorAllOpen;
            moveToTarget = true;
            SetNextCursorTarget();
        }
        else if (i == 2 && cursorMode != Mode.oxygenPlus)
        {
            RadiosManager.Inst.SeeCustDialogue("sayCloseAll", Random.Range(0, 3));
            cursorMode = Mode.doorAllClose;
            moveToTarget = true;
            SetNextCursorTarget();
        }
        else if (i == 3)
        {
            RadiosManager.Inst.SeeCustDialogue("sayRefillOxygen", Random.Range(0, 3));

            if (!oxygenCanister.isPlaying)
                oxygenCanister.Play();

            // Both refill commands set oxygenSecond to 5. Only this one sets refilPlayer to 0,
            // which keeps the low-oxygen warnings in Update enabled.
            GameManager.Inst.oxygenSecond = 5;
            GameManager.Inst.refilPlayer = 0;
            cursorMode = Mode.oxygenPlus;
            moveToTarget = true;
            SetNextCursorTarget();
        }
        else if (i == 4)
        {
            RadiosManager.Inst.SeeCustDialogue("sayThankOxygen", Random.Range(0, 3));

            if (!oxygenCanister.isPlaying)
                oxygenCanister.Play();

            GameManager.Inst.oxygenSecond = 5;
            GameManager.Inst.refilPlayer = 1;
            GameManager.Inst.refilOxygenGage.SetActive(GameManager.Inst.oxygenPlus = true);
        }
    }

    /// <summary>
    /// Plays the radio line for kind 1, 2 or 3, drawn from 4, 4 and 3 variants. It then moves the
    /// ping to the cursor and calls Rebind so the animation restarts before the ping is shown. Any
    /// other value only shows the ping.
    /// </summary>
    private void PintThisPos(int i)
    {
        if (i == 1)
            RadiosManager.Inst.SeeCustDialogue("sayThisDoorAnomaie", Random.Range(0, 4));
        else if (i == 2)
            RadiosManager.Inst.SeeCustDialogue("sayThisDoorPoster", Random.Range(0, 4));
        else if (i == 3)
            RadiosManager.Inst.SeeCustDialogue("sayThisDoorItemBox", Random.Range(0, 3));

        pingObj.transform.position = this.transform.position;
        pingObj.Rebind();
        pingObj.gameObject.SetActive(true);
    }
}

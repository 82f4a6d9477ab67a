/*
 * Runs an event in which the unit's own door must be shut at the right moment while every other
 * door stays open. Start calls Door() on all five doors and locks them with doorNoOpen. Update
 * then reads the unit's inDoorCount, which UnitManager.FixedUpdate counts down while inDoor is
 * true: the locks lift, the runner appears, and at zero the player dies. Closing the unit's door
 * after the runner shows ends the event through the fade, closing it earlier kills, and clicking
 * while another door is shut kills. Roulette creation is held off while the event runs and
 * restored in OnDisable.
 */
using UnityEngine;

public class OutsideRunner : MonoBehaviour
{
    UnitManager unit;
    public GameObject runner;
    /// <summary>
    /// Message code handed to GameOverManager on each of the three death paths, set once in Start.
    /// </summary>
    string deathMessage;

    void Start()
    {
        unit = GetComponent<UnitManager>();
        LVManager.Inst.doorsPos[0].door.Door();
        LVManager.Inst.doorsPos[1].door.Door();
        LVManager.Inst.doorsPos[2].door.Door();
        LVManager.Inst.doorsPos[3].door.Door();
        LVManager.Inst.doorsPos[4].door.Door();
        // All five doors are locked here and unlocked together in Update once the countdown
        // reaches 7.
        LVManager.Inst.doorsPos[0].door.doorNoOpen = LVManager.Inst.doorsPos[1].door.doorNoOpen = LVManager.Inst.doorsPos[2].door.doorNoOpen = LVManager.Inst.doorsPos[3].door.doorNoOpen = LVManager.Inst.doorsPos[4].door.doorNoOpen = true;
        runner.SetActive(false);
        unit.NoAdd();
        // Setting inDoor starts UnitManager's FixedUpdate countdown of inDoorCount, which drives
        // every stage in Update.
        unit.inDoor = true;
        deathMessage = "E6";
    }

    void Update()
    {
        // Cleared every frame so roulette creation cannot switch back on while this event is
        // active; OnDisable sets both flags again.
        if (RouletteManager.Inst.creation) RouletteManager.Inst.creation = RouletteManager.Inst.creation2 = false;

        // Checking doors 0's doorNoOpen makes the unlock run once. For example, with inDoorCount
        // starting at 10, the doors unlock after 3 seconds and the runner appears after 6.5.
        if(unit.inDoorCount <= 7f && LVManager.Inst.doorsPos[0].door.doorNoOpen) LVManager.Inst.doorsPos[0].door.doorNoOpen = LVManager.Inst.doorsPos[1].door.doorNoOpen = LVManager.Inst.doorsPos[2].door.doorNoOpen = LVManager.Inst.doorsPos[3].door.doorNoOpen = LVManager.Inst.doorsPos[4].door.doorNoOpen = false;
        if(unit.inDoorCount <= 3.5f && !runner.activeSelf) runner.SetActive(true);
        if(unit.inDoorCount <= 0f)
        {
            GameOverManager.deathMessage = deathMessage;
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
        }

        // Shutting the unit's own door after the runner is visible is the escape: fade in,
        // abnormal sound, deactivate.
        if(!unit.door.doorIsOpen && runner.activeSelf)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            gameObject.SetActive(false);
        }
        else if(!unit.door.doorIsOpen && !runner.activeSelf)
        {
            // Shutting the door before the runner appears is treated the same as the timer running
            // out.
            GameOverManager.deathMessage = deathMessage;
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
        }

        if(Input.GetMouseButtonDown(0))
        {
            // Any left click while a door other than the unit's own is closed ends in death; break
            // stops after the first such door.
            foreach(DoorsPos doors in LVManager.Inst.doorsPos)
            {
                if(doors.door != unit.door && doors.door.doorIsOpen == false)
                {
                    GameOverManager.deathMessage = deathMessage;
                    GameManager.Inst.DamageType(0);
                    gameObject.SetActive(false);
                    break;
                }
            }
        }
    }

    void OnDisable()
    {
        // Gives roulette creation back whichever path deactivated this object.
        RouletteManager.Inst.creation = RouletteManager.Inst.creation2 = true;
    }
}

/*
 * Holds state shared by every unit at a door: the door, the unit type, a knock flag and the
 * inDoorCount countdown that event classes read. Start knocks once, flickers the lights and
 * handles two types at once. An openman opens doors at random and deactivates itself, and an
 * itemBox hands its door to ItemBoxManager. Update and FixedUpdate run the plain outsider: it
 * arrives on a knock, kills if the door is then opened, and leaves quietly when the countdown
 * ends. OnDisable frees the door and lets LVManager create the next unit.
 */
using System;
using UnityEngine;
using System.Collections;

public class UnitManager : MonoBehaviour
{
    public DoorManager door;

    public type _Type;
    public enum type
    {
        none = 0,
        outsider,
        openman,
        itemBox
    }

    public bool inDoor;
    /// <summary>
    /// Seconds left, counted down in FixedUpdate only while inDoor is true and never below what one
    /// step takes past zero.
    /// </summary>
    public float inDoorCount;
    public bool ver2;
    /// <summary>
    /// Set while a knock reply is running so a new one is not stacked on it; KnockResponse clears
    /// it.
    /// </summary>
    public bool knock;
    WaitForSeconds wait02 = new WaitForSeconds(0.2f);

    void Start()
    {
        inDoor = knock = false;
        // If the player is already holding the button on a door ready to open, the hold progress
        // and its bar start over.
        if(door.doorOpenReady && Input.GetMouseButton(0)) door.startCountBar.fillAmount = door.startCount = 0f;
        StartCoroutine(GameManager.Inst.LightFlicker());
        StartCoroutine(KnockResponse(true));
        StatisticsManager.Inst.ReTextSet(6);

        if(_Type == type.openman)
        {
            GameManager.Inst.openLight.SetActive(true);
            PosterManager posterManager = FindObjectOfType<PosterManager>();
            if(posterManager != null) posterManager.gameObject.SetActive(false);
            ItemBoxManager itemBoxManager = FindObjectOfType<ItemBoxManager>();
            if(itemBoxManager != null) itemBoxManager.gameObject.SetActive(false);

            GameOverManager.deathMessage = "D1";
            GameManager.Inst.ManualLog();
            LVManager.Inst.doorsPos[0].door.Door();
            // Range(0, 101) gives 0–100, so doors 1 and 2 open with 81 chances in 101 and doors 3
            // and 4 with 46 in 101; door 0 always gets Door().
            if(UnityEngine.Random.Range(0, 101) <= 80) LVManager.Inst.doorsPos[1].door.Door();
            if(UnityEngine.Random.Range(0, 101) <= 80) LVManager.Inst.doorsPos[2].door.Door();
            if(UnityEngine.Random.Range(0, 101) <= 45) LVManager.Inst.doorsPos[3].door.Door();
            if(UnityEngine.Random.Range(0, 101) <= 45) LVManager.Inst.doorsPos[4].door.Door();
            // The openman does all its work in Start, and deactivating runs OnDisable to free the
            // door.
            gameObject.SetActive(false);
        }

        if(_Type == type.itemBox)
        {
            GetComponent<ItemBoxManager>().door = door;
        }
    }

    void Update()
    {
        if(_Type == type.outsider)
        {
            // An outsider takes the door on the first knock while it is shut.
            if (door.knocking && !inDoor && !door.doorIsOpen) inDoor = true;
            if(inDoor && door.doorIsOpen)
            {
                GameOverManager.deathMessage = "E1";
                GameManager.Inst.DamageType(0);
                door.Door(false);
                gameObject.SetActive(false);
            }

            if(door.knocking && !door.doorIsOpen && !knock)
            {
                StartCoroutine(KnockResponse(false));
                knock = true;
            }
        }
    }

    void FixedUpdate()
    {
        if(inDoor)
        {
            if(inDoorCount > 0f)
            {
                inDoorCount -= 1f * Time.deltaTime;
            }
            else if(inDoorCount <= 0f && _Type == type.outsider)
            {
                // An outsider whose time runs out leaves without dealing damage.
                gameObject.SetActive(false);
            }
        }
    }

    public IEnumerator KnockResponse(bool first)
    {
        // The first reply from Start skips the opening 0.2-second wait.
        if(!first) yield return wait02;
        door.knock2.Play();
        yield return wait02;
        door.knock2.Play();
        yield return wait02;
        // Cleared 0.2 seconds after the second knock, which lets Update or ProKnocker start
        // another reply.
        knock = false;
    }

    void OnDisable()
    {
        // Stops any knock reply so knock2 cannot play after the unit is gone.
        StopAllCoroutines();
        door.unitInDoor = null;
        GameManager.Inst.units = null;
        LVManager.Inst.creation = true;
    }

    public void NoAdd()
    {
        if (GameManager.Inst.posters.Count != 0)
        {
            // Walks the list from the end and deactivates each poster.
            for (int i = GameManager.Inst.posters.Count - 1; i >= 0; i--)
            {
                GameManager.Inst.posters[i].SetActive(false);
            }
        }
    }
}

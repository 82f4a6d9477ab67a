/*
 * Runs an event that shuts the unit's door and waits behind it. Laughter is quieter on later days
 * and panned by door. Once inDoorCount falls to 2.5 the event is ready. From then on,
 * EyeManager._Imagination ends it safely and opening the door kills. Reaching zero kills
 * regardless.
 */
using UnityEngine;

public class ShadowMan : MonoBehaviour
{
    UnitManager unit;
    public bool ready;
    string atk;
    public AudioSource laughter;

    void Start()
    {
        unit = GetComponent<UnitManager>();

        unit.inDoor = true;
        if(unit.door.doorIsOpen) unit.door.Door(false);
        ready = false;
        atk = "I2";

        int day = MainManuManager.Inst.statData._Day;
        // Day 1–2 gives 0.23, days 3–4 give 0.13, and day 5 on gives 0.05.
        if(day <= 2) laughter.volume = 0.23f;
        else if(day > 2 && day <= 4) laughter.volume = 0.13f;
        else if(day > 4) laughter.volume = 0.05f;

        // Door 0 plays centred, door 1 left, door 2 right; any other door keeps the clip's
        // existing pan.
        if(unit.door == LVManager.Inst.doorsPos[0].door) laughter.panStereo = 0f;
        else if(unit.door == LVManager.Inst.doorsPos[1].door) laughter.panStereo = -0.5f;
        else if(unit.door == LVManager.Inst.doorsPos[2].door) laughter.panStereo = 0.5f;
    }

    void Update()
    {
        // Before this point neither an open door nor EyeManager._Imagination has any effect here.
        if(unit.inDoorCount <= 2.5f) ready = true;
        if(unit.inDoorCount <= 0f)
        {
            GameOverManager.deathMessage = atk;
            GameManager.Inst.DamageType(0);
            unit.door.Door(unit.door.noDoor = false);
            gameObject.SetActive(false);
        }

        if(unit.door.doorIsOpen && ready)
        {
            GameOverManager.deathMessage = atk;
            GameManager.Inst.DamageType(0);
            unit.door.Door(unit.door.noDoor = false);
            gameObject.SetActive(false);
        }
        
        if(EyeManager._Imagination && ready)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            gameObject.SetActive(false);
        }
    }
}

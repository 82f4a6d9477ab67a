/*
 * Runs an event that flips the doors at random until the player escapes or time runs out. Start
 * shakes the camera, lights openLight, hides posters and starts OpenResponse. Every 0.1 seconds
 * OpenResponse sets each of the five doors open or shut with even odds and bumps count. Update
 * kills at 30 flips, about 3 seconds, and lets EyeManager._Imagination end the event while inDoor
 * holds. Roulette creation is held off until OnDisable.
 */
using System;
using UnityEngine;
using System.Collections;

public class ProOpener : MonoBehaviour
{
    UnitManager unit;
    int count;
    /// <summary>
    /// This class's own flag, separate from UnitManager.inDoor; it keeps OpenResponse looping and
    /// enables the escape.
    /// </summary>
    public bool inDoor;
    WaitForSeconds wait01 = new WaitForSeconds(0.1f);

    void Start()
    {
        unit = GetComponent<UnitManager>();
        StartCoroutine(CameraManager.Inst.DMGCam());
        GameManager.Inst.openLight.SetActive(true);
        StartCoroutine(OpenResponse());
        unit.NoAdd();
    }

    void Update()
    {
        if (RouletteManager.Inst.creation) RouletteManager.Inst.creation = RouletteManager.Inst.creation2 = false;

        if(EyeManager._Imagination && inDoor)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            CameraManager.Inst.camAnim.enabled = true;
            inDoor = false;
            gameObject.SetActive(false);
        }

        // count grows by one each 0.1-second tick, so this fires after about 3 seconds.
        if(count >= 30)
        {
            GameOverManager.deathMessage = "D2";
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
        }

        // Restarts the camera shake while camAnim is enabled and EyeManager._Imagination is off.
        if(!EyeManager._Imagination && CameraManager.Inst.camAnim.enabled) StartCoroutine(CameraManager.Inst.DMGCam());
    }

    IEnumerator OpenResponse()
    {
        inDoor = true;

        while(inDoor)
        {
            yield return wait01;
            // Range(0, 2) returns 0 or 1, so each door gets Door(true) or Door(false) with equal
            // chance.
            LVManager.Inst.doorsPos[0].door.Door(UnityEngine.Random.Range(0, 2) == 1);
            LVManager.Inst.doorsPos[1].door.Door(UnityEngine.Random.Range(0, 2) == 1);
            LVManager.Inst.doorsPos[2].door.Door(UnityEngine.Random.Range(0, 2) == 1);
            LVManager.Inst.doorsPos[3].door.Door(UnityEngine.Random.Range(0, 2) == 1);
            LVManager.Inst.doorsPos[4].door.Door(UnityEngine.Random.Range(0, 2) == 1);
            count++;
        }
    }

    void OnDisable()
    {
        RouletteManager.Inst.creation = RouletteManager.Inst.creation2 = true;
    }
}

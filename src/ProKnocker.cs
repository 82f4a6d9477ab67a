/*
 * Drives an event that knocks back at the player and then occupies the door. When the closed door
 * is knocked on, KnockResponse sends two answering knocks, waits 1–4 seconds and sets unit.inDoor.
 * That flag starts UnitManager's countdown and a loop that shakes the camera, scrambles the clock
 * text and plays a low knock every 0.1 seconds. The player escapes only through
 * EyeManager._Imagination, while an opened door or a finished countdown kills. The local knock
 * flag lets the full KnockResponse run only once, and later knocks get UnitManager's shorter
 * reply.
 */
using System;
using UnityEngine;
using System.Collections;

public class ProKnocker : MonoBehaviour
{
    UnitManager unit;
    bool knock;
    /// <summary>
    /// Illusion instance created once by KnockResponse and hidden in OnDisable.
    /// </summary>
    IllusionManager curIllusion;
    public IllusionManager illusion;
    AudioSource abnormal;
    WaitForSeconds wait01 = new WaitForSeconds(0.1f);
    WaitForSeconds wait02 = new WaitForSeconds(0.2f);

    void Start()
    {
        unit = GetComponent<UnitManager>();
        abnormal = GetComponent<AudioSource>();
        // inDoor starts false so the countdown does not run until KnockResponse sets it.
        unit.inDoor = knock = false;
    }

    void Update()
    {
        if(unit.door.knocking && !unit.door.doorIsOpen)
        {
            // After the first knock, unit.knock guards the shorter reply;
            // UnitManager.KnockResponse clears it when its two knocks have played.
            if(!knock) StartCoroutine(KnockResponse());
            else if (knock && !unit.knock)
            {
                StartCoroutine(unit.KnockResponse(false));
                unit.knock = true;
            }
        }

        if(EyeManager._Imagination && unit.inDoor)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            CameraManager.Inst.camAnim.enabled = true;
            // Clearing inDoor also ends the shaking loop in KnockResponse. camAnim is re-enabled
            // because the loop turned it off.
            unit.inDoor = false;
            // The assignment yields false, so noTimer is cleared and the object is deactivated in
            // one call.
            gameObject.SetActive(GameManager.Inst.noTimer = false);
        }

        if(unit.door.doorIsOpen)
        {
            GameOverManager.deathMessage = "I1";
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
            // Door receives false after noDoor is set to false by the same assignment.
            unit.door.Door(unit.door.noDoor = false);
        }

        if(unit.inDoor && unit.inDoorCount <= 0f)
        {
            GameOverManager.deathMessage = "I1";
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
            GameManager.Inst.noTimer = false;
        }
    }

    IEnumerator KnockResponse()
    {
        unit.knock = true;
        knock = true;
        yield return wait02;
        unit.knock = false;
        unit.door.knock2.Play();
        yield return wait02;
        unit.door.knock2.Play();
        // The float overload of Random.Range gives a delay anywhere from 1 to 4 seconds before the
        // unit takes the door.
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 4f));
        GameManager.Inst.noTimer = true;
        unit.inDoor = true;
        abnormal.Play();

        if (curIllusion == null)
        {
            StartCoroutine(CameraManager.Inst.DMGCam());
            curIllusion = Instantiate(illusion);
        }

        while (unit.inDoor)
        {
            CameraManager.Inst.camAnim.enabled = false;
            // Each pass tilts the camera up to 1.5 degrees on x and y and 1 degree on z.
            CameraManager.Inst.cam.transform.rotation = Quaternion.Euler(UnityEngine.Random.Range(-1.5f, 1.5f), UnityEngine.Random.Range(-1.5f, 1.5f), UnityEngine.Random.Range(-1f, 1f));

            yield return wait01;
            // The integer Range excludes 100, so each field shows 00 to 99.
            GameManager.Inst.TimeText.text = string.Format("{0:00}:{1:00}:{2:00}", UnityEngine.Random.Range(0, 100), UnityEngine.Random.Range(0, 100), UnityEngine.Random.Range(0, 100));
            unit.door.knock.pitch = 0.2f;
            unit.door.knock.Play();
        }
    }

    void OnDisable()
    {
        // Clears noTimer on every exit, including deaths.
        GameManager.Inst.noTimer = false;
        if (curIllusion != null) curIllusion.gameObject.SetActive(false);
    }
}

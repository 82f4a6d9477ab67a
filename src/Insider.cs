/*
 * Runs a door jumper. Start schedules a knock response that, after a short random delay, opens the
 * shared door itself unless the unit is already inDoor. Right-clicking a ready door schedules
 * another response. The Animator plays only while the door is open. The public methods set the
 * jump trigger, lock the door, or deliver the attack. StartJump records "E2", applies damage, and
 * ATKwait disables the object after 1.2 realtime seconds. Closing the door once the unit is inDoor
 * re-enables the camera animator and disables the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Insider : MonoBehaviour
{
    UnitManager unit;
    Animator anim;
    bool knock;

    WaitForSeconds wait = new WaitForSeconds(1f);
    WaitForSeconds wait02 = new WaitForSeconds(0.2f);
    WaitForSecondsRealtime rewait = new WaitForSecondsRealtime(1f);
    WaitForSecondsRealtime rewait02 = new WaitForSecondsRealtime(0.2f);

    public AudioSource jumpReady;
    public AudioSource jump;
    public AudioSource jump2;

    private void Start()
    {
        unit = GetComponent<UnitManager>();
        anim = GetComponent<Animator>();
        anim.enabled = false;
        unit.inDoor = knock = false;
        StartCoroutine(KnockResponse());
    }

    // Update is called once per frame
    void Update()
    {
        // Ties animation playback to the door, so the jumper freezes whenever the door is shut.
        anim.enabled = unit.door.doorIsOpen;

        if (!unit.inDoor &&unit.door.doorIsOpen)
        {
            // knock is true only while a right-click response is pending, so an open in that
            // window plays the warning and shakes the camera.
            if (knock)
            {
                jumpReady.Play();
                StartCoroutine(CameraManager.Inst.DMGCam());
                unit.door.noDoor = false;
            }
            unit.inDoor = true;
        }

        if (unit.door.doorOpenReady && Input.GetMouseButtonDown(1) && !knock)
        {
            StartCoroutine(KnockResponse());
            knock = true;
        }

        // inDoor is set on the first open, so any later close counts as escaping.
        if (unit.inDoor && !unit.door.doorIsOpen)
        {
            CameraManager.Inst.camAnim.enabled = true;
            gameObject.SetActive(false);
        }
    }

    IEnumerator KnockResponse()
    {
        yield return wait02;

        // This is the float overload, giving 0 to 2.5 seconds; it follows a 0.2-second scaled
        // wait, and the realtime part ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(Random.Range(0, 2.5f));

        // Clearing knock first lets another right-click schedule a new response.
        knock = false;

        if (!unit.inDoor)
        {
            jumpReady.Play();
            unit.door.Door(true);
            StartCoroutine(CameraManager.Inst.DMGCam());
        }
    }

    IEnumerator ATKwait()
    {
        unit.door.noDoor = false;
        unit.door.doorNoOpen = false;
        yield return rewait;
        // The two realtime waits add up to 1.2 seconds after the door locks are released.
        yield return rewait02;
        StartCoroutine(CameraManager.Inst.DMGCam());
        gameObject.SetActive(false);
    }

    public void StartJump()
    {
        // Calls manual.AllTab when the manual panel is active.
        if (GameManager.manual.rectTransform.gameObject.activeSelf)
            GameManager.manual.AllTab();

        StartCoroutine(CameraManager.Inst.DMGCam());

        if (unit.ver2)
        {
            // In ver2 the object detaches from the door and moves to the camera's x and y at z 0.
            transform.SetParent(null);
            transform.position = new Vector3(CameraManager.Inst.cam.transform.position.x, CameraManager.Inst.cam.transform.position.y, 0);
        }

        jump.Play();
        jump2.Play();
        GameOverManager.deathMessage = "E2";
        GameManager.Inst.DamageType(0);
        StartCoroutine(ATKwait());

    }

    public void ReadyJump()
    {
        anim.SetBool("jump", true);
    }

    public void NoCloseDoor()
    {
        unit.door.doorNoOpen = true;
        unit.door.noDoor = true;
    }
}

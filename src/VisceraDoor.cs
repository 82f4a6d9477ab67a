/*
 * Runs an event in which a unit behind the door can be held off or can attack. Start plays the
 * sound and animation and sets unit.inDoor to start the countdown. On EyeManager._Imagination with
 * the door shut, about nine times in ten the door is opened, and shutting it again ends the event.
 * Otherwise the event ends straight away. The countdown running out, or the door opening any other
 * way, starts StartATK, which zooms the camera onto this object and deals the kill.
 */
using System;
using System.Collections;
using UnityEngine;

public class VisceraDoor : MonoBehaviour
{
    UnitManager unit;
    public AudioSource viscera;
    public AudioSource jumpReady, jumpReady2;
    Animator anim;
    /// <summary>
    /// Set only when the door was opened by the EyeManager._Imagination branch, so that opening
    /// does not trigger an attack.
    /// </summary>
    bool inDoor;
    public GameObject visceras;
    WaitForSeconds wait05 = new WaitForSeconds(0.5f);

    void Start()
    {
        unit = GetComponent<UnitManager>();
        anim = GetComponent<Animator>();

        visceras.SetActive(false);
        viscera.Play();
        anim.SetTrigger("startViscera");
        unit.inDoor = true;
    }

    void Update()
    {
        if(EyeManager._Imagination && !unit.door.doorIsOpen)
        {
            // 91 of the 101 values from Range(0, 101) take this branch.
            if(UnityEngine.Random.Range(0, 101) <= 90)
            {
                inDoor = true;
                unit.door.Door(true);
                unit.inDoorCount += 2f;
            }
            else
            {
                GameManager.Inst.fade.fadeIn.SetActive(true);
                unit.door.Door(false);
                gameObject.SetActive(false);
            }
        }

        if(unit.inDoorCount <= 0f && !unit.door.doorNoOpen)
        {
            StartCoroutine(StartATK());
            // doorNoOpen makes both attack branches fire once; StartATK clears it again before
            // finishing.
            unit.door.doorNoOpen = true;
            unit.door.noDoor = false;
        }

        if(unit.door.doorIsOpen && !inDoor && !unit.door.doorNoOpen)
        {
            StartCoroutine(StartATK());
            unit.door.doorNoOpen = true;
            unit.door.noDoor = false;
        }

        if(!unit.door.doorIsOpen && inDoor)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            unit.door.Door(false);
            gameObject.SetActive(false);
        }
    }

    IEnumerator StartATK()
    {
        unit.door.Door(true);
        // noCam holds the camera still while it is moved and zoomed to size 1 onto this object.
        CameraManager.Inst.noCam = true;
        yield return wait05;
        jumpReady.Play();
        jumpReady2.Play();
        CameraManager.Inst.cam.transform.position = new Vector3(transform.position.x, transform.position.y, CameraManager.Inst.cam.transform.position.z);
        CameraManager.Inst.cam.orthographicSize = 1f;
        GameOverManager.deathMessage = "E7";
        GameManager.Inst.DamageType(0);
        yield return wait05;
        unit.door.doorNoOpen = false;
        unit.door.Door(false);
        CameraManager.Inst.noCam = false;
        // Started on CameraManager so the shake keeps running after this object is deactivated on
        // the next line.
        CameraManager.Inst.StartCoroutine(CameraManager.Inst.DMGCam());
        gameObject.SetActive(false);
    }
}

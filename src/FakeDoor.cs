/*
 * Turns the shared door into a trap. The first frame it is open, it plays sfx, shakes the camera
 * and snaps it onto this object. It also hides the side door and, in ver2, shows bloodDoor.
 * Closing the door afterwards, or right-clicking while it is open and ready, records "D3", applies
 * damage, shuts the door and disables the object. AbnormalRemove runs every frame and ends the
 * trap with a fade and GoAbnormal once three or more level doors are open at once.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class FakeDoor : MonoBehaviour
{
    UnitManager unit;
    bool see;
    public AudioSource sfx;
    public GameObject bloodDoor;

    // Start is called before the first frame update
    void Start()
    {
        see = false;
        unit = GetComponent<UnitManager>();

        if (unit.ver2)
        {
            // see is assigned inside the call, so bloodDoor's active state and see stay in step.
            bloodDoor.SetActive(see = false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (unit.door.doorIsOpen && !see)
        {
            OnDoor();
            StartCoroutine(CameraManager.Inst.DMGCam());
            CameraManager.Inst.cam.transform.position = new Vector3(transform.position.x, transform.position.y, -10);
            // Zooms the camera out to an orthographic size of 20 centred on this object.
            CameraManager.Inst.cam.orthographicSize = 20;
            if (unit.ver2)
            {
                bloodDoor.SetActive(see = true);
            }
            else see = true;
            unit.door.sideDoor.SetActive(false);
        }

        // Letting the door close after it has been seen counts as failure.
        if (!unit.door.doorIsOpen && see)
        {
            GameOverManager.deathMessage = "D3";
            GameManager.Inst.DamageType(0);
            if (unit.ver2)
            {
                bloodDoor.SetActive(see = false);
            }
            else see = false;
            unit.door.Door(false);
            gameObject.SetActive(false);
        }

        AbnormalRemove();

        if (Input.GetMouseButtonDown(1) && unit.door.doorOpenReady && unit.door.doorIsOpen)
        {
            GameOverManager.deathMessage = "D3";
            GameManager.Inst.DamageType(0);
            // noDoor is cleared inside the argument, and that false value is what Door receives.
            unit.door.Door(unit.door.noDoor = false);
            unit.door.Door(false);
            gameObject.SetActive(false);
        }
    }

    private void AbnormalRemove()
    {
        int door = 0;

        for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
        {
            if (LVManager.Inst.doorsPos[i].door.doorIsOpen)
            {
                door++;
            }
        }

        // Example: if three entries in doorsPos report open, door is 3 and the trap ends as a
        // spotted abnormality; with two it keeps running.
        if (door >= 3)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            unit.door.Door(false);
            gameObject.SetActive(false);
        }
    }

    public void OnDoor()
    {
        if (!sfx.isPlaying)
        {
            sfx.Play();
        }
    }
}

/*
 * Drives an event tied to the unit's door: its first opening zooms the camera out to 50, shakes it
 * and starts the animation, and after that any closing of the door reopens it. If the door closes
 * while any door in the level is shut, DamageType(0) is applied. If it closes while every door is
 * open, one of posterRemoveCount removals is spent, and the last one fades out and deactivates the
 * object. AbnormalRemove recomputes that all-open state every frame.
 */
using UnityEngine;

public class AnotherWall : MonoBehaviour
{
    UnitManager unit;

    public bool see;
    public int posterRemoveCount;

    Animator anim;
    public AudioSource jumpReady;
    public AudioSource openMouthSFX;
    public AudioSource mouthSFX;

    public bool mouthOpen;

    void Start()
    {
        // Random.Range with ints excludes the upper bound, so 3 to 6 closings are needed.
        posterRemoveCount = Random.Range(3, 7);
        see = false;
        unit = GetComponent<UnitManager>();

        anim = GetComponent<Animator>();
        anim.enabled = false;
        mouthOpen = false;
    }

    void Update()
    {
        if(unit.door.doorIsOpen && !see)
        {
            CameraManager.Inst.cam.orthographicSize = 50f;
            CameraManager.Inst.cam.transform.position = new Vector3(transform.position.x, transform.position.y, -10f);
            StartCoroutine(CameraManager.Inst.DMGCam());

            jumpReady.Play();
            openMouthSFX.Play();
            anim.enabled = see = true;
        }

        if (unit.door.doorIsOpen && see)
        {
            anim.enabled = !mouthOpen;
        }

        if (!mouthOpen && !unit.door.doorIsOpen && see && posterRemoveCount > 0)
        {
            unit.door.Door(true);

            if (GameManager.Inst.HP > 1)
            {
                CameraManager.Inst.cam.orthographicSize = 50f;
            }

            CameraManager.Inst.cam.transform.position = new Vector3(transform.position.x, transform.position.y, -10f);

            GameOverManager.deathMessage = "D7";
            GameManager.Inst.DamageType(0);
        }

        if (mouthOpen && !unit.door.doorIsOpen && see)
        {
            if(posterRemoveCount > 0)
            {
                posterRemoveCount--;
                unit.door.Door(true);
            }

            if(posterRemoveCount <= 0)
            {
                GameManager.Inst.fade.fadeIn.SetActive(true);
                GameManager.Inst.GoAbnormal.Play();

                gameObject.SetActive(false);
            }
        }

        AbnormalRemove();
    }

    void AbnormalRemove()
    {
        int minDoor = 0;

        for(int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
        {
            if(LVManager.Inst.doorsPos[i].door.doorIsOpen)
            {
                minDoor++;
            }
        }

        // With five doors, mouthOpen is true only when all five are open; an empty doorsPos array
        // also counts as all open.
        if(minDoor >= LVManager.Inst.doorsPos.Length)
        {
            mouthOpen = true;
        }

        else
        {
            mouthOpen = false;
        }
    }

    public void DoorMouth()
    {
        mouthSFX.Play();
        CameraManager.Inst.cam.orthographicSize = 8.5f;
    }
}

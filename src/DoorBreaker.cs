/*
 * Runs a knocking event at one of three doors picked at spawn, door slot 0, 3 or 4, with the knock
 * panned centre, right or left. After a random 0.5 to 2 s delay it plays the knock and starts
 * counting inDoorCount down. Opening that door while ReadyKB holds makes it run away harmlessly,
 * while letting the count reach zero makes it burst in and deal damage. While alive it clears
 * RouletteManager's creation flags every frame and restores them when disabled.
 */
using System.Collections;
using UnityEngine;

public class DoorBreaker : MonoBehaviour
{
    UnitManager unit;
    Animator anim;

    public int doorID;
    int doors;

    public float inDoorCount;
    AudioSource knockBreaking;
    public bool knock;

    public bool ReadyKB;

    public AudioSource run;
    public AudioSource jump;

    void Start()
    {
        anim = GetComponent<Animator>();
        unit = GetComponent<UnitManager>();
        knockBreaking = GetComponent<AudioSource>();
        StartCoroutine(KnockResponse());
        knock = false;
        ReadyKB = false;
        // Integer Range(0, 3) yields 0, 1 or 2, which map to door slots 0, 3 and 4.
        doorID = UnityEngine.Random.Range(0, 3);
        unit.NoAdd();
        if (doorID == 0)
        {
            doors = 0;
        }
        else if (doorID == 1)
        {
            doors = 3;
        }
        else if (doorID == 2)
        {
            doors = 4;
        }
        transform.position = LVManager.Inst.doorsPos[doors].creationPos.position;
    }

    void Update()
    {
        if (RouletteManager.Inst.creation)
        {
            RouletteManager.Inst.creation = RouletteManager.Inst.creation2 = false; //이벤트 등장 ban - PostionSet
        }

        // ReadyKB is set only when the knock starts, so opening the door earlier does nothing.
        // RunAway clears it before its first yield, so it starts once.
        if (LVManager.Inst.doorsPos[doors].door.doorIsOpen && ReadyKB)
        {
            StartCoroutine(RunAway());
        }
    }
    void FixedUpdate()
    {
        if (knock)
        {
            if (inDoorCount > 0)
            {
                inDoorCount -= 1 * Time.deltaTime;
            }
            else if (inDoorCount <= 0)
            {
                // ATKI clears knock before its first yield, so this branch starts it only once.
                StartCoroutine(ATKI());
            }
        }
    }

    void OnDisable()
    {
        RouletteManager.Inst.creation = RouletteManager.Inst.creation2 = true;
    }
    IEnumerator KnockResponse()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
        ReadyKB = true;
        // Knock volume falls with the day count: 0.85 up to day 2, 0.65 on days 3 and 4, and 0.5
        // after.
        int Day = MainManuManager.Inst.statData._Day;
        if (Day <= 2)
        {
            knockBreaking.volume = 0.85f;
        }
        else if (Day > 2 && Day <= 4)
        {
            knockBreaking.volume = 0.65f;
        }
        else if (Day > 4)
        {
            knockBreaking.volume = 0.5f;
        }
        
        if(doorID == 0)
        {
            knockBreaking.panStereo = 0.0f;
        }
        if (doorID == 1)
        {
            knockBreaking.panStereo = 1.0f;
        }
        if (doorID == 2)
        {
            knockBreaking.panStereo = -1.0f;
        }
        
        knockBreaking.Play();
        knock = true;
    }
    IEnumerator ATKI()
    {
        jump.Play();
        StartCoroutine(CameraManager.Inst.DMGCam());
        GameManager.Inst.openLight.SetActive(true);
        LVManager.Inst.doorsPos[doors].door.Door(true);
        // The door is held open and locked for the 1 s before damage, then released.
        LVManager.Inst.doorsPos[doors].door.doorNoOpen = true;
        ReadyKB = knock = false;
        yield return new WaitForSeconds(1f);
        LVManager.Inst.doorsPos[doors].door.doorNoOpen = false;
        GameOverManager.deathMessage = "E5";
        GameManager.Inst.DamageType(0);
        GameManager.Inst.fade.fadeIn.SetActive(true);
        CameraManager.Inst.camAnim.enabled = true;
        this.gameObject.SetActive(false);
    }

    IEnumerator RunAway()
    {
        ReadyKB = knock = false;
        LVManager.Inst.doorsPos[doors].door.doorNoOpen = true;
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
        run.Play();
        anim.SetBool("run", true);
        StartCoroutine(CameraManager.Inst.DMGCam());
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForSeconds(0.5f);
        GameManager.Inst.fade.fadeIn.SetActive(true);
        GameManager.Inst.GoAbnormal.Play();
        CameraManager.Inst.camAnim.enabled = true;

        LVManager.Inst.doorsPos[doors].door.doorNoOpen = false;
        this.gameObject.SetActive(false);
    }
}

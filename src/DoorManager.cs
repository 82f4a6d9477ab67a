/*
 * Controls one door. Holding the left button while doorOpenReady is set, or having both cursor-AI
 * flags set, fills a progress bar and opens the door. A left click closes an open door, a right
 * click knocks, and once the game has started FixedUpdate closes an open door after 11 seconds.
 * Door() is where the closed (outDoor) and open (sideDoor) objects are swapped and the panned
 * sound is played. Before the game starts, Door() also hands off to the lobby or start flow. While
 * doorNoOpen is set, Door does nothing in either direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DoorManager : MonoBehaviour
{
    public int doorID;

    public bool doorNoOpen;
    public bool doorOpenReady;
    public bool doorIsOpen;
    public bool noDoor;
    public bool doorOpenningOnCursorAI;
    public bool doorOnCursorAI;

    [SerializeField]
    GameObject outDoor;
    public GameObject sideDoor;
    [SerializeField]
    float openSpeed;
    public float startCount;
    public Image startCountBar;

    [SerializeField]
    Animator doorAnim;
    [SerializeField]
    GameObject doorHandle;

    public AudioSource knock; public AudioSource knock2;
    [SerializeField]
    AudioSource open;
    [SerializeField]
    AudioSource close;
    [SerializeField]
    AudioSource doorOpennig;

    public float inDoorCount;

    public List<PosterManager> itemInDoor;
    public List<GameObject> itemBoxInDoor;
    public UnitManager unitInDoor;

    /// <summary>
    /// A realtime wait, so the knock window still ends while Time.timeScale is 0.
    /// </summary>
    WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.5f);
    public bool knocking;

    void Start()
    {
        noDoor = doorOpenReady = knocking = false;
        outDoor.SetActive(true);
        startCountBar.fillAmount = startCount = 0;
        startCountBar.gameObject.SetActive(false);
        // Seconds an open door stays open before FixedUpdate closes it.
        inDoorCount = 11f;
        openSpeed = 2.5f;
    }

    void Update()
    {
        // Reset every frame; if nothing below sets it, the hold is cancelled and its progress
        // cleared.
        bool opening = false;

        if ((doorOpenningOnCursorAI && doorOnCursorAI) || (Input.GetMouseButton(0) && doorOpenReady))
        {
            // A hold only works on a closed door, and not while paused (timeScale 0).
            if (outDoor.activeSelf && !doorIsOpen && !noDoor && Time.timeScale != 0)
            {
                opening = true;
                float cooltime = 0.30f;
                // With openSpeed at 2.5, the count passes cooltime 0.30 after 0.12 s, which shows
                // the bar. The fill is the count minus 0.30, and the door opens at 1.30, after
                // about 0.52 s of holding.
                startCount += openSpeed * Time.deltaTime;

                // An enabled animator marks a hold that is already in progress, so the sound is
                // set up once per hold rather than every frame.
                if (!doorAnim.enabled)
                {
                    doorAnim.Rebind();
                    // doorID 0 is centred, 1 is panned left and 2 right; other IDs keep the
                    // source's current pan.
                    if(doorID == 0)
                    {
                        doorOpennig.panStereo = 0f;
                    }
                    else if(doorID == 1)
                    {
                        doorOpennig.panStereo = -0.7f;
                    }
                    else if(doorID == 2)
                    {
                        doorOpennig.panStereo = 0.7f;
                    }
                    if(!doorOpennig.isPlaying)
                    {
                        doorOpennig.Play();
                    }
                    doorAnim.enabled = true;
                }
                
                if (startCount >= cooltime)
                {
                    startCountBar.gameObject.SetActive(true);
                    startCountBar.fillAmount = (startCount - cooltime) / 1f;
                    if (startCount >= 1f + cooltime)
                    {
                        StatisticsManager.Inst.ReTextSet(2);
                        Door(true);
                        startCountBar.fillAmount = startCount = 0;
                        startCountBar.gameObject.SetActive(false);
                    }
                }
            }
        }

        if (!opening)
        {
            // Runs only once per cancelled hold, because the animator is disabled inside this
            // block.
            if (doorAnim.enabled)
            {
                doorOpennig.Stop();
                doorAnim.Rebind();
                doorAnim.enabled = false;

                doorHandle.transform.localRotation = Quaternion.Euler(Vector3.zero);
                doorAnim.transform.localPosition = Vector3.zero;
                doorAnim.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
            }
            startCountBar.fillAmount = startCount = 0;
            startCountBar.gameObject.SetActive(false);
        }

        // A click closes only an open door, one whose outDoor is hidden.
        if (Input.GetMouseButtonDown(0) && doorOpenReady && !outDoor.activeSelf && !noDoor && Time.timeScale != 0)
        {
            StatisticsManager.Inst.ReTextSet(2);
            Door(false);
        }
        if (Input.GetMouseButtonDown(1) && doorOpenReady && !doorIsOpen)
        {
            KnockDoor();
            StatisticsManager.Inst.ReTextSet(3);
        }

        // Prunes boxes that have been deactivated; this runs only on frames with a key or mouse
        // press.
        if (Input.anyKeyDown && itemBoxInDoor.Count != 0)
        {
            itemBoxInDoor.RemoveAll(item => !item.activeSelf);
        }
    }

    void FixedUpdate()
    {
        // Counts only after the game has started, so lobby doors stay open.
        if (doorIsOpen && GameManager.startGame)
        {
            if (inDoorCount > 0)
            {
                inDoorCount -= 1f * Time.deltaTime;
            }
            else if (inDoorCount <= 0)
            {
                Door(false);
                inDoorCount = 11f;
            }
        }
    }

    public void KnockDoor()
    {
        // knocking only marks a 0.5 s window; the knock sound still plays on every call.
        if (!knocking) StartCoroutine(Knocking());
        knock.pitch = 1f;
        if (doorID == 0)
        {
            knock.panStereo = 0f;
        }
        else if(doorID == 1)
        {
            knock.panStereo = -0.7f;
        }
        else if(doorID == 2)
        {
            knock.panStereo = 0.7f;
        }
        knock.Play();
    }

    IEnumerator Knocking()
    {
        knocking = true;
        yield return wait;
        knocking = false;
    }

    public void ReadyMain(bool a)
    {
        doorOpenReady = a;
        // The int range is 0 to 100, so 4 of 101 values play the creak, about 4% each time the
        // door becomes ready.
        if (a && Random.Range(0, 101) <= 3 && !CameraManager.creak.isPlaying)
            CameraManager.creak.Play();
    }

    public void Door(bool a = true)
    {
        // doorNoOpen blocks both branches, so a locked door keeps its current state.
        if(a == false && !doorNoOpen)
        {
            inDoorCount = 11f;
            doorIsOpen = false;
            outDoor.SetActive(true);
            sideDoor.SetActive(false);
            // Doors 3 and 4 pan wider (±0.9) here than in the hold and knock sounds, which only
            // set a pan for IDs 0 to 2.
            if(doorID == 0)
            {
                close.panStereo = 0f;
            }
            else if(doorID == 1)
            {
                close.panStereo = -0.7f;
            }
            else if(doorID == 2)
            {
                close.panStereo = 0.7f;
            }
            else if(doorID == 3)
            {
                close.panStereo = 0.9f;
            }
            else if(doorID == 4)
            {
                close.panStereo = -0.9f;
            }
            close.Play();

            // Closing a door before the game starts calls StartDoor, except on the game-over
            // screen or the title.
            if (!GameManager.startGame && !GameOverManager.Inst.gameOverUI.activeSelf && !MainManuManager.Inst.title) GameManager.Inst.StartDoor();
        }
        else if(a == true && !doorNoOpen)
        {
            doorIsOpen = true;
            outDoor.SetActive(false);
            sideDoor.SetActive(true);
            if(doorID == 0)
            {
                open.panStereo = 0f;
            }
            else if(doorID == 1)
            {
                open.panStereo = -0.7f;
            }
            else if(doorID == 2)
            {
                open.panStereo = 0.7f;
            }
            else if(doorID == 3)
            {
                open.panStereo = 0.9f;
            }
            else if(doorID == 4)
            {
                open.panStereo = -0.9f;
            }
            open.Play();

            if (!GameManager.startGame)
            {
                MainManuManager.Inst.title = false;
                CameraManager.Inst.CamMoveDoor(transform);
                GameManager.Inst.lobbyUI.SetActive(true);
                GameManager.Inst.IconUIs.SetActive(false);
                int day = MainManuManager.Inst.statData._Day;
                // The manual is shown only for days 1 to 5.
                GameManager.Inst.newManual.SetActive((day >= 1 && day <= 5));
                GameManager.Inst.startText.key = "StartDoor2";
                GameManager.Inst.startText2.key = "DoorKnock2";
                GameManager.Inst.startText.p = GameManager.Inst.startText2.p = 0;
                GameManager.Inst.titleUI.SetBool("start", true);
                StartCoroutine(GameManager.Inst.StartDoorSet());
            }
        }
    }
}

/*
 * Moves the orthographic camera. Update converts the mouse to world space and, unless noCam is
 * set, picks a target offset from the zone around the camera that the cursor is in. FixedUpdate
 * eases toward that target and zooms to 9 while any of five LVManager doors is open, or to 11
 * otherwise. CamMoveDoor sets lobbyMove, which zooms onto one door instead, and DMGCam shakes this
 * object's rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class CameraManager : MonoBehaviour
{
    public Camera cam;

    public Vector2 target;
    public Vector2 mouse;

    public Animator camAnim;
    public RuntimeAnimatorController camMainAnim;

    /// <summary>
    /// Filled in Start from this object's AudioSource; DoorManager.ReadyMain plays it.
    /// </summary>
    public static AudioSource creak;
    
    public bool noCam;
    public bool lobbyMove;

    public bool workModes;

    public Light2D lighter;

    public static int modeID;

    private Transform door;

    WaitForSeconds wait02 = new WaitForSeconds(0.05f);

    public static CameraManager Inst
    {
        get; private set;
    }

    private void Awake()
    {
        Inst = this;
    }

    void Start()
    {
        creak = GetComponent<AudioSource>();
        camAnim = GetComponent<Animator>();
        workModes = false;
        cam.orthographicSize = 12f;
        cam.transform.position = new Vector3(0,1.4f,cam.transform.position.z);
        lighter.color = new Color(1,1,1);
        target = Vector2.zero;
    }

    void FixedUpdate()
    {
        if (!noCam && !workModes)
        {
            // Reads doorsPos indices 0 to 4, so the list needs at least five entries.
            if (LVManager.Inst.doorsPos[0].door.doorIsOpen || LVManager.Inst.doorsPos[1].door.doorIsOpen || LVManager.Inst.doorsPos[2].door.doorIsOpen
            || LVManager.Inst.doorsPos[3].door.doorIsOpen || LVManager.Inst.doorsPos[4].door.doorIsOpen)
            {
                if(cam.orthographicSize != 9f)
                {
                    // Inside FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 s each tick
                    // closes 30% of the remaining gap (15 × 0.02). The size therefore approaches 9
                    // geometrically.
                    cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, 9f, 15f * Time.deltaTime);
                }    
            }
            else if(!LVManager.Inst.doorsPos[0].door.doorIsOpen && !LVManager.Inst.doorsPos[1].door.doorIsOpen && !LVManager.Inst.doorsPos[2].door.doorIsOpen
            && !LVManager.Inst.doorsPos[3].door.doorIsOpen && !LVManager.Inst.doorsPos[4].door.doorIsOpen && cam.orthographicSize != 11f)
                cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, 11f, 15f * Time.deltaTime);

            cam.transform.position = new Vector3(Mathf.Lerp(cam.transform.position.x,
            target.x, 15f * Time.deltaTime), Mathf.Lerp(cam.transform.position.y,
            target.y, 15f * Time.deltaTime), cam.transform.position.z);
        }

        // Applied after the normal follow, so it wins when both run; this class never sets
        // lobbyMove back to false.
        if (lobbyMove)
        {
            cam.transform.position = new Vector3(Mathf.Lerp(cam.transform.position.x,
            door.position.x, 10f * Time.deltaTime), Mathf.Lerp(cam.transform.position.y,
                door.position.y, 10f * Time.deltaTime), cam.transform.position.z);

            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, 8f, 10f * Time.deltaTime);
        }
    }

    void Update()
    {
        mouse = (Vector2)cam.ScreenToWorldPoint(Input.mousePosition);

        if (!noCam)
        {
            CameraMove();
        }
    }

    /// <summary>
    /// Zones are offsets from the camera's current position. Offsets of exactly ±3, offsets between
    /// 6 and 9 on x, and offsets between 3 and 4.5 or −5 and −3 on y match no branch, so target
    /// keeps its last value. For example, the mouse 7 units to the right leaves target.x as it was.
    /// </summary>
    void CameraMove()
    {
        if(mouse.x < cam.transform.position.x + 3 && mouse.x > cam.transform.position.x - 3)
        {
            target.x = 0;
        }
        else if(mouse.x > cam.transform.position.x + 3 && mouse.x < cam.transform.position.x + 6)
        {
            target.x = 3;
        }
        else if(mouse.x > cam.transform.position.x + 9)
        {
            target.x = 8.5f;
        }
        else if(mouse.x < cam.transform.position.x - 3 && mouse.x > cam.transform.position.x - 6)
        {
            target.x = -3;
        }
        else if(mouse.x < cam.transform.position.x - 9)
        {
            target.x = -8.5f;
        }

        if(mouse.y < cam.transform.position.y + 3 && mouse.y > cam.transform.position.y - 3)
        {
            target.y = 0;
        }
        else if(mouse.y > cam.transform.position.y + 4.5f)
        {
            target.y = 3f;
        }
        else if(mouse.y < cam.transform.position.y - 5)
        {
            target.y = -0.55f;
        }
    }

    public void CamMoveDoor(Transform doors)
    {
        door = doors;
        lobbyMove = true;
        GameManager.Inst.flashlight.position = doors.position;
    }

    public IEnumerator DMGCam()
    {
        // With the Animator off, it cannot write over the random rotation; it is switched back on
        // at the end.
        camAnim.enabled = false;

        bool effect = true;
        int count = 0;

        while (effect)
        {
            yield return wait02;

            transform.rotation = Quaternion.Euler(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f), Random.Range(-1f, 1f));
            count++;

            // 25 steps of 0.05 s give about 1.25 s of shake.
            if (count >= 25)
            {
                transform.rotation = Quaternion.Euler(0,0,0);
                camAnim.enabled = true;
                effect = false;
                yield break;
            }
        }
    }
}

/*
 * Reacts once to the unit's door opening with light, camera shake, sounds and a ManualLog call.
 * FixedUpdate then counts down unit.inDoorCount: at 3 or below it closes the door, and at 0 it
 * re-enables the camera animator and deactivates the object. The plain version throws the camera
 * to a random spot at once. The ver2 version moves the sprite to the UI layer, jitters it with
 * DMGCam and sets doorNoOpen until the door closes.
 */
using System.Collections;
using UnityEngine;

public class BehindCloser : MonoBehaviour
{
    UnitManager unit;

    /// <summary>
    /// A single cached instance is reused by every yield in DMGCam.
    /// </summary>
    WaitForSeconds wait02 = new WaitForSeconds(0.05f);

    Animator anim;
    public AudioSource breakCam;
    public AudioSource jumpReady;
    public SpriteRenderer behindCloser;

    void Awake()
    {
        unit = GetComponent<UnitManager>();
        unit.inDoor = false;

        if(unit.ver2)
        {
            anim = GetComponent<Animator>();
            anim.enabled = false;
        }
    }

    void Update()
    {
        if(unit.door.doorIsOpen && !unit.inDoor)
        {
            GameManager.Inst.openLight.SetActive(true);
            StartCoroutine(CameraManager.Inst.DMGCam());
            GameOverManager.deathMessage = "E4";
            GameManager.Inst.ManualLog();

            breakCam.Play();
            jumpReady.Play();

            if(!unit.ver2)
            {
                CameraManager.Inst.cam.transform.position = new Vector3(Random.Range(-500, 501), Random.Range(-500, 501), -10f);
            }

            else if(unit.ver2)
            {
                behindCloser.sortingLayerName = "UI";

                anim.enabled = true;
                StartCoroutine(DMGCam());
                unit.door.doorNoOpen = true;
            }

            unit.inDoor = true;
        }
    }

    void FixedUpdate()
    {
        if(unit.inDoor)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the count drops by one
            // per second.
            unit.inDoorCount -= 1f * Time.deltaTime;

            if(unit.inDoorCount <= 3f && unit.door.doorIsOpen)
            {
                StartCoroutine(CameraManager.Inst.DMGCam());
                unit.door.doorNoOpen = false;
                unit.door.Door(false);
            }

            if(unit.inDoorCount <= 0f)
            {
                CameraManager.Inst.camAnim.enabled = true;
                gameObject.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        unit.door.doorNoOpen = false;
    }

    public IEnumerator DMGCam()
    {
        bool cam = true;
        int a = 0;

        while(cam)
        {
            yield return wait02;
            // Every 0.05 s the sprite moves to a random offset of up to 2 units. The loop ends at
            // the same threshold that closes the door, inDoorCount at 3.
            behindCloser.transform.localPosition = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0f);
            a++;

            if(unit.inDoorCount <= 3f)
            {
                cam = false;
                CameraManager.Inst.cam.transform.position = new Vector3(Random.Range(-500, 501), Random.Range(-500, 501), -10f);
                behindCloser.transform.localPosition = new Vector3(0f, 0f, 0f);
                yield break;
            }
        }
    }
}

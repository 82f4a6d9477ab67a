/*
 * Bursts the shared door open on start and reopens it whenever the player shuts it, up to maxCount
 * times. Each shut starts WaitOpneDoor, which reopens after 0.1 seconds and holds doorNoOpen for
 * 0.5 seconds, while doorOpen blocks a second count. A shut after the last reopen disables the
 * object. Separately, once inDoorCount falls to 1.5 the camera is broken once, "D5" is recorded
 * and damage is applied; at 0 the object disables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoCloseMan : MonoBehaviour
{
    private UnitManager unit;

    private int count;
    public int maxCount;
    private bool doorOpen;
    public AudioSource breakCam;

    private bool camBroken;
    public AudioSource open;

    WaitForSeconds wait01 = new WaitForSeconds(0.1f);
    WaitForSeconds wait05 = new WaitForSeconds(0.5f);

    // Start is called before the first frame update
    void Start()
    {
        unit = GetComponent<UnitManager>();
        doorOpen = false;
        open.Play();
        GameOverManager.deathMessage = "D5";
        GameManager.Inst.ManualLog();
        GameManager.Inst.openLight.SetActive(true);
        StartCoroutine(CameraManager.Inst.DMGCam());
        // The assignment sets inDoor true and passes true, so the door opens and the unit counts
        // as inside in one step.
        unit.door.Door(unit.inDoor = true);
        // Int overload, so maxCount is 3, 4 or 5.
        maxCount = Random.Range(3, 6);
    }

    // Update is called once per frame
    void Update()
    {
        if (!unit.door.doorIsOpen && unit.inDoor && !doorOpen) //강제로 문 닫힘
        {
            // Example with maxCount 3: shuts at count 0, 1 and 2 are reopened, leaving count at 3;
            // the next shut finds 3 > 2 and disables the object.
            if (count <= maxCount - 1) //조건 = 카운트가 몇 아래인즈
            {
                count++; //카운트 상승
                StartCoroutine(WaitOpneDoor());
                doorOpen = true;
            }
            else if (count > maxCount - 1)
            {
                gameObject.SetActive(false);
            }
        }

        // inDoorCount is only read in this class; camBroken makes this fire once.
        if (unit.inDoorCount <= 1.5f && !camBroken)
        {
            breakCam.Play();
            GameManager.Inst.openLight.SetActive(true);
            StartCoroutine(CameraManager.Inst.DMGCam());
            CameraManager.Inst.cam.transform.position = new Vector3(Random.Range(-500, 501), Random.Range(-500, 501), -10);
            GameOverManager.deathMessage = "D5";
            GameManager.Inst.DamageType(0);
            camBroken = true;
        }

        if (unit.inDoorCount <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        // Deactivating the object stops WaitOpneDoor, so this clears a doorNoOpen that it may have
        // left set.
        unit.door.doorNoOpen = false;
    }

    IEnumerator WaitOpneDoor()
    {
        yield return wait01;
        unit.door.Door(true);
        unit.door.doorNoOpen = true;
        yield return wait05;
        doorOpen = unit.door.doorNoOpen = false;
    }
}

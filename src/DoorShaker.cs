/*
 * Reacts to its door: an open door at any time deals damage. When a knock reaches the closed door,
 * it shakes the camera, plays sounds and starts a knocking loop. Once unit.inDoorCount is 3 or
 * less it is ready, and Imagination then removes it harmlessly. A count of zero deals damage.
 */
using System.Collections;
using UnityEngine;

public class DoorShaker : MonoBehaviour
{
    UnitManager unit;
    Animator anim;
    public bool ready;
    string atk;

    public AudioSource readyJump;
    public AudioSource _Shaker;

    WaitForSeconds wait01 = new WaitForSeconds(0.1f);
    WaitForSeconds wait02 = new WaitForSeconds(0.05f);

    void Start()
    {
        unit = GetComponent<UnitManager>();
        anim = GetComponent<Animator>();
        // inDoor starts false so the knock branch fires once; setting it true also enables the
        // animator.
        unit.inDoor = false;
        ready = false;
        anim.enabled = false;
        atk = "D4";
    }

    void Update()
    {
        if (unit.door.doorIsOpen)
        {
            GameOverManager.deathMessage = atk;
            GameManager.Inst.DamageType(0);
            unit.door.Door(false);
            gameObject.SetActive(false);
        }
        if (unit.door.knocking && !unit.door.doorIsOpen && !unit.inDoor)
        {
            StartCoroutine(CameraManager.Inst.DMGCam());
            StartCoroutine(KnockResponse());
            readyJump.Play();
            _Shaker.Play();
            anim.enabled = unit.inDoor = true;
        }
        if(unit.inDoor && EyeManager._Imagination && ready)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            gameObject.SetActive(false);
        }
        // Without Imagination, every frame the camera animator is enabled starts another shake.
        if (unit.inDoor && !EyeManager._Imagination && CameraManager.Inst.camAnim.enabled)
        {
            StartCoroutine(CameraManager.Inst.DMGCam());
        }
        if(unit.inDoor)
        {
            if(unit.inDoorCount <= 3)
            {
                ready = true;
            }
            if (unit.inDoorCount <= 0)
            {
                GameOverManager.deathMessage = atk;
                GameManager.Inst.DamageType(0);
                unit.door.Door(false);
                gameObject.SetActive(false);
            }
        }
    }

    IEnumerator KnockResponse()
    {
        bool knock = true;
        while (knock)
        {
            // The loop knocks every 0.1 s at pitch 0.14 until Imagination and ready both hold,
            // checked before and after each wait.
            if (EyeManager._Imagination && ready ==true)
            {
                knock = false;
            }
            
            yield return wait01;
            unit.door.knock.pitch = 0.14f;
            unit.door.knock.Play();
            if(EyeManager._Imagination && ready == true)
            {
                knock = false;
            }
        }
    }

    /// <summary>
    /// Tilts the camera by up to 1 degree on x and y 20 times, 0.05 s apart, then resets the
    /// rotation to zero.
    /// </summary>
    public IEnumerator DMGCam()
    {
        bool cam = true;
        int i=0;
        while (cam)
        {
            yield return wait02;
            CameraManager.Inst.cam.transform.rotation = Quaternion.Euler(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
            i++;
            if (i >= 20)
            {
                CameraManager.Inst.cam.transform.rotation = Quaternion.Euler(0, 0, 0); //원래대로
                StopCoroutine(DMGCam());
                cam = false;
                yield break;
            }
        }
    }

}

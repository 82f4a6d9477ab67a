/*
 * Springs out the first time the shared door opens: it shakes the camera, plays jumpReady,
 * triggers the OnDoor animation, lights openLight and marks the unit inDoor, and in ver2 it also
 * widens the camera. While the door stays open, Jump is called when inDoorCount reaches zero, or
 * on a right-click at a ready door with 51 chances in 101. Jump records "E3", applies damage and
 * shuts the door. Closing the door in time disables the object and, in ver2, plays the fade and
 * GoAbnormal. Every disable turns the camera animator back on.
 */
using UnityEngine;

public class OpenAppear : MonoBehaviour
{
    UnitManager unit;

    public AudioSource jumpReady;

    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        unit = GetComponent<UnitManager>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (unit.door.doorIsOpen)
        {
            // inDoor doubles as the latch, so the appearance runs once.
            if (!unit.inDoor)
            {
                StartCoroutine(CameraManager.Inst.DMGCam());
                jumpReady.Play();
                anim.SetTrigger("OnDoor");
                unit.inDoor = true;
                GameManager.Inst.openLight.SetActive(true);

                if (unit.ver2)
                {
                    CameraManager.Inst.cam.orthographicSize = 50;
                }
            }

            if (unit.inDoor && unit.inDoorCount <= 0)
            {
                Jump();
            }

            // Random.Range(0, 101) <= 50 passes for 51 of its 101 values.
            if (unit.door.doorOpenReady && Input.GetMouseButtonDown(1) && Random.Range(0, 101) <= 50)
            {
                Jump();
            }
        }

        // In ver2, every frame the camera animator is on after the appearance starts another
        // DMGCam.
        if (gameObject.activeSelf && unit.ver2 && CameraManager.Inst.camAnim.enabled && unit.inDoor)
        {
            StartCoroutine(CameraManager.Inst.DMGCam());
        }

        if (unit.inDoor && !unit.door.doorIsOpen)
        {
            if (unit.ver2)
            {
                GameManager.Inst.fade.fadeIn.SetActive(true);
                GameManager.Inst.GoAbnormal.Play();
            }
            CameraManager.Inst.camAnim.enabled = true;
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        // unit is still null if the object is disabled before Start has run.
        if (unit != null)
        {
            unit.door.doorNoOpen = false;
        }
        CameraManager.Inst.camAnim.enabled = true;
    }

    public void Jump()
    {
        GameOverManager.deathMessage = "E3";
        GameManager.Inst.DamageType(0);
        unit.door.noDoor = false;
        unit.door.Door(false);
        gameObject.SetActive(false);
    }
}

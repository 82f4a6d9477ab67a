/*
 * Opens its own door at spawn and holds the scanner still while alive. Once the door is shut, it
 * jumps out, shakes the camera and sets trap. The player escapes by swinging the camera target
 * past 3 or -3 on x and back to 0 ten times, which fades out and removes it. ATK deals damage, and
 * with argument 1 it also removes the unit.
 */
using UnityEngine;

public class DarkLord : MonoBehaviour
{
    UnitManager unit;
    public AudioSource jump;
    Animator anim;

    public bool trap;
    string atk;

    /// <summary>
    /// Latch so each swing counts once; it resets only when target.x is exactly 0.
    /// </summary>
    bool i;
    public int count;

    public Animator alarmAnim;

    void Start()
    {
        unit = GetComponent<UnitManager>();
        anim = GetComponent<Animator>();
        unit.door.Door(true);
        transform.position += new Vector3(-0.47f, -3.38f, 0);
        atk = "I6";
    }

    void Update()
    {
        // Clears scanner.move every frame while the scanner is enabled; it is set true again only
        // when the unit leaves.
        if (GameManager.Inst.scanner.enabled && GameManager.Inst.scanner.move) //스캐너 비활성
        {
            GameManager.Inst.scanner.move = false;
        }
        if (!unit.door.doorIsOpen && !trap)
        {
            jump.Play();
            anim.SetBool("jump", true);
            StartCoroutine(CameraManager.Inst.DMGCam());
            trap = true;
        }
        if (trap)
        {
            // For example, target.x at 3.2 counts 1 and latches, and x must return to exactly 0
            // before a swing to -3 can count 2.
            if (CameraManager.Inst.target.x >= 3 || CameraManager.Inst.target.x <= -3)
            {
                if (!i)
                {
                    count++;
                    i = true;
                }
            }
            if (CameraManager.Inst.target.x == 0 && i)
            {
                i = false;
            }
            if (count >= 10)
            {
                if (GameManager.Inst.scanner.enabled)
                {
                    GameManager.Inst.scanner.move = true;
                }
                GameManager.Inst.fade.fadeIn.SetActive(true);
                GameManager.Inst.GoAbnormal.Play();
                gameObject.SetActive(false);
                unit.door.Door(false);
            }
        }
    }
    public void TrapHim()
    {
        alarmAnim.gameObject.SetActive(false);
        transform.SetParent(null);
        transform.position = new Vector3(0, 0, 0);
        trap = true;
        GameManager.Inst.fade.fadeIn.SetActive(true);
        anim.SetBool("trap", true);
        unit.door.Door(false);
    }
    public void ATK(int i)
    {
        GameOverManager.deathMessage = atk;
        GameManager.Inst.DamageType(0);
        if (i == 1)
        {
            if (GameManager.Inst.scanner.enabled)
            {
                GameManager.Inst.scanner.move = true;
            }
            gameObject.SetActive(false);
            unit.door.Door(false);
        }
    }
}

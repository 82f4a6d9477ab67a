/*
 * Waits behind its door. The first frame the door is open, it plays its sounds, shows itself and
 * hides the side door. Closing the door after that deals damage, while three or more open doors
 * with Imagination on remove it without damage.
 */
using UnityEngine;

public class DoorMan : MonoBehaviour
{
    UnitManager unit;
    Animator anim;
    public AudioSource sfx;
    public AudioSource jumpReady;

    void Start()
    {
        unit = GetComponent<UnitManager>();
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (unit.door.doorIsOpen && !anim.GetBool("show"))
        {
            sfx.Play();
            jumpReady.Play();
            anim.SetBool("show", true);
            unit.door.sideDoor.SetActive(false);
        }
        // The animator's show flag doubles as state, so damage needs the door to have been opened
        // first.
        if (!unit.door.doorIsOpen && anim.GetBool("show"))
        {
            Damage();
        }
        AbnormalRemove();
    }

    void AbnormalRemove()
    {
        // Counts open doors across every door slot on each frame.
        int count = 0;
        for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
        {
            if (LVManager.Inst.doorsPos[i].door.doorIsOpen)
            {
                count++;
            }
        }
        if (count >= 3 && EyeManager._Imagination)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            unit.door.Door(false);
            gameObject.SetActive(false);
        }
    }

    public void Damage()
    {
        GameOverManager.deathMessage = "D6";
        GameManager.Inst.DamageType(0);
        unit.door.Door(false);
        gameObject.SetActive(false);
    }
}

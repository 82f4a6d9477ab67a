/*
 * Shows a random poster behind the shared door. CursorManager.itemGet is kept true while the door
 * is open and ready. Right-clicking then costs a point, or in ver2 half the coins, and records
 * "I3" and applies damage. Closing the door after the item was seen disables it without penalty.
 * Every disable clears itemGet.
 */
using UnityEngine;

public class FakeItem : MonoBehaviour
{
    UnitManager unit;
    Animator anim;
    bool see;

    public Sprite[] posters;
    SpriteRenderer poster;

    // Start is called before the first frame update
    void Start()
    {
        poster = GetComponent<SpriteRenderer>();
        poster.sprite = posters[Random.Range(0, posters.Length)];
        see = false;
        unit = GetComponent<UnitManager>();
        // Only the non-ver2 variant uses an Animator, held off until the door first opens; anim
        // stays null in ver2, so each use below checks !ver2.
        if (!unit.ver2)
        {
            anim = GetComponent<Animator>();
            anim.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Tracks doorOpenReady both ways, so itemGet drops again if the door stays open but stops
        // being ready.
        if (!CursorManager.itemGet && unit.door.doorOpenReady && unit.door.doorIsOpen)
        {
            CursorManager.itemGet = true;
        }
        else if (CursorManager.itemGet && !unit.door.doorOpenReady && unit.door.doorIsOpen)
        {
            CursorManager.itemGet = false;
        }

        if (unit.door.doorIsOpen && !see)
        {
            if (!unit.ver2)
            {
                anim.enabled = true;
            }
            see = true;
        }

        if (Input.GetMouseButtonDown(1) && unit.door.doorOpenReady && unit.door.doorIsOpen)
        {
            if (!unit.ver2 && GameManager.Inst.point != 0)
            {
                GameManager.Inst.point--;
            }
            else if (unit.ver2 && GameManager.Inst.coin != 0)
            {
                // The cast truncates the removed half: 7 coins lose (int)3.5 = 3, leaving 4, and 1
                // coin loses nothing.
                GameManager.Inst.coin -= (int)(GameManager.Inst.coin * 0.5f);
            }
            GameOverManager.deathMessage = "I3";
            GameManager.Inst.DamageType(0);
            CursorManager.itemGet = false;
            gameObject.SetActive(false);
        }

        if (!unit.door.doorIsOpen && see)
        {
            CursorManager.itemGet = false;
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        CursorManager.itemGet = false;
    }
}

/*
 * Knocks twice on the shared door at low pitch, then shows a greeting and lets the player answer
 * by opening the door. Opening it on a game second divisible by 5 succeeds, with about a 40%
 * chance of spawning an ItemBox at the door before the object disables. Opening at any other
 * second records "D6", applies damage and shuts the door. Letting the 16-second timer run out also
 * records "D6" and applies damage. noDoor is held true during the knock sequence and cleared when
 * the greeting appears.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Healer : MonoBehaviour
{
    UnitManager unit;
    bool knock;
    public bool inDoor;

    WaitForSeconds wait = new WaitForSeconds(1f);
    WaitForSeconds wait02 = new WaitForSeconds(0.2f);

    public TMP_Text _Text;
    bool select;
    public ItemBoxManager ItemBox;

    float timer;

    // Start is called before the first frame update
    void Start()
    {
        unit = GetComponent<UnitManager>();
        select = false;
        _Text.text = "";
        _Text.gameObject.SetActive(false);
        if (!knock) StartCoroutine(KnockResponse());
        // The timer starts at once, so the roughly 2.2 seconds of knocking come out of the 16.
        timer = 16;
    }

    // Update is called once per frame
    void Update()
    {
        if(timer > 0)
            timer -= 1 * Time.deltaTime;
        else if(timer <= 0)
        {
            GameOverManager.deathMessage = "D6";
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
        }

        // select is only set after the greeting, so opening during the knocks is not judged here.
        if (!inDoor && unit.door.doorIsOpen && select)
        {
            // Example: Second 10.7 truncates to 10, and 10 % 5 == 0, so the open succeeds; 11.2
            // gives 11 and fails.
            if ((int)GameManager.Inst.Second % 5 == 0)
            {
                // Random.Range(0, 101) yields 0 to 100, so 0 to 40, which is 41 of 101 outcomes,
                // spawn a box.
                if (Random.Range(0, 101) <= 40)
                {
                    var box = Instantiate(ItemBox);
                    box.transform.SetParent(unit.door.transform);
                    box.transform.position = new Vector3(unit.door.transform.position.x, -2.3f, unit.door.transform.position.z);
                    box.door = unit.door;
                }
                gameObject.SetActive(false);
            }
            else
            {
                GameOverManager.deathMessage = "D6";
                GameManager.Inst.DamageType(0);
                gameObject.SetActive(false);
                unit.door.Door(false);
                unit.door.noDoor = false;
            }
            // Latches, so this block runs at most once.
            inDoor = true;
        }
    }

    IEnumerator KnockResponse()
    {
        unit.door.noDoor = knock = true;

        yield return wait;

        unit.door.knock.pitch = 0.2f;
        unit.door.knock.Play();

        yield return wait02;

        unit.door.knock.pitch = 0.2f;
        unit.door.knock.Play();

        yield return wait;

        knock = false;
        _Text.gameObject.SetActive(true);
        _Text.text = "Hello? Is there anyone there?";
        select = true;
        unit.door.noDoor = false;
    }
}

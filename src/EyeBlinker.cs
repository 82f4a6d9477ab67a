/*
 * Reacts to a knock on the shared door by waiting 0.5 to 1 seconds. It then marks the unit inDoor
 * and spawns one eyeBlink instance. From then on, FixedUpdate drains inDoorCount, and reaching
 * zero records "I4" and applies damage. Opening the door during the imagination state after the
 * knock fades in and disables the object instead. OnDisable always plays the fade-in and
 * GoAbnormal, hides the spawned eye and stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EyeBlinker : MonoBehaviour
{
    private UnitManager unit;

    GameObject curEyeBlink;
    public GameObject eyeBlink;

    WaitForSeconds wait02 = new WaitForSeconds(0.2f);

    private void Start()
    {
        unit = GetComponent<UnitManager>();
        unit.inDoor = unit.knock = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (unit.door.knocking && !unit.knock)
        {
            StartCoroutine(KnockResponse());
            // unit.knock latches, so repeated knocking starts only one response.
            unit.knock = true;
        }

        if (unit.door.doorIsOpen && EyeManager._Imagination && unit.knock)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            gameObject.SetActive(false);
        }
    }

    private void FixedUpdate()
    {
        if (unit.inDoor)
        {
            // Time.deltaTime inside FixedUpdate returns the fixed step, so the count still drains
            // in seconds.
            if (unit.inDoorCount > 0)
                unit.inDoorCount -= 1 * Time.deltaTime;
            else if (unit.inDoorCount <= 0)
            {
                GameOverManager.deathMessage = "I4";
                GameManager.Inst.DamageType(0);
                gameObject.SetActive(false);
            }
        }
    }

    IEnumerator KnockResponse()
    {
        yield return new WaitForSeconds(Random.Range(0.5f, 1f));

        unit.inDoor = true;

        // Guards against spawning a second eye if the response ever runs again.
        if (curEyeBlink == null)
        {
            curEyeBlink = Instantiate(eyeBlink);
        }
    }

    private void OnDisable()
    {
        GameManager.Inst.fade.fadeIn.SetActive(true);
        GameManager.Inst.GoAbnormal.Play();
        if (curEyeBlink != null)
            curEyeBlink.gameObject.SetActive(false);
        StopAllCoroutines();
    }
}

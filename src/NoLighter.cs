/*
 * Flickers the camera's lighter between dark grey and white every 0.1 seconds while the unit sits
 * inDoor. While active, it holds RouletteManager.Inst.creation false each frame. Disabling sets
 * creation back to true, restores bgLight and returns the lighter to white. Opening three or more
 * level doors during the imagination state fades in, plays GoAbnormal and disables the object. If
 * inDoorCount reaches zero first, "I5" is recorded and damage is applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class NoLighter : MonoBehaviour
{
    private UnitManager unit;

    // Start is called before the first frame update
    void Start()
    {
        // The coroutine starts before unit is fetched, which is harmless because it only touches
        // CameraManager.
        StartCoroutine(LighterResponse());
        unit = GetComponent<UnitManager>();
        unit.inDoor = true;
        unit.NoAdd();
    }

    // Update is called once per frame
    void Update()
    {
        if (RouletteManager.Inst.creation)
        {
            // Reset every frame rather than once, so a creation set elsewhere while this is active
            // is undone.
            RouletteManager.Inst.creation = false;
        }

        AbnormalRemove();

        if(unit.inDoorCount <= 0)
        {
            GameOverManager.deathMessage = "I5";
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
            StopAllCoroutines();
        }
    }

    private void AbnormalRemove()
    {
        int door = 0;

        for (int i = 0; i < LVManager.Inst.doorsPos.Length; i++)
        {
            if (LVManager.Inst.doorsPos[i].door.doorIsOpen)
            {
                door++;
            }
        }

        // Unlike the fake door's check, this one also needs the imagination flag.
        if (EyeManager._Imagination && door >= 3)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            gameObject.SetActive(false);
            StopAllCoroutines();
        }
    }

    WaitForSeconds wait01 = new WaitForSeconds(0.1f);

    IEnumerator LighterResponse()
    {
        bool i = true;

        while (i)
        {
            yield return wait01;
            // Random.Range(0, 101) gives 0 to 100; 0 to 50 is 51 of 101 outcomes, so dark is
            // chosen slightly more than half the time.
            if
                (Random.Range(0, 101) <= 50)
            {
                CameraManager.Inst.lighter.color = new Color(0.2f, 0.2f, 0.2f);
            }
            else
            {
                CameraManager.Inst.lighter.color = new Color(1f, 1f, 1f);
            }
        }
    }

    private void OnDisable()
    {
        GameManager.Inst.bgLight.SetActive(true);
        CameraManager.Inst.lighter.color = new Color(1f, 1f, 1f);
        RouletteManager.Inst.creation = true;
    }
}

/*
 * Rolls a random colour code once the player right-clicks in EHW mode with its door open.
 * RandomingCode picks a value from 1 to 6 every 0.1 seconds. It writes that value as a coloured
 * letter into the radar UI after the unit's code and raises the running sound's volume. After 40
 * rolls, Update stops the loop and stores the last roll in workCode. From then on, a 3.5-second
 * countdown runs only while the door is open. At zero, "D1" is recorded, damage is applied and the
 * object disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomCoder : MonoBehaviour
{
    private EHWUnitManager eHW;
    private bool started, codeFixed;
    private int randomCode;
    public int codeCount;
    public float timer;
    WaitForSeconds wait = new WaitForSeconds(0.1f);
    private string codeName;
    private AudioSource runnig;

    private void Start()
    {
        eHW = GetComponent<EHWUnitManager>();
        runnig = GetComponent<AudioSource>();

        timer = 3.5f;
        // Volume starts silent and rises 0.03 per roll, passing 1 around the 34th roll.
        runnig.volume = 0;
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(1) && EHWManager.onEHW && !EHWDoorManager.Inst.doorClose && !started)
        {
            runnig.Play();
            StartCoroutine(RandomingCode());
            // started latches, so later right-clicks do not restart the roll.
            started = true;
        }

        if (codeFixed && !EHWDoorManager.Inst.doorClose)
        {
            if(timer > 0)
                timer -= 1 * Time.deltaTime;
            else if(timer <= 0)
            {
                GameOverManager.deathMessage = "D1";
                GameManager.Inst.DamageType(0);
                gameObject.SetActive(false);

                return;
            }
        }
        else if(codeCount >= 40 && !codeFixed)
        {
            // Reached after about 40 × 0.1 = 4 seconds; stopping before reading randomCode keeps
            // workCode equal to the last code shown.
            StopAllCoroutines();
            eHW.workCode = randomCode;
            codeCount = 0;
            codeFixed = true;
        }
    }

    IEnumerator RandomingCode()
    {
        bool i = true;

        while (i)
        {
            yield return wait;

            // Int overload, 1 to 6, so one branch below always matches and codeName is always set.
            randomCode = Random.Range(1, 7);

            if (randomCode == 1)
            {                   
                codeName = "<color=red>R";
            }
            else if (randomCode == 2)
            {
                codeName = "<color=orange>O";
            }
            else if (randomCode == 3)
            {
                codeName = "<color=yellow>Y";
            }
            else if (randomCode == 4)
            {
                codeName = "<color=green>G";
            }
            else if (randomCode == 5)
            {
                codeName = "<color=blue>B";
            }
            else if (randomCode == 6)
            {
                codeName = "<color=#00FFFF>P";
            }

            // Example: code 7 with roll 3 shows "AN.7-<color=yellow>Y".
            EHWManager.Inst.targetRadarUI.codeText.text = "AN." + eHW.code.ToString() + "-" + codeName;

            codeCount++;
            runnig.volume += 0.03f;
        }
    }
}

/*
 * A spawned unit that must be matched. It picks a colour code from 1 to 6, shows it on the radar
 * on a right click, and leaves once the EHW door stays closed for 3 seconds with RadarUI.workCode
 * equal to its code. It deals damage and is removed if the code is wrong while the door is closed
 * and the radar is shown, or if the door reopens after the leave countdown has started.
 */
using UnityEngine;

public class EHWUnitManager : MonoBehaviour
{
    public int code;
    public int workCode;
    public float leaveCount;
    float leaveCountMax;

    string codeName;

    void Start()
    {
        leaveCountMax = leaveCount = 3f;
        // The int range excludes 7, so the result is 1 to 6, one value per label below.
        workCode = Random.Range(1, 7);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(1) && EHWManager.onEHW && !EHWDoorManager.Inst.doorClose)
        {
            if(workCode == 1)
            {
                codeName = "<color=red>R";
            }
            else if(workCode == 2)
            {
                codeName = "<color=orange>O";
            }
            else if(workCode == 3)
            {
                codeName = "<color=yellow>Y";
            }
            else if(workCode == 4)
            {
                codeName = "<color=green>G";
            }
            else if(workCode == 5)
            {
                codeName = "<color=blue>B";
            }
            else if(workCode == 6)
            {
                codeName = "<color=#00FFFF>P";
            }
            
            EHWManager.Inst.targetRadarUI.codeText.text = "AN." + code.ToString() + "-" + codeName;
            EHWManager.Inst.targetRadarUI.gameObject.SetActive(true);
        }
        
        // leaveCount moves off its max only in FixedUpdate's countdown, so the second test means
        // the door was opened mid-countdown. The first test also fires while RadarUI.workCode is
        // still 0.
        if((EHWDoorManager.Inst.doorClose && EHWManager.Inst.targetRadarUI.gameObject.activeSelf && RadarUI.workCode != workCode) || (!EHWDoorManager.Inst.doorClose && leaveCount != leaveCountMax))
        {
            GameOverManager.deathMessage = "D1";
            GameManager.Inst.DamageType(0);

            gameObject.SetActive(false);
        }
    }

    private void FixedUpdate()
    {
        if (EHWDoorManager.Inst.doorClose && RadarUI.workCode == workCode)
        {
            if (leaveCount > 0)
            {
                leaveCount -= 1f * Time.deltaTime;
            }
            else if (leaveCount <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Disabling, by success or by damage, clears the code picked for this unit and lets EHWManager
    /// spawn the next unit.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        RadarUI.workCode = 0;
        EHWManager.Inst.creation = true;
    }
}

/*
 * Counts timer down each frame and removes the unit when it reaches zero, dealing damage. If the
 * EHW door is closed on this unit's work code while Imagination is on, the unit is removed
 * harmlessly instead.
 */
using UnityEngine;

public class AbaddonClone : MonoBehaviour
{
    EHWUnitManager eHW;
    public float timer;
    void Start()
    {
        eHW = GetComponent<EHWUnitManager>();
    }

    void Update()
    {
        if (EHWDoorManager.Inst.doorClose && RadarUI.workCode == eHW.workCode && EyeManager._Imagination)//닫혀있고, 본인 번호에 도착했을 경우
        {
            gameObject.SetActive(false);
        }
        timer -= 1 * Time.deltaTime;
        if(timer <= 0)
        {
            GameOverManager.deathMessage = "D1";
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
        }
    }
}

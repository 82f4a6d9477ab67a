/*
 * Acts as a fake poster in EHW mode. Right-clicking while the EHW door is open shows its label and
 * marks it seen. After 0.6 s, another right click deals damage, removes it and takes one point if
 * any. Closing the door also removes it, and disabling it turns EHW creation back on.
 */
using UnityEngine;

public class EHWFakePoster : MonoBehaviour
{
    bool see;
    bool getReady;
    float timer;
    void Start()
    {
        timer = 0.6f;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(1) && EHWManager.onEHW && !EHWDoorManager.Inst.doorClose)
        {
            EHWManager.Inst.targetRadarUI.codeText.text = $"Missing Poster\n[RMB]: Get";
            EHWManager.Inst.targetRadarUI.gameObject.SetActive(true);
            see = true;
        }
        // The same click that sets see cannot trigger this, since getReady needs the 0.6 s
        // FixedUpdate countdown first.
        if (Input.GetMouseButtonDown(1) && see && getReady)
        {
            GameOverManager.deathMessage = "D7";
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
            if (GameManager.Inst.point != 0)
            {
                GameManager.Inst.point--;
            }
        }
        if (EHWDoorManager.Inst.doorClose)
        {
            gameObject.SetActive(false);
        }
    }
    void FixedUpdate()
    {
        if (see && !getReady)
        {
            if (timer > 0)
            {
                timer -= 1 * Time.deltaTime;
            }
            else if (timer <= 0)
            {
                getReady = true;
            }
        }
    }

    void OnDisable()
    {
        EHWManager.Inst.creation = true; //이벤트 등장 문열림 - PostionSet
    }
}

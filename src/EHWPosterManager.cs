/*
 * A poster that appears through the radar. A right click while the cursor is on the EHW area and
 * its door is open reveals it. After 0.6 s, another right click collects it for a point and an HP
 * update. Disabling it lets EHWManager and ArtWorkManager spawn again.
 */
using UnityEngine;

public class EHWPosterManager : MonoBehaviour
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
        if(Input.GetMouseButtonDown(1) && EHWManager.onEHW && !EHWDoorManager.Inst.doorClose)
        {
            EHWManager.Inst.targetRadarUI.codeText.text = "Missing Poster\n[RMB]: Get";
            EHWManager.Inst.targetRadarUI.gameObject.SetActive(see = true);
        }

        if(Input.GetMouseButtonDown(1) && see && getReady)
        {
            GameManager.Inst.point += 1;
            RouletteManager.Inst.poster.Play();
            GameManager.Inst.PlusHP();
            gameObject.SetActive(false);
        }
        
        if(EHWDoorManager.Inst.doorClose)
        {
            // timer is not reset, so after the door reopens, a new reveal makes the poster
            // collectible at once.
            see = getReady = false;
        }
    }

    private void FixedUpdate()
    {
        if (see && !getReady)
        {
            if (timer > 0)
            {
                timer -= 1f * Time.deltaTime;
            }
            else if (timer <= 0)
            {
                getReady = true;
            }
        }
    }

    private void OnDisable()
    {
        EHWManager.Inst.creation = true;
        ArtWorkManager.Inst.creation = true;
    }
}

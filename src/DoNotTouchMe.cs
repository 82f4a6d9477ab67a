/*
 * Turns an artwork into a timed hazard that lasts six seconds. While it is armed and EHW mode is
 * on or the cursor is over it, any key press applies DamageType(0), adds 2 to Minute and removes
 * the artwork.
 */
using UnityEngine;

public class DoNotTouchMe : MonoBehaviour
{
    ArtWorkUnitManager artWorkUnit;
    public float timer;
    bool atkReady;

    void Start()
    {
        artWorkUnit = GetComponent<ArtWorkUnitManager>();
        // notFixer stops ArtWorkUnitManager from also penalising an unfixed tilt on disable.
        artWorkUnit.notFixer = true;
        atkReady = false;
        timer = 6f;
    }

    void Update()
    {
        if(EHWManager.onEHW || artWorkUnit.onCursor)
        {
            if (atkReady && Input.anyKeyDown)
            {
                GameOverManager.deathMessage = "D1";
                GameManager.Inst.DamageType(0);
                GameManager.Inst.Minute += 2;
                gameObject.SetActive(false);
            }
        }

        // It arms one second in, at 5, and stays armed until the timer reaches zero and it
        // disappears.
        if(timer > 0f)
        {
            timer -= 1f * Time.deltaTime;
        }

        if(timer <= 5f && !atkReady)
        {
            atkReady = true;
        }

        else if(timer <= 0f)
        {
            gameObject.SetActive(false);
        }      
    }
}

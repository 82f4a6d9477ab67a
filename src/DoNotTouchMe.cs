using UnityEngine;

/// <summary>
/// Hands off: once armed, any key pressed while EHW is on or the cursor is on the artwork deals
/// damage and adds 2 minutes.
/// </summary>
public class DoNotTouchMe : MonoBehaviour
{
    ArtWorkUnitManager artWorkUnit;
    public float timer;
    bool atkReady;

    void Start()
    {
        artWorkUnit = GetComponent<ArtWorkUnitManager>();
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

        // While the timer runs, neither later branch can run. At zero it arms on one frame and
        // disappears on the next, so it is only armed for a single frame.
        if(timer > 0f)
        {
            timer -= 1f * Time.deltaTime;
        }

        else if(timer <= 5f && !atkReady)
        {
            atkReady = true;
        }

        else if(timer <= 0f)
        {
            gameObject.SetActive(false);
        }      
    }
}

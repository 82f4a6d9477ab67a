/*
 * Runs a two-outcome altar. UseItem rolls an outcome into setID and shows the matching eyeReward
 * object. SetItem then applies that outcome and hides the altar: setID 1 heals and gives a point,
 * setID 2 deals damage and takes a point away. Disabling the altar triggers OnDisable, which
 * resets setID to 0, so calling SetItem before UseItem applies neither outcome and only hides the
 * objects.
 */
using UnityEngine;

public class AltarManager : MonoBehaviour
{
    public GameObject[] eyeReward;
    int setID;

    public void SetItem()
    {
        if(setID == 1)
        {
            GameManager.Inst.healBoxAudio.Play();
            if (GameManager.Inst.HPMax < 3)
            {
                GameManager.Inst.HPMax++;
                GameManager.Inst.RecoveryType();
            }
            
            if (GameManager.Inst.HPMax == 3 && GameManager.Inst.HP == 3)
            {
                GameManager.Inst.soulHPBar.SetActive(true);
            }

            if (GameManager.Inst.HP <= 3)
            {
                GameManager.Inst.HP++;
                GameManager.Inst.RecoveryType();
            }

            RouletteManager.Inst.poster.Play();
            GameManager.Inst.point += 1;
            GameManager.Inst.PlusHP();
        }
        else if(setID == 2)
        {
            // deathMessage holds the altar key only for the DamageType call, and is overwritten
            // right after it.
            GameOverManager.deathMessage = "eventATKLog";
            GameManager.Inst.DamageType(2);
            GameOverManager.deathMessage = "??";

            GameManager.Inst.point -= 1;
            GameManager.Inst.PlusHP();
        }

        eyeReward[0].SetActive(false);
        eyeReward[1].SetActive(false);
        gameObject.SetActive(false);
    }

    public void UseItem()
    {
        // The int overload excludes 101, so 51 of the 101 values from 0 to 100 pick damage, about
        // 50.5%.
        if(Random.Range(0,101) <= 50)
        {
            setID = 2;
        }
        else
        {
            setID = 1;
        }

        // setID is always 1 or 2 here, which maps to index 0 or 1.
        eyeReward[setID-1].SetActive(true);
    }

    private void OnDisable()
    {
        setID = 0;
        eyeReward[0].SetActive(false);
        eyeReward[1].SetActive(false);
    }
}

/*
 * Makes handling an artwork costly. Each completed hold costs a point and deals damage while
 * points remain, and a double-click removal always deals damage. A closed EHW door removes the
 * artwork without penalty.
 */
using UnityEngine;

public class YourPoster : MonoBehaviour
{
    ArtWorkUnitManager artWorkUnit;
    int curDamaged;

    void Start()
    {
        artWorkUnit = GetComponent<ArtWorkUnitManager>();
        artWorkUnit.notFixer = true;
        artWorkUnit.dT = "포스터";
        curDamaged = artWorkUnit.damaged;
    }

    void Update()
    {
        if (EHWDoorManager.Inst.doorClose)
        {
            artWorkUnit.notOnCam = true;
            gameObject.SetActive(false);
        }

        // curDamaged keeps the last value seen, so each increment of damaged is penalised once.
        if(artWorkUnit.damaged != curDamaged)
        {
            curDamaged = artWorkUnit.damaged;

            if(GameManager.Inst.point != 0)
            {
                GameManager.Inst.point--;

                GameOverManager.deathMessage = "D1";
                GameManager.Inst.DamageType(0);
            }
        }
    }

    void OnDisable()
    {
        // ArtWorkUnitManager raises clickCount to 2 before deactivating, so this check sees the
        // double click.
        if (artWorkUnit.clickCount >= 2)
        {
            if(GameManager.Inst.point != 0)
            {
                GameManager.Inst.point--;
            }

            GameOverManager.deathMessage = "D1";
            GameManager.Inst.DamageType(0);
        }
    }
}

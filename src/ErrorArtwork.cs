/*
 * Labels the artwork for the radar and applies DamageType(0) if it is removed after fewer than
 * three completed holds.
 */
using UnityEngine;

public class ErrorArtwork : MonoBehaviour
{
    ArtWorkUnitManager artWorkUnit;

    void Start()
    {
        artWorkUnit = GetComponent<ArtWorkUnitManager>();

        artWorkUnit.dT = "<죽어>";
    }

    void OnDisable()
    {
        if(artWorkUnit.damaged < 3)
        {
            GameOverManager.deathMessage = "D1";
            GameManager.Inst.DamageType(0);
        }
    }
}

/*
 * Sets the shared unit's inDoorCount to 2.2 seconds at start and counts it down each frame until
 * ready turns true. Once ready, the EyeManager._Imagination flag fades in and disables the object.
 * ATK records "U3", applies damage type 0 and disables the object.
 */
using UnityEngine;

public class Echoing : MonoBehaviour
{
    private UnitManager unit;
    public bool ready;

    // Start is called before the first frame update
    void Start()
    {
        unit = GetComponent<UnitManager>();
        unit.inDoorCount = 2.2f;
        ready = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(EyeManager._Imagination && ready)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);

            gameObject.SetActive(false);
        }

        if(!ready && unit.inDoorCount > 0)
        {
            unit.inDoorCount -= 1 * Time.deltaTime;
            // Latches ready, so the countdown stops and the imagination check can take over.
            if(unit.inDoorCount <= 0)
                ready = true;
        }
    }

    public void ATK()
    {
        GameOverManager.deathMessage = "U3";
        GameManager.Inst.DamageType(0);
        gameObject.SetActive(false);
    }
}

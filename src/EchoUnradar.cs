using UnityEngine;

/// <summary>
/// Knock anomaly on the radar unit. Right click plays a knock and left click an open or close
/// sound. A knock while the door is open and the unit is armed ends the run.
/// </summary>
public class EchoUnradar : MonoBehaviour
{
    private EHWUnitManager eHW;

    public float timer;
    private bool atkReady;
    public AudioSource knock;
    public AudioSource open;
    public AudioSource close;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an EHWUnitManager on the same object. Work code 0 is assigned at spawn.
        eHW = GetComponent<EHWUnitManager>();
        eHW.workCode = 0;
        timer = 5;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            knock.Play();
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Range(0, 2) returns 0 or 1, so open and close are equally likely.
            if (Random.Range(0, 2) == 0)
                open.Play();
            else close.Play();
        }

        if(Input.GetMouseButtonDown(1) && EHWManager.onEHW && !EHWDoorManager.Inst.doorClose && atkReady)
        {
            GameOverManager.deathMessage = "D1";
            GameManager.Inst.DamageType(0);
            gameObject.SetActive(false);
        }

        // The countdown runs for 5 seconds. The attack arms one second in, at 4, and the first
        // frame at or below zero disables the object.
        if(timer > 0)
        {
            timer -= 1 * Time.deltaTime;
        }
        if(timer <= 4 && !atkReady)
        {
            atkReady = true;
        }else if(timer <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}

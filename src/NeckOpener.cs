/*
 * Counts mouse clicks made while EHW mode is on and its door is open. Each such click hides the
 * target radar UI and throws the camera to a random x and y from -500 to 500. The fourth such
 * click records "D7" and applies damage. count keeps rising after that, so the check matches only
 * once.
 */
using UnityEngine;

public class NeckOpener : MonoBehaviour
{
    int count;
    // Start is called before the first frame update
    void Start()
    {
        count = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(0))
        {
            if(EHWManager.onEHW && !EHWDoorManager.Inst.doorClose)
            {
                EHWManager.Inst.targetRadarUI.gameObject.SetActive(false);

                CameraManager.Inst.cam.transform.position
                    = new Vector3(Random.Range(-500, 501), Random.Range(-500, 501), -10);

                count++;

                if(count == 4)
                {
                    GameOverManager.deathMessage = "D7";
                    GameManager.Inst.DamageType(0);
                }
            }
        }
    }
}

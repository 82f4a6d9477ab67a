/*
 * Arms a 4-second countdown on the first right-click made in EHW mode. The countdown only advances
 * while the EHW door is open and pauses whenever it is closed. At zero, the camera moves to x =
 * -500, "D1" is recorded and damage is applied.
 */
using UnityEngine;

public class NonExistent : MonoBehaviour
{
    public float timer;
    private bool startTimer;

    private void Start()
    {
        timer = 4;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(1) && !startTimer && EHWManager.onEHW)
        {
            startTimer = true;
        }

        if(!EHWDoorManager.Inst.doorClose && startTimer)
        {
            if (timer > 0)
                timer -= 1 * Time.deltaTime;
            else if (timer <= 0)
            {
                CameraManager.Inst.cam.transform.position = new Vector3(-500, CameraManager.Inst.cam.transform.position.y, -10);
                GameOverManager.deathMessage = "D1";
                GameManager.Inst.DamageType(0);
                gameObject.SetActive(false);
            }
        }
    }
}

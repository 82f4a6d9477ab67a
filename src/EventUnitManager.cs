using UnityEngine;

/// <summary>
/// Shared lifecycle for an event unit: on enable it hides other units and posters, on disable it
/// re-arms unit creation and pushes the next spawn later by plusCreationTimer.
/// </summary>
public class EventUnitManager : MonoBehaviour
{
    public Animator unitAnim;

    public bool ready;
    public float plusCreationTimer;

    private void OnEnable()
    {
        //유닛 작동 시 중복 소환, 카메라 방해 등의 방지
        if (GameManager.Inst.units != null)
        {
            GameManager.Inst.units.SetActive(false);
        }
        //포스터가 ui에 방해될 시 포스터 강제 비활성화
        for (int i = 0; i < GameManager.Inst.posters.Count; i++)
        {
            if (GameManager.Inst.posters[i] != null)
            {
                GameManager.Inst.posters[i].SetActive(false);
            }
        }
        // Cleared so each encounter starts locked until ShowReady or a subclass sets it again.
        ready = false;
    }

    private void Update()
    {
        // The creation flags are consumed only while the unit's animator object is active, so
        // doors and camera stay untouched until it actually appears.
        if (unitAnim.gameObject.activeSelf)
        {
            //유닛 등장 시 마다 문을 서서히 비활성화 시작(쿨 다운 빠르게 등장하는 이유)
            if (LVManager.Inst.creation || RouletteManager.Inst.creation || RouletteManager.Inst.creation2)
            {
                foreach (DoorsPos i in LVManager.Inst.doorsPos)
                {
                    i.door.Door(false);
                    i.door.doorNoOpen = true;
                }
                CameraManager.Inst.noCam = true;
                CameraManager.Inst.camAnim.enabled = true;

                // Clearing all three flags in one statement makes the door close and camera lock
                // run once per appearance, not every frame.
                LVManager.Inst.creation = RouletteManager.Inst.creation = RouletteManager.Inst.creation2 = false;
            }
        }

        //유닛 작동 시 카메라 흔들림 제거
        CameraManager.Inst.cam.transform.position = new Vector3(Mathf.Lerp(CameraManager.Inst.cam.transform.position.x, 0, 15f * Time.deltaTime),
        Mathf.Lerp(CameraManager.Inst.cam.transform.position.y, 0, 15f * Time.deltaTime), CameraManager.Inst.cam.transform.position.z);

        // Lerps the camera back to the origin and size 10 each frame; at 60 fps each step covers
        // about a quarter of the remaining distance for position (15 * 0.0167).
        CameraManager.Inst.cam.orthographicSize = Mathf.Lerp(CameraManager.Inst.cam.orthographicSize, 
            10f, 10f * Time.deltaTime);
    }

    private void OnDisable()
    {
        //유닛 일정 시간 이후 다시 재등장 설정
        RouletteManager.Inst.creationTimer += plusCreationTimer;
        // Setting the flags back to true lets the next appearance run the door and camera block in
        // Update again.
        LVManager.Inst.creation = RouletteManager.Inst.creation = RouletteManager.Inst.creation2 = true;

        foreach (DoorsPos i in LVManager.Inst.doorsPos)
        {
            i.door.doorNoOpen = false;
        }

        CameraManager.Inst.noCam = false;
    }

    //ui버튼에 다시 패기하고 뽑기 버튼 등장 설정
    public void ShowReady()
    {
        // Idempotent: repeated animation events keep ready true without side effects.
        if (!ready)
        {
            ready = true;
        }
    }
}

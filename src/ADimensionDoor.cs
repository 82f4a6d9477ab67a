/*
 * Runs a click-to-escape event behind the unit's door. When the door first opens, it turns on
 * openLight, plays wind, shows _ADimension, centres the camera on this unit and starts zooming in.
 * Each left click adds to a draining gauge and pushes the zoom back out. Ten clicks restore the
 * door and camera and deactivate the object, and an empty gauge does the same after calling
 * DamageType(0). OnDisable restores camera and door state on any deactivation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ADimensionDoor : MonoBehaviour
{
    UnitManager unit;
    public bool inDoor;
    public bool goADimension;

    AudioSource adWind;
    public Image repeatGageBar;
    public float repeatGage;
    public int repeat;

    public Animator clickB;

    public GameObject _ADimension;

    void Start()
    {
        unit = GetComponent<UnitManager>();
        adWind = GetComponent<AudioSource>();
        goADimension = false;

        // The assignment inside the expression sets the gauge to 2 and the bar to 2 / 2 = 1, a
        // full bar; the bar always shows repeatGage over 2.
        repeatGageBar.fillAmount = (repeatGage = 2f) / 2f;
        repeat = 0;

        repeatGageBar.gameObject.SetActive(false);
        clickB.enabled = true;
        _ADimension.SetActive(false);
    }

    void Update()
    {
        // inDoor makes this block run only on the first frame the door is seen open.
        if (!inDoor && unit.door.doorIsOpen)
        {
            GameManager.Inst.openLight.SetActive(true);
            adWind.Play();

            _ADimension.SetActive(true);

            CameraManager.Inst.noCam = true;
            unit.door.noDoor = true;
            CameraManager.Inst.cam.transform.position = new Vector3(transform.position.x, transform.position.y, CameraManager.Inst.cam.transform.position.z);

            repeatGageBar.gameObject.SetActive(true);
            goADimension = inDoor = true;
        }

        if(Input.GetMouseButtonDown(0) && inDoor)
        {
            // Ten clicks end the event. Each click also adds 0.1 to the gauge, about a tenth of a
            // second at the drain rate, and widens the view by 0.5 against the zoom.
            repeat++;
            repeatGage += 0.1f;
            CameraManager.Inst.cam.orthographicSize += 0.5f;
        }

        if (repeat >= 10)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();

            CameraManager.Inst.noCam = false;
            unit.door.Door(unit.door.noDoor = false);
            CameraManager.Inst.cam.transform.position = new Vector3(0, 0, CameraManager.Inst.cam.transform.position.z);
            CameraManager.Inst.cam.orthographicSize = 9f;

            repeatGageBar.gameObject.SetActive(false);
            clickB.enabled = false;
            gameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        if (inDoor && repeatGage != 0)
        {
            repeatGage -= 1f * Time.deltaTime;
            repeatGageBar.fillAmount = repeatGage / 2f;

            if (repeatGageBar.fillAmount <= 0f)
            {
                GameOverManager.deathMessage = "D7";
                GameManager.Inst.DamageType(0);

                CameraManager.Inst.noCam = false;
                unit.door.Door(false);
                unit.door.noDoor = false;
                CameraManager.Inst.cam.transform.position = new Vector3(0, 0, CameraManager.Inst.cam.transform.position.z);
                CameraManager.Inst.cam.orthographicSize = 9f;

                repeatGageBar.gameObject.SetActive(false);
                clickB.enabled = false;
                gameObject.SetActive(false);
            }
        }

        if (goADimension)
        {
            CameraManager.Inst.cam.orthographicSize = Mathf.Lerp(CameraManager.Inst.cam.orthographicSize, 0f, 1.5f * Time.deltaTime);
        }
    }

    void OnDisable()
    {
        GameManager.Inst.fade.fadeIn.SetActive(true);
        GameManager.Inst.GoAbnormal.Play();

        CameraManager.Inst.noCam = false;
        unit.door.Door(unit.door.noDoor = false);
    }
}

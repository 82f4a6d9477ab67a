/*
 * Raises a figure, _Uper, when a knock reaches the closed door; it starts hidden at height _GoUp.
 * Each frame the figure sinks unless the door is open, the camera target looks up to y 2.5 or
 * more, and up is set; then it climbs 5 units a second. Climbing above _GoUp removes the unit if
 * the door is open and otherwise deals damage. Sinking to -5 or below always deals damage.
 */
using System.Collections;
using UnityEngine;

public class Downer : MonoBehaviour
{
    UnitManager unit;
    public GameObject _Uper;
    public AudioSource readyJump;
    public int _GoUp;
    bool up;

    WaitForSeconds wait02 = new WaitForSeconds(0.05f);
    void Start()
    {
        unit = GetComponent<UnitManager>();
        _Uper.SetActive(false);
        // The figure starts exactly at _GoUp, so any net climb past it ends the event.
        _Uper.transform.localPosition = new Vector3(0, _GoUp, 0);
    }

    void Update()
    {
        if (unit.door.knocking && !unit.door.doorIsOpen && !unit.inDoor)
        {
            _Uper.SetActive(true);
            StartCoroutine(DMGCam());
            unit.inDoor = true;
        }

        if (CameraManager.Inst.target.y >= 2.5 && unit.inDoor && unit.door.doorIsOpen && up)
        {
            if (_Uper.activeSelf)
            {
                _Uper.transform.position += new Vector3(0, 5 * Time.deltaTime, 0);
            }
        }
        else
        {
            // With Imagination on, both subtractions apply, so the figure sinks 13.5 units a
            // second instead of 3.5.
            if (_Uper.activeSelf)
            {
                _Uper.transform.position -= new Vector3(0, 3.5f * Time.deltaTime, 0);
            }
            if (_Uper.activeSelf && EyeManager._Imagination)
            {
                _Uper.transform.position -= new Vector3(0, 10 * Time.deltaTime, 0);
            }
        }
        // up is false only on the first frame, so climbing can start from the second frame.
        if (!up)
        {
            up = true;
        }
        if (this._Uper.transform.localPosition.y > _GoUp)
        {
            RemoveUnit();
        }
        else if(this._Uper.transform.localPosition.y <= -5)
        {
            ATK();
        }
    }

    public void ATK()
    {
        GameOverManager.deathMessage = "E8";
        GameManager.Inst.DamageType(0);
        gameObject.SetActive(false);
        // The camera is reset here as well because coroutines on this object stop when it is
        // deactivated.
        CameraManager.Inst.camAnim.enabled = true;
        CameraManager.Inst.cam.transform.rotation = Quaternion.Euler(0, 0, 0); //원래대로
    }

    public void RemoveUnit()
    {
        if (unit.door.doorIsOpen)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            CameraManager.Inst.camAnim.enabled = true;
            CameraManager.Inst.cam.transform.rotation = Quaternion.Euler(0, 0, 0); //원래대로
            gameObject.SetActive(false);
        }
        else
        {
            ATK();
        }
    }



    /// <summary>
    /// Shakes the camera every 0.05 s with its animator off; the loop exits only from the inactive
    /// check.
    /// </summary>
    public IEnumerator DMGCam()
    {
        CameraManager.Inst.camAnim.enabled = false;
        bool cam = true;
        while (cam)
        {
            yield return wait02;
            CameraManager.Inst.cam.transform.rotation = Quaternion.Euler(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
            if (!gameObject.activeSelf)
            {
                cam = false;
                CameraManager.Inst.camAnim.enabled = true;
                CameraManager.Inst.cam.transform.rotation = Quaternion.Euler(0, 0, 0); //원래대로
                yield break;
            }
        }
    }
}

/*
 * Once the shared door is knocked on or opened, starts an error storm that begins one second
 * later. One coroutine then spawns an errorTg copy under cam every 0.02 seconds, and another
 * replays errorSFX every 0.1 seconds. While error is set, the public timer counts down. At zero a
 * native error box is shown, "I4" is recorded and damage is applied. The imagination flag instead
 * fades in, plays GoAbnormal and disables the object. Disabling stops both loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ErrorTarget : MonoBehaviour
{
    UnitManager unit;

    public float timer;
    WaitForSeconds wait = new WaitForSeconds(1);
    WaitForSeconds wait01 = new WaitForSeconds(0.02f);
    WaitForSeconds wait05 = new WaitForSeconds(0.1f);

    public RectTransform cam;
    public RectTransform errorTg;
    public bool error;
    [SerializeField]
    AudioSource errorSFX;

    // Start is called before the first frame update
    void Start()
    {
        unit = GetComponent<UnitManager>();   
    }

    // Update is called once per frame
    void Update()
    {
        // Reduces to knocking or doorIsOpen; the error latch makes the two coroutines start only
        // once.
        if(unit.door.knocking && !unit.door.doorIsOpen || unit.door.doorIsOpen)
        {
            if (!error)
            {
                error = true;
                StartCoroutine(ErrorGenerated());
                StartCoroutine(ErrorSFXGenerated());
            }
        }

        if (error)
        {
            // timer is never assigned in this class, so the countdown starts from its serialized
            // value; if that is 0, failure fires on the first error frame.
            timer -= 1 * Time.deltaTime;
            if (timer <= 0)
            {
                NativeWinAlert.Error(System.Environment.MachineName + " Failed to obtain administrator privileges. Exit the program. RIGHT NOW\n\nError Code: 3ND1E5S-84CK", Application.productName + ".exe");
                GameOverManager.deathMessage = "I4";
                GameManager.Inst.DamageType(0);
                gameObject.SetActive(false);
            }
            if (EyeManager._Imagination)
            {
                GameManager.Inst.fade.fadeIn.SetActive(true);
                GameManager.Inst.GoAbnormal.Play();
                gameObject.SetActive(false);
            }
        }
    }

    IEnumerator ErrorGenerated()
    {
        yield return wait;

        bool i = true;

        while (i)
        {
            yield return wait01;

            // Clones are not destroyed here, so up to about 50 per second pile up until the object
            // is disabled, limited by frame rate.
            var errorClone = Instantiate(errorTg);
            errorClone.SetParent(cam);
            // SetParent keeps the world transform by default, so local scale is reset to 1 after
            // reparenting.
            errorClone.localScale = new Vector2(1f, 1f);
            errorClone.localPosition = new Vector2(Random.Range(-70f, 70f), Random.Range(-15f, 15f));
        }
    }

    IEnumerator ErrorSFXGenerated()
    {
        yield return wait;

        bool i = true;

        while (i)
        {
            yield return wait05;

            // The loop never ends by itself; only StopAllCoroutines in OnDisable ends it.
            errorSFX.Play();
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}

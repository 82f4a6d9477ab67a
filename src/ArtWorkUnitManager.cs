/*
 * Handles a tilted artwork that the player works with the mouse. While the cursor is not over it,
 * the player can grab it within 3.3 units and drag it level; releasing within 5 degrees snaps it
 * flat and marks it fixed. While the cursor is over it, holding the left button counts damage,
 * right-click shows a radar label and a double click deactivates it. OnDisable hands control back
 * to the art and camera managers and applies DamageType(0) if the piece was neither fixed nor
 * marked notFixer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtWorkUnitManager : MonoBehaviour
{
    public bool onCursor;
    public bool onHand;
    public bool notOnCam;
    public bool notFixer;
    public float rotationSpeed;
    bool fix;

    float doubleClickdelay = 0.3f;

    public SpriteRenderer artWork;
    float clamped;
    public int damaged;
    float startCount;
    public Image startCountBar;

    public string dT;

    public int clickCount;
    float timerForDoubleClick;
    public static bool onOneClicked;

    public Animator anim;

    void Start()
    {
        artWork = GetComponent<SpriteRenderer>();
        onOneClicked = fix = onCursor = onHand = false;

        startCountBar.fillAmount = startCount = 0f;

        // Int Range excludes 26, so the starting tilt is a whole degree from -25 to 25.
        transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-25, 26));

        if (GetComponent<Animator>() != null)
        {
            anim = GetComponent<Animator>();
        }
    }

    void Update()
    {
        if (Input.GetMouseButton(0) && onCursor)
        { 
            float speed = 0.3f;
            startCount += 2f * Time.deltaTime;

            // With startCount rising 2 per second, the bar stays empty for 0.15 s and fills over
            // the next 0.5 s. At 1.3, after 0.65 s of holding, one damage is counted and the count
            // restarts.
            if (startCount >= speed)
            {
                startCountBar.fillAmount = (startCount - speed) / 1f;

                if(startCount >= 1f + speed)
                {
                    damaged++;

                    startCountBar.fillAmount = startCount = 0f;
                }
            }
        }

        else
        {
            startCountBar.fillAmount = startCount = 0f;
        }

        if(Input.GetMouseButtonDown(1) && onCursor)
        {
            EHWManager.Inst.targetRadarUI.noRndomSpot = true;
            EHWManager.Inst.targetRadarUI.transform.position = transform.position;
            EHWManager.Inst.targetRadarUI.codeText.text = "AN.\n" + dT;
            EHWManager.Inst.targetRadarUI.gameObject.SetActive(true);
        }

        else if(Input.anyKeyDown && !onCursor)
        {
            EHWManager.Inst.targetRadarUI.targetCodeUI.SetActive(false);
            EHWManager.Inst.targetRadarUI.line.gameObject.SetActive(false);
            EHWManager.Inst.targetRadarUI.gameObject.SetActive(false);
        }

        if (onCursor)
        {
            if(Input.GetMouseButtonDown(0))
            {
                clickCount += 1;
                timerForDoubleClick = Time.time;

                if(clickCount >= 2)
                {
                    gameObject.SetActive(false);
                    // SetActive(false) runs the OnDisable handlers before returning, so they
                    // already see clickCount at 2; this line still runs afterwards.
                    clickCount = 2;
                }
            }

            // A first click expires after 0.3 s without a second one.
            if (clickCount >= 1 && Time.time - timerForDoubleClick > doubleClickdelay) clickCount = 0;
        }

        if (!fix && !onCursor)
        {
            float dis = Vector3.Distance(transform.position, CameraManager.Inst.mouse);
            float clickedRot = transform.rotation.eulerAngles.z;

            // eulerAngles.z runs from 0 to 360, so angles above 180 are shifted to negatives; a
            // tilt of 340 becomes -20, which matches the ±30 clamp below.
            if (clickedRot > 180f)
            {
                clickedRot -= 360f;
            }

            if(dis > 0f && dis <= 3.3f && Input.GetMouseButtonDown(0))
            {
                onHand = true;
            }

            else if (Input.GetMouseButtonUp(0))
            {
                if(clickedRot >= -5f && clickedRot <= 5f)
                {
                    transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                    fix = true;
                }

                onHand = false;
            }

            if (onHand && Input.GetMouseButton(0))
            {
                float rot = Input.GetAxis("Mouse X") * rotationSpeed;
                clamped = Mathf.Clamp(clickedRot + rot, -30f, 30f);
                transform.rotation = Quaternion.Euler(0, 0, clamped);
            }
        }
    }

    public void OnCursor(bool bl)
    {
        onCursor = bl;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        ArtWorkManager.Inst.creation = true;
        CameraManager.Inst.workModes = false;

        if (!fix && !notFixer)
        {
            GameOverManager.deathMessage = "D1";
            GameManager.Inst.DamageType(0);
        }

        if (EHWManager.Inst.targetRadarUI.gameObject.activeSelf)
        {
            EHWManager.Inst.targetRadarUI.noRndomSpot = false;
            EHWManager.Inst.targetRadarUI.targetCodeUI.SetActive(false);
            EHWManager.Inst.targetRadarUI.line.gameObject.SetActive(false);
            EHWManager.Inst.targetRadarUI.gameObject.SetActive(false);
        }
    }
}

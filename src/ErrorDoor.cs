/*
 * Forces the shared EHW door shut on start and picks one of three variants at random. With id 0, a
 * countdown plays a check sound once and rearms for 4 seconds. Running out a second time records
 * "D1", applies damage and disables the object. Opening the door at any time does the same, and
 * also minimizes the active window. Any other id simply disables itself once the door opens. Every
 * disable sets EHWManager.Inst.creation to true.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class ErrorDoor : MonoBehaviour
{
    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();

    public int id;
    private float timer;
    private bool checkS;
    public AudioSource errorClosed;
    public AudioSource checkSound;

    // Start is called before the first frame update
    void Start()
    {
        EHWDoorManager.Inst.rectTransform.position = new Vector2(0, -10f);
        EHWDoorManager.Inst.doorClose = EHWDoorManager.Inst.under = true;
        EHWDoorManager.Inst.fWClose.Play();
        EHWDoorManager.Inst.fWClose.pitch = 1;
        errorClosed.Play();

        // The int overload excludes the upper bound, so id is 0, 1 or 2, and the check variant
        // runs one time in three.
        id =  UnityEngine.Random.Range(0, 3);
        // Int overload again: Random.Range(2, 3) can only return 2, so the first countdown is
        // always 2 seconds.
        timer = UnityEngine.Random.Range(2, 3);
        checkS = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Reasserts under every frame, so anything that clears it while this object is active is
        // undone on the next Update.
        if (!EHWDoorManager.Inst.under)
            EHWDoorManager.Inst.under = true;

        if(id == 0)
        {
            if (timer > 0)
                timer -= 1 * Time.deltaTime;
            else if (timer <= 0)
            {
                // The first expiry only warns and grants 4 more seconds; the second expiry is the
                // fatal one.
                if (!checkS)
                {
                    checkSound.Play();
                    timer = 4;
                    checkS = true;
                }
                else
                {
                    GameOverManager.deathMessage = "D1";
                    GameManager.Inst.DamageType(0);
                    gameObject.SetActive(false);
                }
            }

            // In this variant opening the door is fatal at once, whatever the timer shows.
            if (!EHWDoorManager.Inst.doorClose)
            {
                Debug.Log("Stand Alone Windows");

                // 현재 활성 윈도우의 핸들 가져오기
                IntPtr hwnd = GetActiveWindow();

                // 윈도우 최소화 (SW_MINIMIZE)
                ShowWindow(hwnd, 2); // 2는 SW_MINIMIZE, 3이면 최대화, 9면 원래 크기로 복원

                GameOverManager.deathMessage = "D1";
                GameManager.Inst.DamageType(0);
                gameObject.SetActive(false);
            }

            // The imagination flag clears this variant only after the warning has played, during
            // the 4-second second phase.
            if(EyeManager._Imagination && checkS)
            {
                gameObject.SetActive(false);
            }
        }
        else if(id != 0 && !EHWDoorManager.Inst.doorClose)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // OnDisable runs on every exit path above, so creation is set whichever branch disabled
        // the object.
        EHWManager.Inst.creation = true;
    }
}

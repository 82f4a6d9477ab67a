using UnityEngine;

/// <summary>
/// The side room's door: a panel that the player opens and shuts with its button. Opening it
/// during a shift switches the side room on.
/// </summary>
public class EHWDoorManager : MonoBehaviour
{
    public static EHWDoorManager Inst { get; private set; }
    public bool doorClose;
    /// <summary>
    /// True while the panel is down. ErrorDoor sets it with doorClose when it slams the door.
    /// </summary>
    public bool under;
    public RectTransform rectTransform;
    public AudioSource fWClose;

    void Awake()
    {
        Inst = this;
        // workCode is static, so a reloaded scene starts with no code picked.
        RadarUI.workCode = 0;
    }

    void Start()
    {
        rectTransform.position = new Vector2(0, -10f);
        doorClose = under = true;
    }

    /// <summary>
    /// The door's button: opens the door when it is shut and shuts it when it is open.
    /// </summary>
    public void DoorBTN()
    {
        if (doorClose)
        {
            rectTransform.position = new Vector2(0, 0);
            doorClose = under = false;

            // EHWManager switches its own object off at start; the first opening in a shift
            // switches the room on and lets it spawn.
            if (GameManager.startGame && !EHWManager.Inst.gameObject.activeSelf)
            {
                EHWManager.Inst.gameObject.SetActive(EHWManager.Inst.creation = true);
            }
        }
        else
        {
            rectTransform.position = new Vector2(0, -10f);
            doorClose = under = true;
            // ErrorDoor puts the pitch back to 1 for its slam.
            fWClose.pitch = Random.Range(0.9f, 1.1f);
            fWClose.Play();
        }
    }
}

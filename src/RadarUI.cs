using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The side room's radar pop-up: shows the target in codeText and lets the player pick the colour
/// code (1 to 6: R, O, Y, G, B, P) that the side-room units compare with workCode.
/// </summary>
public class RadarUI : MonoBehaviour
{
    /// <summary>
    /// The picked code, 0 when none.
    /// </summary>
    public static int workCode;
    public TMP_Text codeText;
    public GameObject targetCodeUI;
    public Image line;
    public bool noRndomSpot;
    Vector3 spot;

    void Awake()
    {
        spot = transform.position;
    }

    /// <summary>
    /// Shown for the side room, it pops up at a random spot near its own place with the code
    /// buttons and the line to the target; an artwork places it itself (noRndomSpot) and needs
    /// neither.
    /// </summary>
    void OnEnable()
    {
        if (!noRndomSpot)
        {
            transform.position = spot + new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 1f), 0);
            targetCodeUI.SetActive(true);
            line.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The colour buttons of targetCodeUI.
    /// </summary>
    public void SetCode(int code)
    {
        workCode = code;
    }
}

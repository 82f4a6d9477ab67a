using UnityEngine;

/// <summary>
/// The eye check: while the player holds the eye button, _Imagination is true and the visitors
/// that fear it go away.
/// </summary>
public class EyeManager : MonoBehaviour
{
    public static EyeManager Inst { get; private set; }
    /// <summary>
    /// Static, so it is cleared in Awake when the scene is loaded again.
    /// </summary>
    public static bool _Imagination;
    public GameObject guideT;

    void Awake()
    {
        Inst = this;
        _Imagination = false;
    }

    void Start()
    {
        guideT.SetActive(false);
    }

    /// <summary>
    /// The eye button's EventTrigger: true on pointer down, false on pointer up. Using it hides the
    /// day-0 hint.
    /// </summary>
    public void Imagination(bool a)
    {
        _Imagination = a;
        if (a)
        {
            guideT.SetActive(false);
        }
    }

    /// <summary>
    /// A button hidden while held gets no pointer up.
    /// </summary>
    private void OnDisable()
    {
        _Imagination = false;
    }
}

/*
 * Applies and saves the setting that confines the cursor to the game window, stored in PlayerPrefs
 * as 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;
public class SetGamePlay : MonoBehaviour
{
    [Header("마우스 가두기")]
    [SerializeField] Toggle mousetrap_Toggle;
    public static bool IscursorLock
    {
        get => PlayerPrefs.GetInt("IscursorLock", 0) == 1;
        set => PlayerPrefs.SetInt("IscursorLock", value ? 1 : 0);
    }
    private void Start()
    {
        // Runs CursorLock 0.1 seconds after Start, not at once, to sync the toggle and the cursor
        // with the saved value.
        Invoke("CursorLock", 0.1f);
    }

    void CursorLock()
    {
        mousetrap_Toggle.isOn = IscursorLock;
        if (IscursorLock == true)
        {
            Cursor.lockState = CursorLockMode.Confined;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }
    public void CursorLockBtn(bool a)
    {
        // Saved first, so the choice persists and is applied by CursorLock on the next scene.
        IscursorLock = a;
        if (a == true)
        {
            Cursor.lockState = CursorLockMode.Confined;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }
}

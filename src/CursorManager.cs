/*
 * Replaces the system cursor with a UI icon that follows the mouse and tilts or tints for each
 * held button, using one instance that is kept across scene loads. While the static itemGet flag
 * is set, the pressed looks are suppressed, and the idle look is forced at the end of every
 * Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorManager : MonoBehaviour
{    
    [SerializeField]
    RectTransform cursorIcon;
    Image cursorIconImage;
    [SerializeField]
    Image cursorSmallImage;
    public static bool itemGet;
    public GameObject itemGetUI;

    public static CursorManager Inst
    {
        get; private set;
    }

    private void Awake()
    {
        // A later copy, such as one in a reloaded scene, destroys itself, so the first instance
        // and its references stay in use.
        if (Inst != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        Inst = this;

        Cursor.visible = false;
        cursorIconImage = cursorIcon.GetComponent<Image>();
       
        cursorIconImage.color = cursorSmallImage.color = new Color(0, 1, 1, 1);
        cursorIcon.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

        // itemGet is static, so it is also reset here, once, for the kept instance.
        itemGetUI.SetActive(itemGet = false);
    }

    void Update()
    {
        cursorIcon.position = Input.mousePosition;

        if(Input.GetMouseButton(0) && !itemGet)
        {
            cursorIcon.rotation = Quaternion.Euler(new Vector3(0, 0, 7));
            cursorIconImage.color = new Color(0, 0.5f, 0.5f, 1);

            if (Cursor.visible)
            {
                Cursor.visible = false;
            }
        }

        // Button-up checks ignore itemGet, so releasing a button always restores the idle colour
        // and rotation.
        if (Input.GetMouseButtonUp(0))
        {
            cursorIcon.rotation = Quaternion.Euler(new Vector3(0,0, 0));
            cursorIconImage.color = new Color(0, 1, 1, 1);
        }

        if (Input.GetMouseButton(1) && !itemGet)
        {
            cursorIcon.rotation = Quaternion.Euler(new Vector3(0, 0, -7));
            cursorSmallImage.color = new Color(0, 0.5f, 0.5f, 1);
        }

        if (Input.GetMouseButtonUp(1))
        {
            cursorIcon.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            cursorSmallImage.color = new Color(0, 1, 1, 1);
        }

        if (Input.GetMouseButton(2) && !itemGet)
        {
            cursorIconImage.color = cursorSmallImage.color = new Color(0, 0.5f, 0.5f, 1);
        }

        if (Input.GetMouseButtonUp(2))
        {
            cursorIconImage.color = cursorSmallImage.color = new Color(0, 1, 1, 1);
            cursorIcon.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        
        // Runs after all button checks, so on any frame where itemGet is set it overrides whatever
        // they applied.
        if(itemGet)
        {
            cursorIconImage.color = cursorSmallImage.color = new Color(0, 1, 1, 1);
            cursorIcon.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
    }
}

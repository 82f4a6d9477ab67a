using TMPro;
using UnityEngine;

/// <summary>
/// Overlay that follows the camera and shows a random line. It turns rain on 21 times in 101.
/// </summary>
public class IllusionManager : MonoBehaviour
{
    [TextArea]
    public string[] illusionText;
    public TMP_Text _Text;

    [SerializeField]
    GameObject rain;

    // Start is called before the first frame update
    void Start()
    {
        // Requires at least one entry in illusionText.
        _Text.text = illusionText[Random.Range(0, illusionText.Length)];
        if(Random.Range(0, 101) <= 20)
            rain.SetActive(true);
        else
            rain.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector2(CameraManager.Inst.cam.transform.position.x, CameraManager.Inst.cam.transform.position.y);
    }
}

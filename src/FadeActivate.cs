using UnityEngine;

/// <summary>
/// Full-screen fades: fadeIn is a short flash from black that switches itself off, fadeOut the
/// fade to black before a scene reload.
/// </summary>
public class FadeActivate : MonoBehaviour
{
    public GameObject fadeIn;
    public GameObject fadeOut;
    float timer;

    void Update()
    {
        // fadeIn is switched on again and again; it goes off 0.5 s after it came on. Unscaled time,
        // so it also ends while time is stopped.
        if (fadeIn.activeSelf)
        {
            timer += Time.unscaledDeltaTime;
            if (timer >= 0.5f)
            {
                fadeIn.SetActive(false);
                timer = 0;
            }
        }
        else
        {
            timer = 0;
        }
    }

    public void ShowOut()
    {
        fadeIn.SetActive(false);
        fadeOut.SetActive(true);
    }
}

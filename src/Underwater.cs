/*
 * Runs a flooding event on a sprite fixed to the camera. A timer first deals damage after 7
 * seconds and then every 2 seconds. The player ends the event by swinging the camera target far to
 * either side 15 times. Right-clicking only plays the wave sound. Sorting order drops below the
 * menu and end screens while they show.
 */
using UnityEngine;

public class Underwater : MonoBehaviour
{
    SpriteRenderer sprite;
    public AudioSource waves;
    bool i;
    public int count;
    /// <summary>
    /// Seconds until the next damage: 7 at first, then reset to 2 after each hit.
    /// </summary>
    float floodingCount;

    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        transform.SetParent(CameraManager.Inst.cam.transform);
        // Placed at the camera's x and y; the Vector2 conversion leaves z at 0.
        transform.position = new Vector2(CameraManager.Inst.cam.transform.position.x, CameraManager.Inst.cam.transform.position.y);
        floodingCount = 7f;
    }

    void FixedUpdate()
    {
        if(floodingCount > 0f)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts real
            // seconds.
            floodingCount -= 1f * Time.deltaTime;
        }
        else if(floodingCount <= 0f)
        {
            GameOverManager.deathMessage = "I7";
            GameManager.Inst.DamageType(0);
            floodingCount = 2f;
        }
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(1))
        {
            waves.Play();
        }

        if(MainManuManager.Manu || GameOverManager.Inst.gameWin || GameOverManager.Inst.gameOverUI.activeSelf)
        {
            sprite.sortingOrder = 19;
        }
        else
        {
            sprite.sortingOrder = 21;
        }

        // The i latch counts each swing once. It only resets when target.x is exactly 0, so moving
        // from one side straight to the other without centring adds nothing.
        if(CameraManager.Inst.target.x >= 3 || CameraManager.Inst.target.x <= -3)
        {
            if(!i)
            {
                count += 1;
                i = true;
            }
        }
        else if(CameraManager.Inst.target.x == 0 && i)
        {
            i = false;
        }

        // Stops the repeating damage once the player has no HP left.
        if(GameManager.Inst.HP <= 0f) gameObject.SetActive(false);
        if(count >= 15)
        {
            GameManager.Inst.fade.fadeIn.SetActive(true);
            GameManager.Inst.GoAbnormal.Play();
            gameObject.SetActive(false);
        }
    }
}

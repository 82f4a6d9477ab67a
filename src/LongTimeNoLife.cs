/*
 * Gives an artwork a four-second fuse. When it runs out, the piece jumps to the camera centre at
 * triple size above the UI, applies DamageType(0) once and disappears a second later. Until then,
 * every key press throws the camera to a random spot, and every fourth press applies damage;
 * EyeManager._Imagination removes the artwork at once.
 */
using UnityEngine;

public class LongTimeNoLife : MonoBehaviour
{
    ArtWorkUnitManager artWorkUnit;
    SpriteRenderer sprite;
    float timer;
    int count;
    bool atked;

    void Start()
    {
        artWorkUnit = GetComponent<ArtWorkUnitManager>();
        sprite = GetComponent<SpriteRenderer>();
        artWorkUnit.notFixer = true;

        count = 0;
        timer = 4f;
    }

    void Update()
    {
        if(timer > 0f)
        {
            timer -= 1f * Time.deltaTime;
        }

        else if(timer <= 0f)
        {
            if(!atked)
            {
                // anim is set only when the object has an Animator, so this step needs one.
                artWorkUnit.anim.enabled = false;

                transform.position = new Vector3(CameraManager.Inst.cam.transform.position.x, CameraManager.Inst.cam.transform.position.y, transform.position.z);
                transform.localScale = new Vector3(3f, 3f, 3f);

                sprite.sortingLayerName = "UI";
                sprite.sortingOrder = 15;

                GameOverManager.deathMessage = "D1";
                GameManager.Inst.DamageType(0);

                timer = 1f;
                atked = true;
            }

            else if(atked)
            {
                gameObject.SetActive(false);
            }
        }

        if(Input.anyKeyDown)
        {
            CameraManager.Inst.cam.transform.position = new Vector3(Random.Range(-500, 501), Random.Range(-500, 501), -10f);
            count += 1;

            // count resets here, so presses 4, 8 and 12 each deal damage.
            if(count >= 4)
            {
                GameOverManager.deathMessage = "D1";
                GameManager.Inst.DamageType(0);

                count = 0;
            }
        }

        if (EyeManager._Imagination)
        {
            gameObject.SetActive(false);
        }
    }
}

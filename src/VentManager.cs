/*
 * Animates a vent door that the player holds shut. While closing is set, Update raises inDoorCount
 * by 3 per second up to inDoorCountMax and plays a close sound once on reaching it, and
 * FixedUpdate lowers the count by 0.5 per second. The door's y position follows the remaining gap.
 * Both updates pause while the trader, card man or item box is shown, and Update also waits for
 * GameManager.startGame.
 */
using UnityEngine;

public class VentManager : MonoBehaviour
{
    public bool closing;
    public RectTransform ventDoor;
    public static bool inDoor;
    public float inDoorCount;
    public float inDoorCountMax;
    // Set once the close sound has played and cleared when the door is let go, so the sound plays
    // once per hold.
    bool shut;

    public AudioSource wellClose;

    private void Start()
    {
        inDoor = true;
    }

    private void Update()
    {
        if (!RouletteManager.Inst.trader.activeSelf && !LVManager.Inst.playingCardMan.activeSelf && !RouletteManager.Inst.itemCardBox.activeSelf && GameManager.startGame)
        {
            if (closing && inDoorCount < inDoorCountMax)
            {
                inDoorCount += 3f * Time.deltaTime;
            }

            if (inDoor)
            {
                // Y is half the remaining gap, held between 0 and 8. For example, with
                // inDoorCountMax 20 and a count of 10, y is 5; at the full count it is 0.
                ventDoor.anchoredPosition = new Vector2(ventDoor.anchoredPosition.x, Mathf.Clamp((inDoorCountMax - inDoorCount) / 2, 0f, 8f));
            }

            if (inDoorCount >= inDoorCountMax)
            {
                if (!shut)
                    wellClose.Play();
                shut = true;
                inDoorCount = inDoorCountMax;
            }
        }
    }

    private void FixedUpdate()
    {
        if (!RouletteManager.Inst.trader.activeSelf && !LVManager.Inst.playingCardMan.activeSelf && !RouletteManager.Inst.itemCardBox.activeSelf && inDoor)
        {
            if (inDoorCount > 0)
            {
                inDoorCount -= 0.5f * Time.deltaTime;
            }
            else if(inDoorCount <= 0)
            {
                // At a count of zero the door rests at the upper limit of 8.
                ventDoor.anchoredPosition = new Vector2(ventDoor.anchoredPosition.x, 8);
            }
        }
    }

    public void CloseVentDoor(bool a)
    {
        closing = a;
        // Releasing clears shut so the next full hold plays the sound again; pressing leaves it
        // unchanged.
        shut &= a;
    }
}

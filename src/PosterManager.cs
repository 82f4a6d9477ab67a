using UnityEngine;

/// <summary>
/// A poster or a coin behind a door. A right click on its open, hovered door collects it, and so
/// does GetItem (the scanner and the AI cursor); closing the door after it was seen takes it away.
/// </summary>
public class PosterManager : MonoBehaviour
{
    public DoorManager door;
    public bool coin;
    bool see;

    void Start()
    {
        see = false;
    }

    void Update()
    {
        // Mirrors the door's open-ready state into the shared itemGet flag, but only while the
        // door is open.
        if (CursorManager.itemGet == false && door.doorOpenReady == true && door.doorIsOpen)
        {
            CursorManager.itemGet = true;
        }
        else if (CursorManager.itemGet && door.doorOpenReady == false && door.doorIsOpen)
        {
            CursorManager.itemGet = false;
        }

        if (Input.GetMouseButtonDown(1) && door.doorOpenReady && door.doorIsOpen)
        {
            GetItem();
        }

        // Closing the door after it was seen takes it away.
        if (door.doorIsOpen && see == false)
        {
            see = true;
        }
        if (door.doorIsOpen == false && see == true)
        {
            Leave();
        }
    }

    /// <summary>
    /// A poster adds a point, a coin adds a coin; PlusHP refreshes the point and coin texts.
    /// </summary>
    public void GetItem()
    {
        if (coin)
        {
            GameManager.Inst.coin += 1;
            RouletteManager.Inst.coinSFX.Play();
        }
        else
        {
            GameManager.Inst.point++;
            StatisticsManager.Inst.ReTextSet(5);
            RouletteManager.Inst.poster.Play();
        }
        GameManager.Inst.PlusHP();
        Leave();
    }

    /// <summary>
    /// Leaves GameManager.posters here and not in OnDisable: other code switches posters off
    /// while it walks that list, some of it with foreach.
    /// </summary>
    void Leave()
    {
        CursorManager.itemGet = false;
        GameManager.Inst.posters.Remove(gameObject);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Every way a poster goes (collected, door closed, hidden by a visitor, an event or an item)
    /// leaves its door's list, which is only walked backward, and re-arms poster spawning, which
    /// RouletteManager stops after each poster. Coins have their own timer.
    /// </summary>
    private void OnDisable()
    {
        door.itemInDoor.Remove(this);
        if (!coin)
        {
            RouletteManager.Inst.creation = true;
        }
    }
}

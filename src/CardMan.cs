/*
 * Turns a spawned unit into a screen once its door is open, but only while the trader, card man
 * and item card box are all hidden. CardMan opens the card man screen, Altar opens the altar
 * monitor, and each then removes itself.
 */
using UnityEngine;

public class CardMan : MonoBehaviour
{
    public enum type { CardMan, Altar, Scan };
    UnitManager unit;
    public type id;

    void Start()
    {
        unit = GetComponent<UnitManager>();
    }

    void Update()
    {
        if (!RouletteManager.Inst.trader.activeSelf && !LVManager.Inst.playingCardMan.activeSelf && !RouletteManager.Inst.itemCardBox.activeSelf)
        {
            switch (id)
            {
                case type.CardMan:
                    if (!LVManager.Inst.playingCardMan.activeSelf && unit.door.doorIsOpen)
                    {
                        LVManager.Inst.playingCardMan.SetActive(true);
                        gameObject.SetActive(false);
                    }
                    break;
                case type.Altar:
                    if (!LVManager.Inst.altarMonitor.activeSelf && unit.door.doorIsOpen)
                    {
                        LVManager.Inst.altarMonitor.SetActive(true);
                        gameObject.SetActive(false);
                    }
                    break;
                case type.Scan:
                    // Scan needs no open door and disappears on the first frame that no screen is
                    // showing.
                    gameObject.SetActive(false);
                    break;
            }
        }
    }
}

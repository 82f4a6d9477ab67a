using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the three cards of the item-card box: its icon and the item id it offers.
/// </summary>
[System.Serializable]
public class ItemCard
{
    public Image itemCardIcon;
    public int itemID;
}

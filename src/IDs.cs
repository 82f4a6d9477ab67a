using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One equipment slot of ItemManager: the item it holds (iD, -1 when empty), its own index
/// (itemID) and the passive effect type that ItemManager polls.
/// </summary>
[System.Serializable]
public class IDs
{
    public type itemType;
    public int iD;
    public int itemID;
    public GameObject itemBox;
    public Image itemIcon;
    public bool plus;
    public GameObject _UpgradeText;

    /// <summary>
    /// Passive effects; none is the default for every item without one.
    /// </summary>
    public enum type
    {
        none,
        getPoster,
        AbnormalRader,
        doublePoster,
        defense,
        getHPPoster
    }
}

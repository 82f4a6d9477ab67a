using UnityEngine;

/// <summary>
/// One of the three cards of the card-requests event: the card, its request marker and its cost
/// (1 to 3).
/// </summary>
[System.Serializable]
public class PlayingCard
{
    public GameObject card;
    public GameObject getCard;
    public int cardCost;
}

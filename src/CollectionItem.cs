using UnityEngine;

/// <summary>
/// One entry of the handbook's collection page: title, body and the LearnMore/LearnClose label.
/// </summary>
[System.Serializable]
public class CollectionItem
{
    public GameObject _CollectionTitle;
    public GameObject _CollectionItem;
    public LocalizedText _CollectionLearnMore;
}

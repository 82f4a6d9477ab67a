using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One dialogue speaker: portrait, its bounce animator, and the expression sprites picked by the
/// expr tag when expres is set.
/// </summary>
[System.Serializable]
public class Characters
{
    public Image character;
    public Animator characterAnim;
    public bool expres;
    public Sprite[] characterExpres;
}

/*
 * Serializable pairing of a log panel object with its text.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class LogBox
{
    public GameObject _LogBoxUI;
    public TMP_Text _LogText;
}

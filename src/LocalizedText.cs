/*
 * Sets a TMP text from a localization key, doing the lookup when p is 0 and then setting p to 1.
 * UI texts take their key from the text already in the component at Start. If the shown text
 * contains the missing-text marker, p goes back to 0, so the lookup repeats each frame until the
 * table has loaded.
 */
using TMPro;
using UnityEngine;

public class LocalizedText : MonoBehaviour
{
    public static LocalizedText Inst { get; private set; }
    public string key;
    public int p = 0;

    public TMP_Text text;

    public type textType;
    public enum type
    {
        UI,
        Story,
    }

    private void Awake()
    {
        Inst = this;
        text = GetComponent<TMP_Text>();
    }

    private void Start()
    {
        if (textType == type.UI)
        {
            key = text.text;
        }
    }

    private void Update()
    {
        if (text.text.Contains(LocalizationManager.missingTextString) && p == 1)
        {
            p = 0;
        }

        if (p == 0)
        {
            switch (textType)
            {
                case type.UI:
                    text.text = LocalizationDrop.Inst.UiText.GetLocalizedValue(key);
                    break;
                case type.Story:
                    text.text = LocalizationDrop.Inst.Story.GetLocalizedValue(key);
                    break;

                default: break;
            }

            p = 1;
        }
    }
}
